/*
 * Wraps the common SOAP service in synchronous calls. Each method puts its arguments into an
 * object array in parameter order and calls the base Invoke. Invoke writes a wrapped literal
 * request, posts it to Url and blocks until the reply arrives, then the method casts the first
 * reply element. The only state is what the base class holds, such as Url and Timeout, so one
 * instance serves one server. Long work runs as server jobs: a call returns a Guid, and the caller
 * polls a job-state method, stops the job or reads its logs with that Guid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 公共服务（webservice/commonservice.asmx）的客户端代理：登录、密码、用户信息、服务器列表、
    /// 参数发布与检查作业、参数包导入导出和业务配置项。
    /// Callers point Url at their server: &lt;server&gt;/webservice/commonservice.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CommonServiceSoap", Namespace = CommonService.ServiceNamespace)]
    public class CommonService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Leaves the proxy usable right after construction. Each later Invoke posts to whatever
        /// Url holds at that moment, so callers assign their own server's address before the first
        /// call.
        /// </summary>
        public CommonService()
        {
            // This default only applies while Url is left unchanged.
            Url = "http://localhost/webservice/commonservice.asmx";
        }

        /// <summary>
        /// 用户登录（旧接口）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "Login", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject Login(string userName, string password)
        {
            // Invoke finds this method's SOAP metadata by the name string, so "Login" must stay
            // equal to the C# method name. The array items become the userName and password child
            // elements in declared order, so the array must follow the parameter list.
            object[] results = Invoke("Login", new object[] { userName, password });
            // A failure the server reports as data comes back in HasErr and ErrMessage. A SOAP
            // fault or transport error instead surfaces as an exception thrown by Invoke, so
            // callers handle both paths.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 用户登录，password 为 MD5 摘要
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "NewLogin", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject NewLogin(string userName, string password)
        {
            // The wire shape is the same as Login; only the operation name and action differ. The
            // proxy sends password exactly as given, so the caller computes the digest before this
            // call.
            object[] results = Invoke("NewLogin", new object[] { userName, password });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdatePwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdatePwd(string userName, string oldPwd, string pwd)
        {
            // The three strings go out as userName, oldPwd and pwd in that order. Swapping oldPwd
            // and pwd in the array would still compile, but each value would be sent under the
            // other's element name.
            object[] results = Invoke("UpdatePwd", new object[] { userName, oldPwd, pwd });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 找回密码：密码发送到用户的电子邮箱
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RetrieveUserPwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RetrieveUserPwd(string userName, string userEmail)
        {
            // Both values travel to the server unchecked; the proxy applies no format or matching
            // rule to either one.
            object[] results = Invoke("RetrieveUserPwd", new object[] { userName, userEmail });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 修改用户名及密码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ChangePwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ChangePwd(int userId, string oldName, string newName, string oldPwd, string newPwd)
        {
            // userId is boxed into the array and written as an integer element. The name pair and
            // the password pair each go in old-then-new order, matching the parameter list.
            object[] results = Invoke("ChangePwd", new object[] { userId, oldName, newName, oldPwd, newPwd });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取得用户信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UserProfileInit", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UserProfileClass UserProfileInit(string userName)
        {
            // The reply is the same type UserProfileSave takes, so a caller can load a profile,
            // change it and send the same object back.
            object[] results = Invoke("UserProfileInit", new object[] { userName });
            return (UserProfileClass)results[0];
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UserProfileSave", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UserProfileSave(UserProfileClass userProfile)
        {
            // The object is serialized from its public members at the moment of the call, so
            // changes made after the call returns are not sent.
            object[] results = Invoke("UserProfileSave", new object[] { userProfile });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取得可登录的服务器地址列表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetServerList", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetServerList()
        {
            // Parameterless operations still pass an empty array, because Invoke expects one entry
            // per parameter. The request element goes out with no children.
            object[] results = Invoke("GetServerList", new object[0]);
            // Entries come back in the order the server lists them; the proxy does not filter or
            // sort them.
            return (string[])results[0];
        }
    

        /// <summary>
        /// 重建数据库
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ResetDataBase", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ResetDataBase()
        {
            // The call blocks for the whole server-side run, because Invoke is synchronous. How
            // long the client waits before giving up is therefore governed by the base class's
            // Timeout.
            object[] results = Invoke("ResetDataBase", new object[0]);
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 初始化全部表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InitAllTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InitAllTable()
        {
            // Like ResetDataBase, this sends an empty request element and waits for the full run
            // to finish before returning.
            object[] results = Invoke("InitAllTable", new object[0]);
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 手动重置服务端缓存
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ResetCacheManual", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ResetCacheManual()
        {
            // The only result is the ReturnObject. Nothing cached on the client side is touched,
            // because this proxy keeps no cache of its own.
            object[] results = Invoke("ResetCacheManual", new object[0]);
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 维护枚举
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "EnumMaint", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject EnumMaint()
        {
            // No arguments are sent; success or failure is read from HasErr and ErrMessage of the
            // reply.
            object[] results = Invoke("EnumMaint", new object[0]);
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 生成表单的 HTML
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "FormHtmlGenerate", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject FormHtmlGenerate()
        {
            // Any generated output stays on the server. The client receives only the ReturnObject
            // describing the outcome.
            object[] results = Invoke("FormHtmlGenerate", new object[0]);
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 重建字典表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ReconstructDictionaryTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ReconstructDictionaryTable(string tableCode, bool isDeleteTable)
        {
            // tableCode names the dictionary table to rebuild. isDeleteTable is written as a
            // boolean element, so false is sent explicitly rather than left out.
            object[] results = Invoke("ReconstructDictionaryTable", new object[] { tableCode, isDeleteTable });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 发布参数，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "Publish", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid Publish()
        {
            // The returned Guid is the only handle to the job this starts. The caller keeps it to
            // pass to the methods here that take a jobID.
            object[] results = Invoke("Publish", new object[0]);
            return (Guid)results[0];
        }

        /// <summary>
        /// 上传参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UploadSqlldrParamPackage", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadSqlldrParamPackage(byte[] zipData)
        {
            // The whole package goes in one request. A byte array is carried as base64 text, so
            // the body grows by about a third: a 3 MB package becomes roughly 4 MB on the wire.
            // The method returns void but still waits for the reply.
            Invoke("UploadSqlldrParamPackage", new object[] { zipData });
        }

        /// <summary>
        /// 按对象上传参数包，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UploadSqlldrParamPackageForObject", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid UploadSqlldrParamPackageForObject(byte[] zipData, bool recoverType, bool importEntityData)
        {
            // recoverType and importEntityData follow zipData in that order. Unlike
            // UploadSqlldrParamPackage, this returns a job Guid, so progress can be followed with
            // a job-state method.
            object[] results = Invoke("UploadSqlldrParamPackageForObject", new object[] { zipData, recoverType, importEntityData });
            return (Guid)results[0];
        }

        /// <summary>
        /// 按检查记录表上传参数包，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UploadSqlldrParamPackageForCheckRecordTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool importEntityData, int taskID)
        {
            // The shape is the same as UploadSqlldrParamPackageForObject, with taskID added as the
            // last element. The array order must keep taskID after the two flags.
            object[] results = Invoke("UploadSqlldrParamPackageForCheckRecordTable", new object[] { zipData, recoverType, importEntityData, taskID });
            return (Guid)results[0];
        }

        /// <summary>
        /// 导出参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParamPackage", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] ExportParamPackage(bool exportDesignTimeParam)
        {
            // The whole package comes back in one reply as base64 text and is decoded into the
            // byte array. ExportParam with GetExportResult is the path that splits an export into
            // parts.
            object[] results = Invoke("ExportParamPackage", new object[] { exportDesignTimeParam });
            return (byte[])results[0];
        }

        /// <summary>
        /// 请求检查全部参数，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SendCheckAllRequest", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid SendCheckAllRequest()
        {
            // The returned Guid is the key for GetJobState, SendStopCheckRequest, GetCheckLogs and
            // DeleteCheckLogsByJobID on this same run.
            object[] results = Invoke("SendCheckAllRequest", new object[0]);
            return (Guid)results[0];
        }

        /// <summary>
        /// 停止检查作业
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SendStopCheckRequest", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SendStopCheckRequest(Guid jobID)
        {
            // jobID comes from SendCheckRequest, SendCheckAllRequest or SendCheckAllRequestByType.
            // The method returns void, so whether the job actually stopped is seen by polling
            // GetJobState afterwards.
            Invoke("SendStopCheckRequest", new object[] { jobID });
        }

        /// <summary>
        /// 取检查作业的状态
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetJobState", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public JobStateWapper GetJobState(Guid jobID)
        {
            // Meant to be called repeatedly with the same jobID to follow a check job. Each call
            // is a separate blocking round trip, so the caller sets the polling interval.
            object[] results = Invoke("GetJobState", new object[] { jobID });
            return (JobStateWapper)results[0];
        }

        /// <summary>
        /// 取参数导入作业的状态
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetJobStateForParamImport", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public JobStateWapper GetJobStateForParamImport(Guid jobID)
        {
            // This is the counterpart for import jobs. It takes the Guid returned by an import
            // call such as ImportParam.
            object[] results = Invoke("GetJobStateForParamImport", new object[] { jobID });
            return (JobStateWapper)results[0];
        }

        /// <summary>
        /// 删除作业的检查日志
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteCheckLogsByJobID", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DeleteCheckLogsByJobID(Guid jobID)
        {
            // The server's bool is passed through unchanged. Logs removed here are no longer
            // returned by GetCheckLogs for that jobID.
            object[] results = Invoke("DeleteCheckLogsByJobID", new object[] { jobID });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除全部检查日志
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteAllCheckLogs", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DeleteAllCheckLogs()
        {
            // Clears logs for every job, not just one. DeleteCheckLogsByJobID is the per-job
            // variant.
            object[] results = Invoke("DeleteAllCheckLogs", new object[0]);
            return (bool)results[0];
        }

        /// <summary>
        /// 重置关系缓存
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ResetRelationShipCache", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ResetRelationShipCache()
        {
            // Returns void and takes no arguments. Completing without an exception is the only
            // sign the caller gets.
            Invoke("ResetRelationShipCache", new object[0]);
        }

        /// <summary>
        /// 作业是否可以发布
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetJobCanPublish", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool GetJobCanPublish(Guid jobID)
        {
            // Answers for the job named by jobID. The proxy passes the server's bool through
            // without interpreting it.
            object[] results = Invoke("GetJobCanPublish", new object[] { jobID });
            return (bool)results[0];
        }

        /// <summary>
        /// 清除作业的检查结果修复记录
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ClearUpdateCheckResultByJobID", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ClearUpdateCheckResultByJobID(Guid jobID)
        {
            // Takes the same jobID that AutoUpdateCheckResultByLog is given with the logs. The
            // method returns void, so no count or status comes back.
            Invoke("ClearUpdateCheckResultByJobID", new object[] { jobID });
        }

        /// <summary>
        /// 取发布日志
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetPublishLogByState", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetPublishLogByState()
        {
            // Takes no arguments; the whole log comes back as one string for the caller to display
            // or parse.
            object[] results = Invoke("GetPublishLogByState", new object[0]);
            return (string)results[0];
        }

        /// <summary>
        /// 是否使用全局字段编码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetGlobalFieldCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool GetGlobalFieldCode()
        {
            // The flag is fetched on every call. The proxy does not cache it, so repeated checks
            // mean repeated round trips.
            object[] results = Invoke("GetGlobalFieldCode", new object[0]);
            return (bool)results[0];
        }

        /// <summary>
        /// 取用户的业务建模配置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetBMProfile", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetBMProfile(string user)
        {
            // The profile moves as a single string keyed by user. This pair of methods passes it
            // through without parsing it.
            object[] results = Invoke("GetBMProfile", new object[] { user });
            return (string)results[0];
        }

        /// <summary>
        /// 保存用户的业务建模配置
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SaveBMProfile", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject SaveBMProfile(string user, string profileString)
        {
            // user and profileString are sent in that order. The outcome is read from the
            // ReturnObject.
            object[] results = Invoke("SaveBMProfile", new object[] { user, profileString });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取任务的业务配置项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryConfigsByTaskID", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public BusinessConfigIOProxy[] QueryConfigsByTaskID(int taskID)
        {
            // Each returned item carries the TaskID it was stored under, and its ID is the value
            // DeleteConfig and UpdateConfig work with.
            object[] results = Invoke("QueryConfigsByTaskID", new object[] { taskID });
            return (BusinessConfigIOProxy[])results[0];
        }

        /// <summary>
        /// 取全部业务配置项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryAllConfig", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public BusinessConfigIOProxy[] QueryAllConfig()
        {
            // Returns items for every task in one reply. QueryConfigsByTaskID narrows this to a
            // single task.
            object[] results = Invoke("QueryAllConfig", new object[0]);
            return (BusinessConfigIOProxy[])results[0];
        }

        /// <summary>
        /// 新增业务配置项，返回其标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertConfig", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int InsertConfig(BusinessConfigIOProxy config)
        {
            // A new object's ID is still 0 when sent. The identifier comes back as the return
            // value, and callers copy it into ID before passing the object to UpdateConfig.
            object[] results = Invoke("InsertConfig", new object[] { config });
            return (int)results[0];
        }

        /// <summary>
        /// 修改业务配置项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateConfig", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UpdateConfig(BusinessConfigIOProxy config)
        {
            // Every public property of config is sent. The method returns void, so the caller sees
            // no result beyond the absence of an exception.
            Invoke("UpdateConfig", new object[] { config });
        }

        /// <summary>
        /// 删除业务配置项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteConfig", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteConfig(int configID)
        {
            // configID is the ID value that InsertConfig returned or that a query reported on the
            // item.
            Invoke("DeleteConfig", new object[] { configID });
        }

        /// <summary>
        /// 删除任务的全部业务配置项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteConfigsByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteConfigsByTaskId(int taskId)
        {
            // taskId is the same value as the TaskID property of the items QueryConfigsByTaskID
            // returns for that task.
            Invoke("DeleteConfigsByTaskId", new object[] { taskId });
        }

        /// <summary>
        /// 检查结果“错误”级别的名称
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCheckSysOptionErrorTitle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetCheckSysOptionErrorTitle()
        {
            // Each of the three severity titles needs its own round trip, so a caller wanting all
            // three makes three calls.
            object[] results = Invoke("GetCheckSysOptionErrorTitle", new object[0]);
            return (string)results[0];
        }

        /// <summary>
        /// 检查结果“警告”级别的名称
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCheckSysOptionWarningTitle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetCheckSysOptionWarningTitle()
        {
            // Same request shape as GetCheckSysOptionErrorTitle, with only the operation name
            // changed.
            object[] results = Invoke("GetCheckSysOptionWarningTitle", new object[0]);
            return (string)results[0];
        }

        /// <summary>
        /// 检查结果“提示”级别的名称
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCheckSysOptionPromptTitle", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetCheckSysOptionPromptTitle()
        {
            // Same request shape as the other two title calls, with only the operation name
            // changed.
            object[] results = Invoke("GetCheckSysOptionPromptTitle", new object[0]);
            return (string)results[0];
        }

        /// <summary>
        /// 取全部系统变量
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllSystemVariables", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetAllSystemVariables()
        {
            // Names come back as a string array in the order the server sends them.
            object[] results = Invoke("GetAllSystemVariables", new object[0]);
            return (string[])results[0];
        }

        /// <summary>
        /// 分段导入参数，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ImportParam", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            // Each call carries one chunk of data plus three counters, sent in the order
            // currentCount, readLength, totalCount. The proxy does no slicing itself, so the
            // caller cuts the data and supplies the counters for every call.
            object[] results = Invoke("ImportParam", new object[] { importData, currentCount, readLength, totalCount });
            return (Guid)results[0];
        }

        /// <summary>
        /// 分段导入全部表，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ImportAllTables", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            // Same four-part chunked shape as ImportParam; only the operation name differs.
            object[] results = Invoke("ImportAllTables", new object[] { importData, currentCount, readLength, totalCount });
            return (Guid)results[0];
        }

        /// <summary>
        /// 停止导入导出作业
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SendStopImpExpRequest", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SendStopImpExpRequest(Guid jobID)
        {
            // Stops import and export jobs. Check jobs are stopped through SendStopCheckRequest
            // instead.
            Invoke("SendStopImpExpRequest", new object[] { jobID });
        }
    

        /// <summary>
        /// 导出全部参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParamPackageByAll", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExportReturnType ExportParamPackageByAll(bool exportDesignTimeParam)
        {
            // Returns ExportReturnType, a different type from the ExpReturnType that the chunked
            // export methods return; the two names are easy to confuse.
            object[] results = Invoke("ExportParamPackageByAll", new object[] { exportDesignTimeParam });
            return (ExportReturnType)results[0];
        }
    

        /// <summary>
        /// 取检查作业的日志
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetCheckLogs", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CheckLog[] GetCheckLogs(Guid jobID)
        {
            // Returns the entries recorded for the job named by jobID, each carrying that Guid in
            // its JobId.
            object[] results = Invoke("GetCheckLogs", new object[] { jobID });
            return (CheckLog[])results[0];
        }

        /// <summary>
        /// 按检查日志自动修复问题，返回修复后的日志
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AutoUpdateCheckResultByLog", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CheckLog[] AutoUpdateCheckResultByLog(CheckLog[] logs, Guid jobID)
        {
            // logs goes first and jobID second, matching the parameter list. The returned array
            // holds the entries as they stand after the update, so callers replace their own
            // copies with it.
            object[] results = Invoke("AutoUpdateCheckResultByLog", new object[] { logs, jobID });
            return (CheckLog[])results[0];
        }

        /// <summary>
        /// 把参数发布到数据区域，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "PublishParameterToDataArea", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid PublishParameterToDataArea(DataAreaDefine areaDefine, bool publisAssignedAreaOnly)
        {
            // Sends one area definition plus the flag, in that order. The parameter name is used
            // as it stands because it becomes the XML element name.
            object[] results = Invoke("PublishParameterToDataArea", new object[] { areaDefine, publisAssignedAreaOnly });
            return (Guid)results[0];
        }

        /// <summary>
        /// 按数据表发布参数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ParameterPublishByTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid ParameterPublishByTable(TableDefine[] tableDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            // Both arrays are written as wrapped array elements, followed by the flag. A Guid
            // comes back for the started job.
            object[] results = Invoke("ParameterPublishByTable", new object[] { tableDefines, areaDefines, publisAssignedAreaOnly });
            return (Guid)results[0];
        }

        /// <summary>
        /// 按表单发布参数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ParameterPublishByForm", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid ParameterPublishByForm(FormDefine[] formDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            // Same shape as ParameterPublishByTable, with form definitions in place of table
            // definitions.
            object[] results = Invoke("ParameterPublishByForm", new object[] { formDefines, areaDefines, publisAssignedAreaOnly });
            return (Guid)results[0];
        }

        /// <summary>
        /// 按任务发布参数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ParameterPublishByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid ParameterPublishByTask(TaskDefine[] taskDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            // Same shape as ParameterPublishByTable, with task definitions in place of table
            // definitions.
            object[] results = Invoke("ParameterPublishByTask", new object[] { taskDefines, areaDefines, publisAssignedAreaOnly });
            return (Guid)results[0];
        }

        /// <summary>
        /// 按任务导出参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParamPackageByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExportReturnType ExportParamPackageByTask(TaskDefine[] taskDefines, bool exportEntityData, string[] serverCode)
        {
            // taskDefines, exportEntityData and serverCode go out in that order. The reply is an
            // ExportReturnType.
            object[] results = Invoke("ExportParamPackageByTask", new object[] { taskDefines, exportEntityData, serverCode });
            return (ExportReturnType)results[0];
        }

        /// <summary>
        /// 按对象导出参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParamPackageByObject", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExportReturnType ExportParamPackageByObject(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, string[] serverCode)
        {
            // The first argument is the same ParamCheckInfo type that SendCheckRequest takes. The
            // two flags and serverCode follow it in declared order.
            object[] results = Invoke("ExportParamPackageByObject", new object[] { byObjectClass, exportEntityData, exportRelationObject, serverCode });
            return (ExportReturnType)results[0];
        }

        /// <summary>
        /// 按检查记录表导出参数包
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParamPackageByCheckRecordTable", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, string[] serverCode)
        {
            // The parameter list matches ExportParamPackageByObject exactly; only the operation
            // name differs.
            object[] results = Invoke("ExportParamPackageByCheckRecordTable", new object[] { byObjectClass, exportEntityData, exportRelationObject, serverCode });
            return (ExportReturnType)results[0];
        }

        /// <summary>
        /// 发出参数检查请求，返回作业标识
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SendCheckRequest", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid SendCheckRequest(ParamCheckInfo checkInfo)
        {
            // The returned Guid is what GetJobState, SendStopCheckRequest and GetCheckLogs take
            // for this check run.
            object[] results = Invoke("SendCheckRequest", new object[] { checkInfo });
            return (Guid)results[0];
        }

        /// <summary>
        /// 发出某类对象的全部检查请求
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "SendCheckAllRequestByType", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid SendCheckAllRequestByType(CaltaFen.ROL.ParamCheck.ParamCheck.ObjType objtype)
        {
            // The argument's type is written fully qualified from another namespace, so its XML
            // form follows that type's own serialization attributes.
            object[] results = Invoke("SendCheckAllRequestByType", new object[] { objtype });
            return (Guid)results[0];
        }

        /// <summary>
        /// 取主实体的关系数据（JSON）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRelationShipJsonString", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetRelationShipJsonString(int masterEntity, CaltaFen.ROL.ParamCheck.Enum.MasterEntityType entityType, SearchConfig config)
        {
            // The JSON comes back as plain text; the proxy does not parse it, so the caller
            // deserializes it.
            object[] results = Invoke("GetRelationShipJsonString", new object[] { masterEntity, entityType, config });
            return (string)results[0];
        }

        /// <summary>
        /// 直接发布公式与打印模板
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "PublishFormulaAndPrint", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public Guid PublishFormulaAndPrint(DirectCopyCollection dataItem)
        {
            // The whole collection is serialized into a single request. A job Guid comes back for
            // the started work.
            object[] results = Invoke("PublishFormulaAndPrint", new object[] { dataItem });
            return (Guid)results[0];
        }

        /// <summary>
        /// 取表达式涉及的数据项
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetRelatedFields", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FieldDefine[] GetRelatedFields(string expression, int defaultTaskId, string defaultTableName)
        {
            // expression, defaultTaskId and defaultTableName are sent in that order. The reply is
            // an array of FieldDefine.
            object[] results = Invoke("GetRelatedFields", new object[] { expression, defaultTaskId, defaultTableName });
            return (FieldDefine[])results[0];
        }

        /// <summary>
        /// 分段导出参数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportParam", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExpReturnType ExportParam(bool isDesign)
        {
            // Starts a chunked export. Later parts are fetched with GetExportResult, and progress
            // is read with GetImpExpJobState.
            object[] results = Invoke("ExportParam", new object[] { isDesign });
            return (ExpReturnType)results[0];
        }

        /// <summary>
        /// 分段导出全部数据表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ExportAllTables", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExpReturnType ExportAllTables()
        {
            // Same chunked path as ExportParam, started without arguments.
            object[] results = Invoke("ExportAllTables", new object[0]);
            return (ExpReturnType)results[0];
        }

        /// <summary>
        /// 取导入导出作业的状态
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetImpExpJobState", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public JobStateWapper GetImpExpJobState(Guid jobID)
        {
            // Reports on jobs started by the import and export calls. Check jobs are read through
            // GetJobState instead.
            object[] results = Invoke("GetImpExpJobState", new object[] { jobID });
            return (JobStateWapper)results[0];
        }

        /// <summary>
        /// 取分段导出的下一段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetExportResult", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ExpReturnType GetExportResult(int currentNum, bool isBackup)
        {
            // currentNum and isBackup are sent in that order. Each call is one more blocking round
            // trip for one more part.
            object[] results = Invoke("GetExportResult", new object[] { currentNum, isBackup });
            return (ExpReturnType)results[0];
        }

        /// <summary>
        /// 校验数据库用户是否存在
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CheckDbUserValid", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject CheckDbUserValid(string userName, string pwd)
        {
            // userName and pwd are passed through as given. The answer is read from HasErr and
            // ErrMessage.
            object[] results = Invoke("CheckDbUserValid", new object[] { userName, pwd });
            return (ReturnObject)results[0];
        }
    }
}

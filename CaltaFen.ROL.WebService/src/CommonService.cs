using System;
using System.Web.Services;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.CSWinMain;
using CaltaFen.ROL.UserService;
using com.miletra.authority;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.ParamCheck.ParamCheck;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 公共服务（webservice/commonservice.asmx）：登录、修改密码、用户信息。
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CommonService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// 用户登录，password 为密码的 MD5 摘要。失败时 ErrMessage 为原因；密码过期时为
        /// "PwdOutOfDate:提示"，须填写手机号与邮箱时为 "MobileOrEmailIsNull:提示"。
        /// </summary>
        [WebMethod]
        public ReturnObject NewLogin(string userName, string password)
        {
            string client = Context == null ? null : Context.Request.UserHostAddress;
            return Do(ctx =>
            {
                var result = new ReturnObject();
                try
                {
                    string alertDays;
                    if (!global::Portal.API.AuthorityJudger.Login(userName, password, client, out alertDays))
                    {
                        result.HasErr = true;
                        return result;
                    }
                    if (LoginOptions.UserProfileWarnning == "1")
                    {
                        IUser user = (IUser)Integration.Default.ActorManager.findUser(userName);
                        if (string.IsNullOrEmpty(user.MobilePhone) || string.IsNullOrEmpty(user.EmailAddress))
                        {
                            result.HasErr = true;
                            result.ErrMessage = "MobileOrEmailIsNull:手机号与邮箱必填，请填写！";
                        }
                    }
                }
                catch (PwdErrorException ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = "PwdOutOfDate:" + ex.Message;
                }
                catch (AuthorityException ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = ex.Message;
                }
                return result;
            });
        }

        /// <summary>
        /// 用户修改自己的密码（明文）
        /// </summary>
        [WebMethod]
        public ReturnObject UpdatePwd(string userName, string oldPwd, string pwd)
        {
            return Do(ctx =>
            {
                var result = new ReturnObject();
                try
                {
                    var user = Integration.Default.ActorManager.findUser(userName);
                    if (user == null)
                    {
                        throw new AuthorityException("用户不存在");
                    }
                    result.HasErr = !Integration.Default.ActorManager.changeUserPassword(user.Key, user.Key, oldPwd, pwd);
                }
                catch (Exception ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = ex.Message;
                }
                return result;
            });
        }

        /// <summary>
        /// 取用户信息（ModelTUserProfile 的 Init）
        /// </summary>
        [WebMethod]
        public UserProfileClass UserProfileInit(string userName)
        {
            return Do(ctx =>
            {
                ModelTUserProfile model = NewProfileModel(ctx, userName);
                model.Action("Init");
                return (UserProfileClass)model.Provider["UserProfile"];
            });
        }

        /// <summary>
        /// 保存用户信息（ModelTUserProfile 的 Save）；ErrMessage 为其提示
        /// </summary>
        [WebMethod]
        public ReturnObject UserProfileSave(UserProfileClass userProfile)
        {
            return Do(ctx =>
            {
                ModelTUserProfile model = NewProfileModel(ctx, userProfile.LoginName);
                model.Provider["UserProfile"] = userProfile;
                model.Action("Save");
                var saved = (UserProfileClass)model.Provider["UserProfile"];
                return new ReturnObject { HasErr = saved.AlertMessage != "保存成功!", ErrMessage = saved.AlertMessage };
            });
        }

        /// <summary>
        /// 本次调用的会话以该用户登录，模型在其上下文中执行
        /// </summary>
        private static ModelTUserProfile NewProfileModel(IContext ctx, string userName)
        {
            ctx.Session.Login(userName);
            return new ModelTUserProfile { Context = ctx };
        }

        // issue 24: the common service's other operations

        /// <summary>
        /// A failure is answered in the result object (its error flag and message), as the callers read it.
        /// </summary>
        private ReturnObject Report(Action work)
        {
            try
            {
                Do(ctx => work());
                return new ReturnObject { HasErr = false };
            }
            catch (Exception ex)
            {
                return new ReturnObject { HasErr = true, ErrMessage = ex.Message };
            }
        }

        #region 参数发布

        private static IParameterPublish Publisher(bool publisAssignedAreaOnly)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            publisher.PublisAssignedAreaOnly = publisAssignedAreaOnly;
            publisher.NoSyncParameter = false;
            return publisher;
        }

        [WebMethod]
        public Guid Publish()
        {
            return Do(ctx => Publisher(false).ParameterPublish());
        }

        [WebMethod]
        public Guid PublishParameterToDataArea(DataAreaDefine areaDefine, bool publisAssignedAreaOnly)
        {
            return Do(ctx => Publisher(publisAssignedAreaOnly).PublishParameterToDataArea(areaDefine));
        }

        [WebMethod]
        public Guid ParameterPublishByTable([XmlArrayItem("TableDefineTransfer")] TableDefine[] tableDefines, [XmlArrayItem("DataAreaDefineTransfer")] DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByTable(tableDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid ParameterPublishByForm([XmlArrayItem("FormDefineTransfer")] FormDefine[] formDefines, [XmlArrayItem("DataAreaDefineTransfer")] DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByForm(formDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid ParameterPublishByTask([XmlArrayItem("TaskDefineTransfer")] TaskDefine[] taskDefines, [XmlArrayItem("DataAreaDefineTransfer")] DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByTask(taskDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid PublishFormulaAndPrint(DirectCopyCollection dataItem)
        {
            return Do(ctx => Publisher(false).PublishFormulaAndPrint(dataItem));
        }

        /// <summary>
        /// The publisher's false comes back as an error with its message.
        /// </summary>
        [WebMethod]
        public ReturnObject ReconstructDictionaryTable(string tableCode, bool isDeleteTable)
        {
            return Report(() =>
            {
                IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
                if (!publisher.ReconstructDictionaryTable(tableCode, isDeleteTable))
                    throw new Exception(publisher.GetPublishErrorAndWarningMessage());
            });
        }

        /// <summary>
        /// The last publish's result and warnings; empty before any publish.
        /// </summary>
        [WebMethod]
        public string GetPublishLogByState()
        {
            try
            {
                return DataDefinitionsManagerFactory.NewPublisher().GetPublishErrorAndWarningMessage();
            }
            catch (InvalidOperationException)
            {
                return "";
            }
        }

        #endregion

        #region 参数检查

        private static ICheckManager Checks
        {
            get { return CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewCheckManager(); }
        }

        private static ICheckLogDAO CheckLogs
        {
            get { return CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewCheckLogDao(); }
        }

        [WebMethod]
        public Guid SendCheckAllRequest()
        {
            return Do(ctx => Checks.SendCheckAllRequest());
        }

        [WebMethod]
        public Guid SendCheckRequest(ParamCheckInfo checkInfo)
        {
            return Do(ctx => Checks.SendCheckRequest(checkInfo));
        }

        [WebMethod]
        public Guid SendCheckAllRequestByType(ObjType objtype)
        {
            return Do(ctx => Checks.SendCheckAllRequest(objtype));
        }

        [WebMethod]
        public void SendStopCheckRequest(Guid jobID)
        {
            Checks.SendStopCheckRequest(jobID);
        }

        [WebMethod]
        public JobStateWapper GetJobState(Guid jobID)
        {
            return Checks.GetJobState(jobID);
        }

        /// <summary>
        /// Every job of this server keeps its state in the one job list: an import's too.
        /// </summary>
        [WebMethod]
        public JobStateWapper GetJobStateForParamImport(Guid jobID)
        {
            return Checks.GetJobState(jobID);
        }

        [WebMethod]
        public CheckLog[] GetCheckLogs(Guid jobID)
        {
            return Do(ctx => Checks.GetCheckLogs(jobID).ToArray());
        }

        [WebMethod]
        public bool DeleteCheckLogsByJobID(Guid jobID)
        {
            return Do(ctx => CheckLogs.DeleteCheckLogByJobID(jobID));
        }

        [WebMethod]
        public bool DeleteAllCheckLogs()
        {
            return Do(ctx => CheckLogs.DeleteAllCheckLogs());
        }

        [WebMethod]
        public bool GetJobCanPublish(Guid jobID)
        {
            return Do(ctx => Checks.GetJobCanPublish(jobID));
        }

        [WebMethod]
        public CheckLog[] AutoUpdateCheckResultByLog(CheckLog[] logs, Guid jobID)
        {
            return Do(ctx => Checks.AutoUpdateCheckResultByLog(logs.ToList(), jobID).ToArray());
        }

        [WebMethod]
        public void ClearUpdateCheckResultByJobID(Guid jobID)
        {
            Do(ctx => Checks.ClearUpdateCheckResultByJobID(jobID));
        }

        [WebMethod]
        public string GetCheckSysOptionErrorTitle()
        {
            return CaltaFen.ROL.SystemOption.CheckSysOption.ErrorTitle;
        }

        [WebMethod]
        public string GetCheckSysOptionWarningTitle()
        {
            return CaltaFen.ROL.SystemOption.CheckSysOption.WarningTitle;
        }

        [WebMethod]
        public string GetCheckSysOptionPromptTitle()
        {
            return CaltaFen.ROL.SystemOption.CheckSysOption.PromptTitle;
        }

        #endregion

        #region 业务配置

        private static IBusinessConfigController Configs
        {
            get { return BusinessConfigManagerFactory.NewInstance().GetController(); }
        }

        [WebMethod]
        public BusinessConfigIOProxy[] QueryConfigsByTaskID(int taskID)
        {
            return Do(ctx => Configs.QueryConfigsByTaskID(taskID).ToArray());
        }

        [WebMethod]
        public BusinessConfigIOProxy[] QueryAllConfig()
        {
            return Do(ctx => Configs.QueryAllConfig().ToArray());
        }

        [WebMethod]
        public int InsertConfig(BusinessConfigIOProxy config)
        {
            return Do(ctx => Configs.InsertConfig(config));
        }

        [WebMethod]
        public void UpdateConfig(BusinessConfigIOProxy config)
        {
            Do(ctx => Configs.UpdateConfig(config));
        }

        [WebMethod]
        public void DeleteConfig(int configID)
        {
            Do(ctx => Configs.DeleteConfig(configID));
        }

        [WebMethod]
        public void DeleteConfigsByTaskId(int taskId)
        {
            Do(ctx => Configs.DeleteConfigsByTaskId(taskId));
        }

        #endregion

        #region 维护

        /// <summary>
        /// Creates the system's parameter tables and sequences that are missing.
        /// </summary>
        [WebMethod]
        public ReturnObject InitAllTable()
        {
            return Report(() =>
            {
                IDataDefinitionsManager definitions = DataDefinitionsManagerFactory.NewInstance();
                DataDefinitionManager manager = (DataDefinitionManager)definitions;
                manager.CreateAllSequence();
                manager.CreateAllDefinitionTable();
            });
        }

        /// <summary>
        /// The data access instance is built again (its caches, the authority tickets).
        /// </summary>
        [WebMethod]
        public ReturnObject ResetDataBase()
        {
            return Report(() => CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.ResetInstanceCache(CaltaFen.Nep.AppUtils.CurrentContext));
        }

        [WebMethod]
        public ReturnObject ResetCacheManual()
        {
            return Do(ctx => new CaltaFen.ROL.UI.EntityTree.ModifyEntityBizKey().ResetCacheManual(ctx));
        }

        /// <summary>
        /// The static enumeration trees are dropped, to be built again on their next use.
        /// </summary>
        [WebMethod]
        public ReturnObject EnumMaint()
        {
            return Report(() => CaltaFen.ROL.UI.EntityTree.StaticTree.StaticTreeCacheManager.DelAllStaticTreeCahce());
        }

        /// <summary>
        /// The generated form styles (FormStylePath, by default ~/Data/FormStyle/) are dropped, to be
        /// generated again on their next use, as the portal's entity manager does.
        /// </summary>
        [WebMethod]
        public ReturnObject FormHtmlGenerate()
        {
            string styleFolderPath = System.Configuration.ConfigurationManager.AppSettings["FormStylePath"] ?? "~/Data/FormStyle/";
            string path = Server.MapPath(styleFolderPath);
            return Report(() =>
            {
                if (System.IO.Directory.Exists(path))
                    new CaltaFen.ROL.BLL.FormHtmlGenerator().DeleteAllFiles(path);
            });
        }

        #endregion

        #region 导入导出

        private static CaltaFen.ROL.ImportAndExport.Interface.IImportExportController ImpExp
        {
            get { return CaltaFen.ROL.ImportAndExport.ImportExportFactory.NewImportExport().GetImportExportController(); }
        }

        [WebMethod]
        public Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            return Do(ctx => ImpExp.ImportParam(importData, currentCount, readLength, totalCount));
        }

        [WebMethod]
        public Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            return Do(ctx => ImpExp.ImportAllTables(importData, currentCount, readLength, totalCount));
        }

        [WebMethod]
        public void SendStopImpExpRequest(Guid jobID)
        {
            Do(ctx => ImpExp.SendStopImpExpRequest(jobID));
        }

        [WebMethod]
        public CaltaFen.ROL.ImportAndExport.Common.ExpReturnType ExportParam(bool isDesign)
        {
            return Do(ctx => ImpExp.ExportParam(isDesign));
        }

        [WebMethod]
        public CaltaFen.ROL.ImportAndExport.Common.ExpReturnType ExportAllTables()
        {
            return Do(ctx => ImpExp.ExportAllTables());
        }

        [WebMethod]
        public JobStateWapper GetImpExpJobState(Guid jobID)
        {
            return Do(ctx => ImpExp.GetImpExpJobState(jobID));
        }

        [WebMethod]
        public CaltaFen.ROL.ImportAndExport.Common.ExpReturnType GetExportResult(int currentNum, bool isBackup)
        {
            return Do(ctx => ImpExp.GetExportResult(currentNum, isBackup));
        }

        #endregion

        #region issue 24 (relationship, packages): 关系查找、相关指标、参数包

        /// <summary>
        /// 关系查找（067 RelationShip 在设计时参数缓存中查找），结果为 RelationShipData 的 JSON
        /// </summary>
        [WebMethod]
        public string GetRelationShipJsonString(int masterEntity, CaltaFen.ROL.ParamCheck.Enum.MasterEntityType entityType, CaltaFen.ROL.ParamCheck.Relation.SearchConfig config)
        {
            return Do(ctx =>
            {
                var relation = CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewRelationShip();
                relation.CreateRelationShipInstance(masterEntity, entityType, config);
                relation.SearchRelation();
                var data = new CaltaFen.ROL.ParamCheck.Relation.RelationShipData();
                data.CoppyFrom(relation);
                return new CaltaFen.Library.Json.JsonManager().SerializeJsonNet(data);
            });
        }

        /// <summary>
        /// 关系查找所用的设计时参数缓存重新读取
        /// </summary>
        [WebMethod]
        public void ResetRelationShipCache()
        {
            Do(ctx => DesignTimeCacheFactory.ResetDesignTimeCache(true));
        }

        /// <summary>
        /// 表达式引用的指标（设计时定义）
        /// </summary>
        [WebMethod]
        [return: XmlArrayItem("FieldDefineTransfer")]
        public FieldDefine[] GetRelatedFields(string expression, int defaultTaskId, string defaultTableName)
        {
            return Do(ctx => CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewDesignDataAssist(ctx)
                .GetRelatedFields(expression, defaultTaskId, defaultTableName).ToArray());
        }

        private static CaltaFen.ROL.ParamIO.IParamExportController PackageExport
        {
            get { return CaltaFen.ROL.ParamIO.ParamImportExportFactory.NewExport().GetExportController(); }
        }

        private static CaltaFen.ROL.ParamIO.IParamImportController PackageImport
        {
            get { return CaltaFen.ROL.ParamIO.ParamImportExportFactory.NewImport().GetImportController(); }
        }

        private static string PackagePath(string relativePath)
        {
            return CaltaFen.ROL.ParamIO.ParamExportController.MapPath(relativePath);
        }

        /// <summary>
        /// 上传的参数包存为 PathConst.unZipPath_Import 旁的 zip
        /// </summary>
        private static string SaveUpload(byte[] zipData)
        {
            string fileName = PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.unZipPath_Import).TrimEnd(System.IO.Path.DirectorySeparatorChar) + ".zip";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
            System.IO.File.WriteAllBytes(fileName, zipData ?? new byte[0]);
            return fileName;
        }

        [WebMethod]
        public void UploadSqlldrParamPackage(byte[] zipData)
        {
            Do(ctx => PackageImport.ImportFromFile(SaveUpload(zipData)));
        }

        [WebMethod]
        public Guid UploadSqlldrParamPackageForObject(byte[] zipData, bool recoverType, bool importEntityData)
        {
            return Do(ctx => PackageImport.ImportFromFile(SaveUpload(zipData), recoverType, importEntityData));
        }

        [WebMethod]
        public Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool importEntityData, int taskID)
        {
            return Do(ctx => PackageImport.ImportCheckRecordAndConfigFromFileToTask(SaveUpload(zipData), recoverType, taskID));
        }

        [WebMethod]
        public byte[] ExportParamPackage(bool exportDesignTimeParam)
        {
            return Do(ctx => PackageExport.ExportToFileWithBytes(PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_All), exportDesignTimeParam));
        }

        [WebMethod]
        public CaltaFen.ROL.ParamIO.Common.ExportReturnType ExportParamPackageByAll(bool exportDesignTimeParam)
        {
            return Do(ctx => PackageExport.ExportToFileWithBytesByAll(PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_All), exportDesignTimeParam));
        }

        [WebMethod]
        public CaltaFen.ROL.ParamIO.Common.ExportReturnType ExportParamPackageByTask([XmlArrayItem("TaskDefineTransfer")] TaskDefine[] taskDefines, bool exportEntityData, string[] serverCode)
        {
            return Do(ctx => PackageExport.ExportToFileWithBytes(taskDefines.ToList(), PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_ByTask),
                exportEntityData, (serverCode ?? new string[0]).ToList()));
        }

        [WebMethod]
        public CaltaFen.ROL.ParamIO.Common.ExportReturnType ExportParamPackageByObject(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, string[] serverCode)
        {
            return Do(ctx => PackageExport.ExportToFileWithBytes(byObjectClass, PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_ByObject),
                exportEntityData, exportRelationObject, (serverCode ?? new string[0]).ToList()));
        }

        [WebMethod]
        public CaltaFen.ROL.ParamIO.Common.ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, string[] serverCode)
        {
            return Do(ctx => PackageExport.ExportCheckRecordTableParam(byObjectClass, PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_ByObject),
                (serverCode ?? new string[0]).ToList()));
        }

        #endregion
    }
}

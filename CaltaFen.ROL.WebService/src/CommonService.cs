/*
 * Serves login and password upkeep, user profiles, parameter publishing and checking, business
 * configuration, cache and table maintenance, and parameter import and export as web operations.
 * Nearly every operation runs its work inside the base class's Do and hands it to a manager or
 * controller that a private static property fetches from a factory on each access. Operations that
 * return ReturnObject report a failure in HasErr and ErrMessage rather than letting the exception
 * reach the caller, either through Report or through their own try/catch. Long-running work such
 * as publishing, checks, imports and exports hands back a Guid, which the job-state, log and stop
 * operations take as jobID.
 */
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
            // The caller's address is read outside Do from the request context, and is null when
            // there is no HTTP context. It goes to the authority check along with the credentials.
            string client = Context == null ? null : Context.Request.UserHostAddress;
            // Only PwdErrorException and AuthorityException become messages here; any other
            // exception leaves the lambda and is left to Do.
            return Do(ctx =>
            {
                var result = new ReturnObject();
                try
                {
                    string alertDays;
                    // A false answer returns at once with the error flag set, so the
                    // contact-detail check below runs only after a successful login.
                    if (!global::Portal.API.AuthorityJudger.Login(userName, password, client, out alertDays))
                    {
                        result.HasErr = true;
                        return result;
                    }
                    // The contact check runs only when the option is exactly the string "1"; any
                    // other value, null included, skips it.
                    if (LoginOptions.UserProfileWarnning == "1")
                    {
                        IUser user = (IUser)Integration.Default.ActorManager.findUser(userName);
                        // Either empty field is enough. A user with a phone but no email still
                        // gets the MobileOrEmailIsNull result, even though the login itself has
                        // already succeeded.
                        if (string.IsNullOrEmpty(user.MobilePhone) || string.IsNullOrEmpty(user.EmailAddress))
                        {
                            result.HasErr = true;
                            result.ErrMessage = "MobileOrEmailIsNull:手机号与邮箱必填，请填写！";
                        }
                    }
                }
                catch (PwdErrorException ex)
                {
                    // The prefix lets a client tell an expired password apart from other refusals.
                    // The exception's own text follows the colon.
                    result.HasErr = true;
                    result.ErrMessage = "PwdOutOfDate:" + ex.Message;
                }
                catch (AuthorityException ex)
                {
                    result.HasErr = true;
                    result.ErrMessage = ex.Message;
                }
                // This is also reached on success, in which case HasErr is false and there is no
                // message.
                return result;
            });
        }

        /// <summary>
        /// 用户登录（旧接口），password 为明文：以其 MD5 摘要如 NewLogin 登录。
        /// </summary>
        [WebMethod]
        public ReturnObject Login(string userName, string password)
        {
            // A null password is hashed as the empty string. The digest comes back as uppercase
            // hexadecimal text, which NewLogin receives just as a caller of the new interface
            // would send it.
            return NewLogin(userName, System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password ?? "", "MD5"));
        }

        /// <summary>
        /// 修改用户名（用户的名称，如 ModelTUserProfile 保存的）及密码：新密码非空时先以旧密码修改密码
        /// （019 MyUserManager 校验旧密码），新名称非空且与旧名称不同时再修改名称。
        /// </summary>
        [WebMethod]
        public ReturnObject ChangePwd(int userId, string oldName, string newName, string oldPwd, string newPwd)
        {
            // The steps run in order: lookup, then password, then name. A failed step throws and
            // stops the rest, so a refused password change leaves the name untouched. If the name
            // update fails after a new password was accepted, the new password stays.
            return Report(() =>
            {
                com.miletra.authority.actors.ActorManager actors = Integration.Default.ActorManager;
                // The as-cast gives null both when no actor is found and when the actor is not an
                // IUser; both cases end in the same error.
                IUser user = actors.queryUser(userId, userId) as IUser;
                if (user == null)
                {
                    throw new AuthorityException("用户不存在");
                }
                // An empty newPwd skips the password step entirely, and oldPwd is then not checked
                // at all.
                if (!string.IsNullOrEmpty(newPwd) && !actors.changeUserPassword(userId, userId, oldPwd, newPwd))
                {
                    throw new AuthorityException("密码修改失败");
                }
                // The comparison is ordinal and case-sensitive, so oldName "Li" and newName "li"
                // count as a change and are written.
                if (!string.IsNullOrEmpty(newName) && newName != oldName)
                {
                    user.Title = newName;
                    if (!actors.updateUser(userId, (com.miletra.authority.actors.User)user))
                    {
                        throw new AuthorityException("用户名修改失败");
                    }
                }
            });
        }

        /// <summary>
        /// 找回密码（登录选项 AllowGetPwd 启用时）：用户与其邮箱相符时，记下一条一周内有效的找回记录（019
        /// PwRetrieveManage），并以邮件服务器设置（019 MailServerManage：账号、标题、正文模板）把随机码发到该邮箱；
        /// 发送失败时记录删去。
        /// </summary>
        [WebMethod]
        public ReturnObject RetrieveUserPwd(string userName, string userEmail)
        {
            return Report(() =>
            {
                // The checks run in this order: option, user, email, mail server. That order
                // decides which message a caller sees, and nothing is written until all four pass.
                if (!LoginOptions.AllowGetPwd)
                {
                    throw new AuthorityException("系统未启用密码取回功能！");
                }
                IUser user = Integration.Default.ActorManager.findUser(userName) as IUser;
                if (user == null)
                {
                    throw new AuthorityException("用户不存在！");
                }
                // A user with no email on record is refused even if the caller also sends an empty
                // one. Otherwise the two addresses may differ only in letter case.
                if (string.IsNullOrEmpty(user.EmailAddress) || !string.Equals(user.EmailAddress, userEmail, StringComparison.OrdinalIgnoreCase))
                {
                    throw new AuthorityException("电子邮箱与用户的电子邮箱不符！");
                }
                // A missing setting, or one with an empty server name, stops here before any
                // retrieve record is made.
                var mailServer = CaltaFen.ROL.Authority.Actors.MailServerManage.Instance.FindById(1);
                if (mailServer == null || string.IsNullOrEmpty(mailServer.ServerName))
                {
                    throw new AuthorityException("未设置邮件服务器！");
                }

                var retrieves = new CaltaFen.ROL.Authority.PwRetrieve.PwRetrieveManage();
                // The record is stored before the mail is sent, so the code exists by the time the
                // user enters it. Its expiry is seven days from now: a request at 09:30 stays
                // valid until 09:30 a week later.
                var retrieve = new CaltaFen.ROL.Authority.PwRetrieve.RetrievePassWord
                {
                    Code = retrieves.GetRetrievepws(),
                    UserKey = ((com.miletra.authority.actors.User)user).Key,
                    PostTime = DateTime.Now.AddDays(7)
                };
                retrieves.InsertRetrievepws(retrieve);

                // Host and port come straight from the stored setting. The setting's Name serves
                // as sender address and login name, and Send receives the same credentials again.
                var smtp = new System.Net.Mail.SmtpClient { Host = mailServer.ServerName, Port = mailServer.ServerPort };
                // The body is the stored template followed by one HTML paragraph. The user name is
                // HTML-encoded because it is written into that markup, and the expiry is shown to
                // the minute.
                var mail = new CaltaFen.Library.Mail.MailMessage(smtp, new System.Net.Mail.MailMessage())
                {
                    FromAddress = mailServer.Name,
                    UserName = mailServer.Name,
                    Password = mailServer.PassWord,
                    Subject = string.IsNullOrEmpty(mailServer.MailTitle) ? "找回密码" : mailServer.MailTitle,
                    Body = mailServer.Template + string.Format("<p>用户：{0}，验证码：{1}，有效期至{2:yyyy-MM-dd HH:mm}。</p>",
                        System.Web.HttpUtility.HtmlEncode(userName), retrieve.Code, retrieve.PostTime)
                };
                // The mail goes to the address on record, not the one the caller typed, which only
                // had to match it up to case.
                mail.AddToAddress(user.EmailAddress);
                if (!mail.Send(mailServer.Name, mailServer.PassWord))
                {
                    // Deleting by code undoes the insert above, so a mail that could not be sent
                    // leaves no usable code behind.
                    retrieves.DeleteRetrievepws(retrieve.Code);
                    throw new AuthorityException("邮件发送失败，请检查邮件服务器设置！");
                }
            });
        }

        /// <summary>
        /// 用户修改自己的密码（明文）
        /// </summary>
        [WebMethod]
        public ReturnObject UpdatePwd(string userName, string oldPwd, string pwd)
        {
            // Unlike NewLogin, every exception is caught here, including the unknown-user one
            // thrown inside the try, and returned as the message.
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
                    // The user's own key is passed in both leading positions. A false answer sets
                    // HasErr with no ErrMessage.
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
                // The session is logged in as userName before the model is built, so Init runs for
                // that user.
                ModelTUserProfile model = NewProfileModel(ctx, userName);
                model.Action("Init");
                // Init leaves its result in the provider under "UserProfile"; the cast throws if
                // anything else is stored there.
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
                // The login name inside the posted profile picks the session user, so the save
                // runs for whichever user the profile names.
                ModelTUserProfile model = NewProfileModel(ctx, userProfile.LoginName);
                // The posted object has to be in the provider before Save runs. The entry read
                // back afterwards carries the outcome in AlertMessage.
                model.Provider["UserProfile"] = userProfile;
                model.Action("Save");
                var saved = (UserProfileClass)model.Provider["UserProfile"];
                // Success is recognised only by the exact text "保存成功!". Any other message, null
                // included, gives HasErr true with that message passed on.
                return new ReturnObject { HasErr = saved.AlertMessage != "保存成功!", ErrMessage = saved.AlertMessage };
            });
        }

        /// <summary>
        /// 本次调用的会话以该用户登录，模型在其上下文中执行
        /// </summary>
        private static ModelTUserProfile NewProfileModel(IContext ctx, string userName)
        {
            // Login on the shared context comes first, so the model created next is handed an
            // already logged-in session.
            ctx.Session.Login(userName);
            return new ModelTUserProfile { Context = ctx };
        }

        // the common service's other operations

        /// <summary>
        /// A failure is answered in the result object (its error flag and message), as the callers read it.
        /// </summary>
        private ReturnObject Report(Action work)
        {
            // The work ignores ctx, so it reaches its state through its own calls. An exception
            // that gets here, whether from work or from Do, becomes HasErr true with its message;
            // a normal return gives HasErr false with no message.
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

        /// <summary>
        /// Each publish operation gets a new publisher with both flags set before the call.
        /// NoSyncParameter is always false here, and publisAssignedAreaOnly carries the caller's
        /// choice.
        /// </summary>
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
            // The whole publish always uses the unrestricted publisher, and its Guid is returned
            // unchanged.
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
            // tableDefines must not be null, since ToList would throw on it. A null areaDefines is
            // passed on as null rather than as an empty list.
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByTable(tableDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid ParameterPublishByForm([XmlArrayItem("FormDefineTransfer")] FormDefine[] formDefines, [XmlArrayItem("DataAreaDefineTransfer")] DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            // The same rules hold for forms: formDefines must be present, and a null area array
            // stays null.
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByForm(formDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid ParameterPublishByTask([XmlArrayItem("TaskDefineTransfer")] TaskDefine[] taskDefines, [XmlArrayItem("DataAreaDefineTransfer")] DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly)
        {
            // The same rules hold for tasks: taskDefines must be present, and a null area array
            // stays null.
            return Do(ctx => Publisher(publisAssignedAreaOnly).ParameterPublishByTask(taskDefines.ToList(), areaDefines == null ? null : areaDefines.ToList()));
        }

        [WebMethod]
        public Guid PublishFormulaAndPrint(DirectCopyCollection dataItem)
        {
            // Formula and print publishing always uses the unrestricted publisher.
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
                // This is a fresh publisher with the factory's default flags, not one from
                // Publisher(). Its error text is read from the same instance right after the false
                // answer.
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
                // An InvalidOperationException is answered with an empty string; any other
                // exception leaves this method.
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
            // The check manager is fetched from the factory on every access, and the service keeps
            // no reference to it between calls.
            get { return CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewCheckManager(); }
        }

        private static ICheckLogDAO CheckLogs
        {
            // The log DAO is likewise fetched on every access.
            get { return CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewCheckLogDao(); }
        }

        [WebMethod]
        public Guid SendCheckAllRequest()
        {
            // The returned Guid is the job id that the state, log, stop and publish-permission
            // operations below take.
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
            // Calls the overload of SendCheckAllRequest that takes the object type.
            return Do(ctx => Checks.SendCheckAllRequest(objtype));
        }

        [WebMethod]
        public void SendStopCheckRequest(Guid jobID)
        {
            // This runs outside Do, directly on the manager, as do both GetJobState operations
            // below.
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
            // The manager's log list is copied to an array for the reply.
            return Do(ctx => Checks.GetCheckLogs(jobID).ToArray());
        }

        [WebMethod]
        public bool DeleteCheckLogsByJobID(Guid jobID)
        {
            // The DAO's boolean answer is returned unchanged, as in DeleteAllCheckLogs.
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
            // logs must not be null. It is passed as a list, and the manager's returned list
            // becomes an array again.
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
            // The three check titles are read straight from the system option, without Do.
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
            // The controller is obtained anew from a new factory instance on every access.
            get { return BusinessConfigManagerFactory.NewInstance().GetController(); }
        }

        [WebMethod]
        public BusinessConfigIOProxy[] QueryConfigsByTaskID(int taskID)
        {
            // The controller's results are turned into arrays for the reply.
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
            // The controller's int is returned unchanged.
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
                // The cast requires the factory to yield the concrete DataDefinitionManager. Any
                // other type throws InvalidCastException, which Report turns into the error.
                // Sequences are created before the tables.
                DataDefinitionManager manager = (DataDefinitionManager)DataDefinitionsManagerFactory.NewInstance();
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
            // This uses the application's current context rather than the context Do supplies.
            return Report(() => CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.ResetInstanceCache(CaltaFen.Nep.AppUtils.CurrentContext));
        }

        [WebMethod]
        public ReturnObject ResetCacheManual()
        {
            // The ReturnObject built by ResetCacheManual is returned as is, without going through
            // Report.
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
            // When the setting is absent, the default folder is used. The path is resolved before
            // Report runs, so only the existence check and the deletion are covered by its catch.
            string styleFolderPath = System.Configuration.ConfigurationManager.AppSettings["FormStylePath"] ?? "~/Data/FormStyle/";
            string path = Server.MapPath(styleFolderPath);
            return Report(() =>
            {
                // A folder that does not exist counts as success, since there is nothing to
                // delete.
                if (System.IO.Directory.Exists(path))
                    new CaltaFen.ROL.BLL.FormHtmlGenerator().DeleteAllFiles(path);
            });
        }

        #endregion

        #region 服务器、数据库用户、建模配置、系统变量

        /// <summary>
        /// The addresses of the servers that the multi-stage data manager (066) knows and that are
        /// open: a single server's own address (setting MSDlocalUrl), none when it is not set.
        /// </summary>
        [WebMethod]
        public string[] GetServerList()
        {
            return Do(ctx =>
            {
                var servers = new List<Server>();
                // FindServer fills the list it is given instead of returning one.
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().ServerManager.FindServer(servers);
                // Closed servers and entries without a URL are dropped. For example, three
                // servers, one closed and one with an empty URL, give a single address.
                return servers.Where(s => s.IsOpen && !string.IsNullOrEmpty(s.ServerUrl)).Select(s => s.ServerUrl).ToArray();
            });
        }

        /// <summary>
        /// The database user (with its password) connects to the system's database (connection string
        /// ROL, its provider); the refusal comes back as the error.
        /// </summary>
        [WebMethod]
        public ReturnObject CheckDbUserValid(string userName, string pwd)
        {
            return Report(() =>
            {
                // The connection string named ROL supplies the provider and every setting except
                // the two overwritten below.
                var database = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase("ROL");
                var builder = database.DbProviderFactory.CreateConnectionStringBuilder();
                builder.ConnectionString = database.ConnectionString;
                // Only the user and password keys are replaced; the server, database and other
                // options are kept from the system's string.
                builder["User ID"] = userName;
                builder["Password"] = pwd;
                using (var connection = database.DbProviderFactory.CreateConnection())
                {
                    connection.ConnectionString = builder.ConnectionString;
                    // Opening the connection is the whole test. The using block closes it at once,
                    // and a refused open throws, so its message becomes ErrMessage.
                    connection.Open();
                }
            });
        }

        /// <summary>
        /// Whether field codes are global (appSetting UseGlobalFieldCode; off unless set, as 024's
        /// BMVariable starts).
        /// </summary>
        [WebMethod]
        public bool GetGlobalFieldCode()
        {
            bool use;
            // TryParse accepts "true" in any letter case. An absent setting (null), "1" or "yes"
            // fails to parse and gives false.
            return bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["UseGlobalFieldCode"], out use) && use;
        }

        /// <summary>
        /// The profile section of a user's business-modelling settings (024 UserProfile's text).
        /// </summary>
        private const string BMProfileSection = "BMProfile";

        /// <summary>
        /// The user's key together with the fixed section identifies the profile, so each user has
        /// one business-modelling profile.
        /// </summary>
        private static CaltaFen.ROL.Profile.ProfileDef<string> BMProfile(string user)
        {
            var actor = Integration.Default.ActorManager.findUser(user);
            if (actor == null)
            {
                // An unknown user throws here. GetBMProfile lets this pass through Do, while
                // SaveBMProfile turns it into an error result.
                throw new AuthorityException("用户不存在：" + user);
            }
            return new CaltaFen.ROL.Profile.ProfileDef<string> { UserID = actor.Key, Section = BMProfileSection, IsSerialize = false };
        }

        /// <summary>
        /// The user's business-modelling settings as last saved (080's profiles); null before any.
        /// </summary>
        [WebMethod]
        public string GetBMProfile(string user)
        {
            return Do(ctx =>
            {
                var saved = new CaltaFen.ROL.Profile.ProfileServices().QueryProfile(BMProfile(user));
                // When nothing has been saved yet, null is returned rather than an empty string.
                return saved == null ? null : saved.Contents;
            });
        }

        [WebMethod]
        public ReturnObject SaveBMProfile(string user, string profileString)
        {
            return Report(() =>
            {
                var profile = BMProfile(user);
                // The caller's string becomes the profile's contents before SaveProfile is called.
                profile.Contents = profileString;
                new CaltaFen.ROL.Profile.ProfileServices().SaveProfile(profile);
            });
        }

        /// <summary>
        /// The names of the system variables that formulas may use (the ROL context's environment
        /// variables, as the formula editor lists them).
        /// </summary>
        [WebMethod]
        public string[] GetAllSystemVariables()
        {
            // Cast throws if an element is not a Variable. Null entries are skipped, and only the
            // names are returned.
            return Do(ctx => CaltaFen.Nep.Context.GetRolContext(ctx).EnvVariables.Cast<com.miletra.expression.var.Variable>()
                .Where(v => v != null).Select(v => v.VarName).ToArray());
        }

        /// <summary>
        /// The fields an expression refers to, on the design-time definitions (050's design data assist).
        /// </summary>
        [WebMethod]
        [return: XmlArrayItem("FieldDefineTransfer")]
        public FieldDefine[] GetRelatedFields(string expression, int defaultTaskId, string defaultTableName)
        {
            // The design data assist is created for this call's context, and its field list is
            // returned as an array whose XML items are named FieldDefineTransfer.
            return Do(ctx => CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewDesignDataAssist(ctx)
                .GetRelatedFields(expression, defaultTaskId, defaultTableName).ToArray());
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
            // The bytes and the three counters are passed through unchanged, and the controller's
            // Guid is returned.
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
            // Import and export jobs have their own state query on the controller, separate from
            // the check manager's.
            return Do(ctx => ImpExp.GetImpExpJobState(jobID));
        }

        [WebMethod]
        public CaltaFen.ROL.ImportAndExport.Common.ExpReturnType GetExportResult(int currentNum, bool isBackup)
        {
            return Do(ctx => ImpExp.GetExportResult(currentNum, isBackup));
        }

        #endregion

        #region 关系查找、参数包

        /// <summary>
        /// 关系查找（067 RelationShip 在设计时参数缓存中查找），结果为 RelationShipData 的 JSON
        /// </summary>
        [WebMethod]
        public string GetRelationShipJsonString(int masterEntity, CaltaFen.ROL.ParamCheck.Enum.MasterEntityType entityType, CaltaFen.ROL.ParamCheck.Relation.SearchConfig config)
        {
            return Do(ctx =>
            {
                var relation = CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewRelationShip();
                // The instance is set up for the entity, searched, and only then copied into
                // RelationShipData, so the copy holds what the search found.
                relation.CreateRelationShipInstance(masterEntity, entityType, config);
                relation.SearchRelation();
                var data = new CaltaFen.ROL.ParamCheck.Relation.RelationShipData();
                data.CoppyFrom(relation);
                // The copied data, not the search object itself, is serialised to JSON.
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
            // Both the uploads and the exports map their relative paths through
            // ParamExportController.
            return CaltaFen.ROL.ParamIO.ParamExportController.MapPath(relativePath);
        }

        /// <summary>
        /// 上传的参数包存为 PathConst.unZipPath_Import 旁的 zip
        /// </summary>
        private static string SaveUpload(byte[] zipData)
        {
            // A trailing separator is trimmed before ".zip" is added, so a mapped folder such as
            // ...\imp\ becomes the file ...\imp.zip next to it.
            string fileName = PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.unZipPath_Import).TrimEnd(System.IO.Path.DirectorySeparatorChar) + ".zip";
            // CreateDirectory does nothing when the folder already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
            // WriteAllBytes replaces any file already there. A null upload writes an empty file.
            System.IO.File.WriteAllBytes(fileName, zipData ?? new byte[0]);
            return fileName;
        }

        [WebMethod]
        public void UploadSqlldrParamPackage(byte[] zipData)
        {
            // The upload is saved first, and the importer receives the saved file's path.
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
            // The package goes into the check-record import for the given task, together with
            // recoverType.
            return Do(ctx => PackageImport.ImportCheckRecordAndConfigFromFileToTask(SaveUpload(zipData), recoverType, taskID));
        }

        [WebMethod]
        public byte[] ExportParamPackage(bool exportDesignTimeParam)
        {
            // The whole parameter package is built at the all-packages path, and its bytes are
            // returned.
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
            // taskDefines must not be null. A null serverCode becomes an empty list, as in the two
            // exports below.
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
            // This uses the by-object zip path, the same one ExportParamPackageByObject writes to.
            return Do(ctx => PackageExport.ExportCheckRecordTableParam(byObjectClass, PackagePath(CaltaFen.ROL.ParamIO.Common.PathConst.zipPath_ByObject),
                (serverCode ?? new string[0]).ToList()));
        }

        #endregion
    }
}

/*
 * Sends notices after a unit's or form's fill state changes to uploaded, rejected or confirmed.
 * SendNotice packs the task, period and data area into one object and queues SendNoticeAsyn
 * through the context's async handler. That method checks the per-task config, gathers the users
 * linked to each unit and its parent, and keeps those who pass the task, form and unit authority
 * checks for the unit's upload flow type. It then hands those users to DoSendNotice.
 * NoticeSendConfig loads per-task, per-state templates once, in a static constructor, from an XML
 * file; it writes load problems back into that file as comments and always keeps a fallback entry
 * under task id 0. UnitsInfo is the dictionary key for units and is compared by unit key only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Hosting;
using System.Xml;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;
using com.miletra.authority;
using com.miletra.authority.actors;
using com.miletra.period;
using com.miletra.expression.intf;
using CaltaFen.Portal.Home;
using NoticeManager = CaltaFen.Portal.Home.NoticeManager;

namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 报表填报数据状态的通知的发送者。
    /// </summary>
    internal class NoticeSender
    {
        /// <summary>
        /// Shared by every instance. Its static constructor reads the config file once per
        /// application domain, so edits to the file take effect only after the domain reloads.
        /// </summary>
        private static readonly NoticeSendConfig Config = new NoticeSendConfig();

        /// <summary>
        /// 根据提交的信息和表单列表发送通知。
        /// </summary>
        /// <param name="context">CaltaFen.Nep.IContext</param>
        /// <param name="state">RolDataState填报状态。只能是已上报，已退回，以确认三种状态中的一种。其他状态将直接返回。</param>
        /// <param name="task">CaltaFen.ROL.Definitions.TaskDefine要发送通知的任务定义。不能为空。</param>
        /// <param name="period">miletra.period.PeriodWrapper要发送通知的时期。不能为空。</param>
        /// <param name="dataArea">CaltaFen.ROL.Definitions.DataAreaDefine任务要操作数据区域。</param>
        /// <param name="content">指定单位或表单的填报状态修改操作应当发送通知的范围。实体的关键字作为键，其下涉及的表单列表作为值。当列表非空时，
        /// 只针对列出的表单发送通知，否则将针对该实体下的所有表单发送通知。</param>
        internal void SendNotice(IContext context, RolDataState state, TaskDefine task, PeriodWrapper period, DataAreaDefine dataArea, Dictionary<UnitsInfo, List<FormDefine>> content)
        {
            // Only this packing runs synchronously. The context must implement IAsyncHandler or
            // the cast below throws InvalidCastException, and the checks and sending happen later
            // in SendNoticeAsyn.
            EnvironmentPara environment = new EnvironmentPara();
            environment.Task = task;
            environment.Period = period;
            environment.DataArea = dataArea;
            ((IAsyncHandler)context).AsyncDo(SendNoticeAsyn, state, environment, content);
        }

        /// <summary>
        /// 根据提交的信息和表单列表发送通知。
        /// </summary>
        /// <param name="context">CaltaFen.Nep.IContext行文上下文。</param>
        /// <param name="state">RolDataState填报状态。只能是已上报，已退回，以确认三种状态中的一种。其他状态将直接返回。</param>
        /// <param name="environment">EnvironmentPara</param>
        /// <param name="content">Dictionary 指定单位或表单的填报状态修改操作应当发送通知的范围。实体的关键字作为键，其下涉及的表单列表作为值。当列表非空时，
        /// 只针对列出的表单发送通知，否则将针对该实体下的所有表单发送通知。</param>
        private void SendNoticeAsyn(IContext context, RolDataState state, EnvironmentPara environment, Dictionary<UnitsInfo, List<FormDefine>> content)
        {
            #region 配置参数
            // Checked before the switch. The entry for this task, or for the fallback task 0,
            // decides for this state whether anything is sent at all.
            if (!Config.NeedNoticeAfterUpload(state, environment.Task.ID))
            {
                return;
            }
            // Both op codes are passed unchanged to the authority checks. The whole-unit rule uses
            // them directly, while the per-form rules first check op 0 on the task and the unit.
            int unitOp;
            int formOp;
            switch (state)
            {
                case RolDataState.Uploaded:
                    unitOp = 5;
                    formOp = 3;
                    break;
                case RolDataState.Rejected:
                    unitOp = 4;
                    formOp = 2;
                    break;
                case RolDataState.Confirmed:
                    unitOp = 4;
                    formOp = 2;
                    break;
                default:
                    // Any other state sends nothing.
                    return;
            }
            #endregion
            #region 预加载

            // Loaded once per call and reused for every unit and user below. The period definition
            // supplies the start and end dates used by the unit check.
            TaskPeriodDurDefine taskPeriodDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(
                    environment.Task.ID, environment.Period.ToString());
            EntityViewDefine entityViewDef = DataState.DataUploadManageImpl.DataUploadManageUtil.GetDefaultEntityViewDefine(environment.Task, context);
            UserEntityLinkManager userEntityLinker = Integration.Default.UserEntityLinkManager;

            #endregion
            // Each key is one unit. An empty form list means the change covered the whole unit.
            foreach (KeyValuePair<UnitsInfo, List<FormDefine>> pair in content)
            {
                #region 查询关联的用户
                string unitKey = pair.Key.UnitKey;
                List<User> users = new List<User>();
                // Both calls append to the same list, parent first.
                userEntityLinker.getEntityLinkedUsers(pair.Key.ParentKey, users);
                userEntityLinker.getEntityLinkedUsers(unitKey, users);
                // A unit with no linked user produces no notice.
                if (users.Count == 0)
                {
                    continue;
                }
                #endregion
                #region 判断权限
                // The flow type is decided per unit and picks which permission rule applies to
                // every user of that unit.
                UploadFlowJudger.UploadFlowType uploadType = DataUploadManager.Instance.JudgeUploadType(
                    environment.Task.ID, environment.Period.ToString(), unitKey);
                // Maps a user key to the forms to name in the notice; a null list stands for the
                // whole unit.
                Dictionary<int, List<FormDefine>> reciver = new Dictionary<int, List<FormDefine>>();
                foreach (User user in users)
                {
                    bool success = false;
                    // Stays null under the whole-unit rule, and MakeNoticContent then renders it
                    // as all forms.
                    List<FormDefine> forms = null;
                    switch (uploadType)
                    {
                        case UploadFlowJudger.UploadFlowType.UploadWholly:
                            #region 汇总时的权限判断
                            // Whole-unit flow: the user needs formOp on the task resource and
                            // unitOp on the unit.
                            success =
                                this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp)
                                && this.CanOperateUnit(context, entityViewDef, taskPeriodDef, 
                                environment.DataArea.Code, unitKey, user.Code, unitOp);
                            #endregion
                            break;
                        case UploadFlowJudger.UploadFlowType.UploadEachForm:
                            #region 分表上报时的权限判断
                            // Per-form flow: first a basic op 0 check on the task and the unit,
                            // then each changed form is filtered on its own.
                            success =
                                this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, 0)
                                && this.CanOperateUnit(context, entityViewDef, taskPeriodDef,
                                environment.DataArea.Code, unitKey, user.Code, 0);
                            if (success)
                            {
                                forms = new List<FormDefine>();
                                bool canOperateTask = this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp);
                                foreach (FormDefine form in pair.Value)
                                {
                                    if (this.CanOperateTaskOrForm(context, form.ResKey, user.Code, formOp))
                                    {
                                        // A form passes when the user holds formOp on it, and a
                                        // form whose ID is 0 also needs formOp on the task.
                                        // Example: with forms of IDs 0 and 7, a user holding
                                        // formOp on both forms but not on the task keeps only form
                                        // 7.
                                        if (form.ID != 0 || canOperateTask)
                                        {
                                            forms.Add(form);
                                        }
                                    }
                                }
                                // A user who passes the basic check but none of the changed forms
                                // gets no notice.
                                success = forms.Count > 0;
                            }
                            #endregion
                            break;
                        case UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm:
                            #region 混合上报时的权限判断
                            // A mixed-flow unit with no forms listed is treated like a whole-unit
                            // change.
                            if (pair.Value.Count == 0)
                            {
                                success =
                                    this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp)
                                    && this.CanOperateUnit(context, entityViewDef, taskPeriodDef,
                                    environment.DataArea.Code, unitKey, user.Code, unitOp);
                            }
                            else if (!pair.Key.OpUnit)
                            {
                                // Forms listed and OpUnit false: the same per-form filtering as
                                // the per-form flow.
                                success =
                                    this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, 0)
                                    && this.CanOperateUnit(context, entityViewDef, taskPeriodDef,
                                    environment.DataArea.Code, unitKey, user.Code, 0);
                                if (success)
                                {
                                    forms = new List<FormDefine>();
                                    bool canOperateTask = this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp);
                                    foreach (FormDefine form in pair.Value)
                                    {
                                        if (this.CanOperateTaskOrForm(context, form.ResKey, user.Code, formOp))
                                        {
                                            if (form.ID != 0 || canOperateTask)
                                            {
                                                forms.Add(form);
                                            }
                                        }
                                    }
                                    success = forms.Count > 0;
                                }
                            }
                            else
                            {
                                // OpUnit true: the user qualifies through either the whole-unit
                                // rule or the per-form rule.
                                bool successForWhole =
                                    this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp)
                                    && this.CanOperateUnit(context, entityViewDef, taskPeriodDef,
                                    environment.DataArea.Code, unitKey, user.Code, unitOp);
                                bool successForForm =
                                    this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, 0)
                                    && this.CanOperateUnit(context, entityViewDef, taskPeriodDef,
                                    environment.DataArea.Code, unitKey, user.Code, 0);
                                if (successForForm)
                                {
                                    forms = new List<FormDefine>();
                                    bool canOperateTask = this.CanOperateTaskOrForm(context, environment.Task.ResKey, user.Code, formOp);
                                    foreach (FormDefine form in pair.Value)
                                    {
                                        if (this.CanOperateTaskOrForm(context, form.ResKey, user.Code, formOp))
                                        {
                                            if (form.ID != 0 || canOperateTask)
                                            {
                                                forms.Add(form);
                                            }
                                        }
                                    }
                                    successForForm = forms.Count > 0;
                                }
                                // If only the whole-unit rule passes, forms is null or an empty
                                // list, and both render as all forms. If the form rule passes, the
                                // notice names the filtered forms even when the whole-unit rule
                                // also passed.
                                success = successForWhole || successForForm;
                            }
                            #endregion
                            break;
                    }
                    if (success)
                    {
                        // A user linked to both the parent and the unit passes twice with the
                        // same result, and is kept once.
                        reciver[user.Key] = forms;
                    }
                }
                #endregion
                // No notice is sent for a unit where no user qualified.
                if (reciver.Count > 0)
                {
                    this.DoSendNotice(context, state, environment, pair.Key, reciver);
                }
            }
        }

        /// <summary>
        /// 判断当前用户是否有足够的权限显示或修改定向的被通知用户的填报状态。
        /// </summary>
        /// <param name="entityView">EntityViewDefine</param>
        /// <param name="period">TaskPeriodDurDefine</param>
        /// <param name="dataArea">string</param>
        /// <param name="unitKey">string</param>
        /// <param name="userCode">要发送通知给的用户的编码。</param>
        /// <param name="op">int</param>
        private bool CanOperateUnit(IContext context, EntityViewDefine entityView, TaskPeriodDurDefine period, string dataArea, string unitKey, string userCode, int op)
        {
            // Bundles the arguments for CheckUnitAuthority. Context.UsingAnotherUserDoFunc invokes
            // that check with the recipient's user code, and its answer is returned.
            AuthorityCheckPara authorityCheckPara = new AuthorityCheckPara();
            authorityCheckPara.EntityView = entityView;
            authorityCheckPara.DataArea = dataArea;
            authorityCheckPara.PeriodDur = period;
            authorityCheckPara.ResourceKey = unitKey;
            authorityCheckPara.Op = op;
            return Context.UsingAnotherUserDoFunc(context, userCode, CheckUnitAuthority, authorityCheckPara);
        }

        /// <summary>
        /// 判断当前用户是否有足够的权限显示或修改定向的被通知用户的报表的状态。
        /// </summary>
        /// <param name="userCode">要发送通知给的用户的编码。</param>
        /// <param name="op">int</param>
        private bool CanOperateTaskOrForm(IContext context, object taskResKey, string userCode, int op)
        {
            // Same pattern as CanOperateUnit, but the resource key and op go straight to
            // CheckTaskAuthority. It serves both the task and individual forms, since both are
            // checked in one resource category.
            return Context.UsingAnotherUserDoFunc(context, userCode, CheckTaskAuthority, taskResKey, op);
        }

        private bool CheckUnitAuthority(IContext context, AuthorityCheckPara authorityCheckPara)
        {
            // Checks the unit key against the entity view and data area for the op, within the
            // task period's start and end dates.
            return DataAuthority.CanOperateEntity(context, authorityCheckPara.EntityView, authorityCheckPara.DataArea,
                   authorityCheckPara.ResourceKey, authorityCheckPara.Op, authorityCheckPara.PeriodDur.StartDate, authorityCheckPara.PeriodDur.EndDate);
        }

        private bool CheckTaskAuthority(IContext context, object taskResKey, int opration)
        {
            // Task and form resource keys are both checked under the sys_forms category.
            return context.GetRolContext().CanAct("sys_forms", taskResKey, opration);
        }

        private void DoSendNotice(IContext context, RolDataState state, EnvironmentPara environment, UnitsInfo unitsInfo, Dictionary<int, List<FormDefine>> reciver)
        {
            // One sender serves the whole unit. Each receiver gets a separate notice because the
            // content can list a different set of forms per user.
            NoticeManager.SendNotice sender = new NoticeManager.SendNotice(context);
            foreach (KeyValuePair<int, List<FormDefine>> pair in reciver)
            {
                // The title depends only on state, task, period and unit, so it is the same for
                // every receiver of this unit.
                string title = Config.MakeNoticTitle(state, environment.Task, environment.Period, unitsInfo);
                string content = Config.MakeNoticContent(state, environment.Task, environment.Period, unitsInfo, pair.Value);
                List<int> reciverUsers = new List<int>();
                reciverUsers.Add(pair.Key);
                // Sent from the current context user; the boolean argument is true only for
                // rejections.
                sender.SendNoticeToList(context.GetRolContext().UserID, title, content, state == RolDataState.Rejected, reciverUsers);
            }
        }

        /// <summary>
        /// Carries the task, period and data area from SendNotice into the queued SendNoticeAsyn as
        /// one argument.
        /// </summary>
        private class EnvironmentPara
        {
            internal TaskDefine Task;

            internal PeriodWrapper Period;

            internal DataAreaDefine DataArea;
        }

        /// <summary>
        /// Argument bundle for CheckUnitAuthority.
        /// </summary>
        private class AuthorityCheckPara
        {
            internal EntityViewDefine EntityView;

            internal TaskPeriodDurDefine PeriodDur;

            internal string DataArea;

            internal string ResourceKey;

            internal int Op;
        }

        /// <summary>
        /// 提供对通知发送配置的访问。
        /// </summary>
        private class NoticeSendConfig
        {
            /// <summary>
            /// Task id 0 holds the fallback config for any task without its own TaskConfig node. It
            /// also receives nodes that have no usable TaskCode.
            /// </summary>
            private const int OtherTaskId = 0;

            /// <summary>
            /// Resolved against the web application root by HostingEnvironment.MapPath; a null
            /// result leaves only the defaults.
            /// </summary>
            private const string ConfigFilePath = @"\WebConfig\UploadNotice.config";

            /// <summary>
            /// Maps task id to state to templates. Every task entry holds all three states:
            /// Uploaded, Confirmed and Rejected.
            /// </summary>
            private static readonly Dictionary<int, Dictionary<RolDataState, ConfigContent>> _config;

            /// <summary>
            /// Scratch list of load messages, non-null only while the static constructor runs;
            /// LoadConfigFromXml appends to it.
            /// </summary>
            private static List<string> errorInfos;

            private static readonly object _lockObject = new object();

            /// <summary>
            /// Tells SendNoticeAsyn whether the state's config for this task is enabled.
            /// </summary>
            internal bool NeedNoticeAfterUpload(RolDataState state, int taskId)
            {
                ConfigContent content = this.QueryConfig(taskId, state);
                return content.SendNotice;
            }

            internal string MakeNoticTitle(RolDataState state, TaskDefine task, PeriodWrapper period, UnitsInfo unitInfo)
            {
                ConfigContent content = this.QueryConfig(task.ID, state);
                // Fills the configured title's placeholders. The unit title has two placeholder
                // spellings and the task title has two, and all are filled. Example: template
                // 【单位名称】已经上报 with unit title A becomes A已经上报.
                StringBuilder str = new StringBuilder(content.TitleTemplate);
                str.Replace("【单位主代码】", unitInfo.UnitKey);
                str.Replace("【单位名称】", unitInfo.UnitTitle);
                str.Replace("【单位】", unitInfo.UnitTitle);
                str.Replace("【任务名称】", task.Title);
                str.Replace("【任务】", task.Title);
                str.Replace("【时期】", period.toTitleString());
                return str.ToString();
            }

            internal string MakeNoticContent(RolDataState state, TaskDefine task, PeriodWrapper period, UnitsInfo unitInfo, List<FormDefine> forms)
            {
                ConfigContent content = this.QueryConfig(task.ID, state);
                // Uses the same placeholders as the title, plus 【表单】, which becomes the form
                // titles or 全部表单.
                StringBuilder str = new StringBuilder(content.ContentTemplate);
                str.Replace("【单位主代码】", unitInfo.UnitKey);
                str.Replace("【单位名称】", unitInfo.UnitTitle);
                str.Replace("【单位】", unitInfo.UnitTitle);
                str.Replace("【任务名称】", task.Title);
                str.Replace("【任务】", task.Title);
                str.Replace("【时期】", period.toTitleString());
                StringBuilder formTitle = new StringBuilder();
                // A null or empty form list means the whole unit.
                if (forms == null || forms.Count == 0)
                {
                    formTitle.Append("全部表单");
                }
                else
                {
                    foreach (FormDefine form in forms)
                    {
                        formTitle.Append(form.Title);
                        formTitle.Append("、");
                    }
                    // Drops the trailing separator. Example: forms A and B give A、B、, trimmed to
                    // A、B.
                    formTitle.Length = formTitle.Length - 1;
                }
                str.Replace("【表单】", formTitle.ToString());
                return str.ToString();
            }

            /// <summary>
            /// Looks up the task's own entry first and falls back to task 0, which the static
            /// constructor adds if missing. A task's entry overrides the fallback for all three
            /// states at once, not state by state.
            /// </summary>
            private ConfigContent QueryConfig(int taskId, RolDataState state)
            {
                Dictionary<RolDataState, ConfigContent> contents;
                if (_config.TryGetValue(taskId, out contents))
                {
                    return contents[state];
                }
                return _config[OtherTaskId][state];
            }

            static NoticeSendConfig()
            {
                if (_config != null)
                {
                    return;
                }
                // The lock and the checks around it guard the one-time build of the map.
                lock (_lockObject)
                {
                    if (_config != null)
                    {
                        return;
                    }
                    // Created before reading, so later lookups never meet a null map even if the
                    // file is absent or broken.
                    _config = new Dictionary<int, Dictionary<RolDataState, ConfigContent>>();
                    string path = HostingEnvironment.MapPath(ConfigFilePath);
                    // A missing file is not an error: nothing is written and only the fallback
                    // defaults apply.
                    if (path != null && File.Exists(path))
                    {
                        Stream fileStream = File.Open(path, FileMode.Open, FileAccess.ReadWrite);
                        XmlDocument document = new XmlDocument();
                        // External entities and DTDs are not resolved while loading.
                        document.XmlResolver = null;
                        try
                        {
                            document.Load(fileStream);
                        }
                        finally
                        {
                            // Closed before parsing and before the document may be saved back to
                            // the same path.
                            fileStream.Close();
                        }                        
                        errorInfos = new List<string>();
                        try
                        {
                            // LoadConfigFromXml returns null when there is no TaskConfig node, and
                            // the finally block tolerates that.
                            errorInfos = LoadConfigFromXml(document);
                        }
                        catch (Exception ex)
                        {
                            // Any exception discards every task entry read so far, leaving only
                            // the fallback added below; its message is kept for the file.
                            _config.Clear();
                            errorInfos.Add(ex.Message);
                        }
                        finally
                        {
                            if (errorInfos != null && errorInfos.Count > 0)
                            {
                                // Problems are appended as XML comments and the config file is
                                // rewritten, so each load with problems adds another block of
                                // comments.
                                WriteConfigErrorInfo(document, errorInfos);
                                document.Save(path);
                                errorInfos.Clear();
                            }
                            errorInfos = null;
                        }
                    }
                    // Added only if no TaskConfig node mapped to task 0, and then sending is
                    // disabled for all three states.
                    if (!_config.ContainsKey(OtherTaskId))
                    {
                        Dictionary<RolDataState, ConfigContent> configContent = new Dictionary<RolDataState, ConfigContent>();
                        configContent.Add(RolDataState.Uploaded, ConfigContent.DefaultConfig);
                        configContent.Add(RolDataState.Confirmed, ConfigContent.DefaultConfig);
                        configContent.Add(RolDataState.Rejected, ConfigContent.DefaultConfig);
                        _config.Add(OtherTaskId, configContent);
                    }
                }
            }

            private static List<string> LoadConfigFromXml(XmlDocument xmlDocument)
            {
                // Matches TaskConfig elements at any depth, in document order.
                XmlNodeList taskNodes = xmlDocument.SelectNodes("//TaskConfig");
                if (taskNodes == null || taskNodes.Count == 0)
                {
                    return null;
                }
                for (int i = 0, len = taskNodes.Count; i < len; i++)
                {
                    XmlNode taskNode = taskNodes[i];
                    if (taskNode == null)
                    {
                        continue;
                    }
                    // Stays 0 when the node has no attributes, an empty TaskCode or no TaskCode
                    // attribute, so such a node configures the fallback entry.
                    int taskId = 0;
                    // 获取任务编码属性。
                    if (taskNode.Attributes != null && taskNode.Attributes.Count > 0)
                    {
                        XmlAttribute taskCodeAttr = taskNode.Attributes["TaskCode"];
                        if (taskCodeAttr != null)
                        {
                            string taskCode = taskCodeAttr.Value;
                            if (!string.IsNullOrEmpty(taskCode))
                            {
                                // The code is resolved to the task's numeric id. An unknown code
                                // skips the node with an error message, counting nodes from 1.
                                TaskDefine taskDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskCode);
                                if (taskDef == null)
                                {
                                    errorInfos.Add(string.Format("错误：第{0}个任务配置节点上配置的任务{1}不存在，该配置节点被忽略。", i + 1, taskCode));
                                    continue;
                                }
                                taskId = taskDef.ID;
                            }
                        }
                        else
                        {
                            // Only a node that has attributes but no TaskCode gets this hint; its
                            // config still goes to task 0.
                            errorInfos.Add(string.Format("提示：第{0}个任务配置节点上有未能识别的属性。", i + 1));
                        }
                    }
                    // 获取状态配置。
                    Dictionary<RolDataState, ConfigContent> taskItemConfig = new Dictionary<RolDataState, ConfigContent>();
                    // A later node for the same task replaces the earlier one wholesale.
                    if (_config.ContainsKey(taskId))
                    {
                        errorInfos.Add(string.Format("提示：第{0}个任务配置节点出现了重复配置，以最后一个节点的配置内容为准。", i + 1));
                    }
                    // Registered before its states are filled. An exception while filling makes
                    // the caller clear the whole map.
                    _config[taskId] = taskItemConfig;
                    ConfigContent content = null;
                    // All three child elements are read the same way. Sending is enabled only if
                    // SendNotice parses as true. A missing TitleTemplate or ContentTemplate takes
                    // the built-in text, and an empty one takes ConfigContent's unset text.
                    XmlNode uploadConfig = taskNode.SelectSingleNode("UploadNotice");
                    if (uploadConfig != null && uploadConfig.Attributes != null)
                    {
                        bool sendNotice;
                        XmlAttribute sendNoticeAttr = uploadConfig.Attributes["SendNotice"];
                        if (sendNoticeAttr != null && !string.IsNullOrEmpty(sendNoticeAttr.Value) &&
                            bool.TryParse(sendNoticeAttr.Value, out sendNotice))
                        {
                            if (sendNotice)
                            {
                                XmlAttribute titleAttr = uploadConfig.Attributes["TitleTemplate"];
                                XmlAttribute contentAttr = uploadConfig.Attributes["ContentTemplate"];
                                string title = titleAttr == null ? "【单位名称】已经上报" : titleAttr.Value;
                                string content1 = contentAttr == null ? "【任务】【时期】【单位名称】已经上报，您可以开始审核该单位的数据。" : contentAttr.Value;
                                content = new ConfigContent(true, title, content1);
                            }
                        }
                    }
                    // A missing element, an unparsable SendNotice or a false one all disable this
                    // state.
                    if (content == null)
                    {
                        content = ConfigContent.DefaultConfig;
                    }
                    taskItemConfig.Add(RolDataState.Uploaded, content);
                    content = null;
                    // The confirmation element is named ComfirmNotice, and the uploadConfig
                    // variable is reused to read it.
                    uploadConfig = taskNode.SelectSingleNode("ComfirmNotice");
                    if (uploadConfig != null && uploadConfig.Attributes != null)
                    {
                        bool sendNotice;
                        XmlAttribute sendNoticeAttr = uploadConfig.Attributes["SendNotice"];
                        if (sendNoticeAttr != null && !string.IsNullOrEmpty(sendNoticeAttr.Value) &&
                            bool.TryParse(sendNoticeAttr.Value, out sendNotice))
                        {
                            if (sendNotice)
                            {
                                XmlAttribute titleAttr = uploadConfig.Attributes["TitleTemplate"];
                                XmlAttribute contentAttr = uploadConfig.Attributes["ContentTemplate"];
                                string title = titleAttr == null ? "【单位名称】已经确认" : titleAttr.Value;
                                string content1 = contentAttr == null ? "【任务】【时期】【单位名称】已经确认。" : contentAttr.Value;
                                content = new ConfigContent(true, title, content1);
                            }
                        }
                    }
                    if (content == null)
                    {
                        content = ConfigContent.DefaultConfig;
                    }
                    taskItemConfig.Add(RolDataState.Confirmed, content);
                    content = null;
                    // Rejection settings, read the same way as the two above.
                    uploadConfig = taskNode.SelectSingleNode("RejectNotice");
                    if (uploadConfig != null && uploadConfig.Attributes != null)
                    {
                        bool sendNotice;
                        XmlAttribute sendNoticeAttr = uploadConfig.Attributes["SendNotice"];
                        if (sendNoticeAttr != null && !string.IsNullOrEmpty(sendNoticeAttr.Value) &&
                            bool.TryParse(sendNoticeAttr.Value, out sendNotice))
                        {
                            if (sendNotice)
                            {
                                XmlAttribute titleAttr = uploadConfig.Attributes["TitleTemplate"];
                                XmlAttribute contentAttr = uploadConfig.Attributes["ContentTemplate"];
                                string title = titleAttr == null ? "【单位名称】已经退回" : titleAttr.Value;
                                string content1 = contentAttr == null ? "【任务】【时期】【单位名称】已经退回，请您关注退回原因。" : contentAttr.Value;
                                content = new ConfigContent(true, title, content1);
                            }
                        }
                    }
                    if (content == null)
                    {
                        content = ConfigContent.DefaultConfig;
                    }
                    taskItemConfig.Add(RolDataState.Rejected, content);
                }
                // Returns the same static list the messages were added to.
                return errorInfos;
            }

            private static void WriteConfigErrorInfo(XmlDocument xmlDocument, IEnumerable<string> errorInfos)
            {
                // The timestamp is local time, written in the invariant culture.
                XmlComment descriptionComment = xmlDocument.CreateComment(
                    "配置读取可能存在错误。读取时间：" + DateTime.Now.ToString(CultureInfo.InvariantCulture));
                // Comments are appended at document level, after the root element.
                xmlDocument.AppendChild(descriptionComment);
                foreach (string errorInfo in errorInfos)
                {
                    // Each message goes in its own comment, indented under the header.
                    descriptionComment = xmlDocument.CreateComment("    " + errorInfo);
                    xmlDocument.AppendChild(descriptionComment);
                }
            }

            /// <summary>
            /// Holds whether a state sends a notice, and its templates. A disabled instance has
            /// null templates, which are not read because sending stops at the config check first.
            /// </summary>
            private class ConfigContent
            {
                private const string DefaultTitleTemplate = "未设置的通知标题";

                private const string DefaultContentTemplate = "未设置的通知内容。";

                internal bool SendNotice;

                internal string TitleTemplate;

                internal string ContentTemplate;

                public ConfigContent(bool sendNotice, string titleTemplate, string contentTemplate)
                {
                    // With sendNotice false, every field keeps its default: false and null.
                    if (sendNotice)
                    {
                        SendNotice = true;
                        // An enabled state with null or empty templates gets placeholder text
                        // instead.
                        TitleTemplate = string.IsNullOrEmpty(titleTemplate) ? DefaultTitleTemplate : titleTemplate;
                        ContentTemplate = string.IsNullOrEmpty(contentTemplate) ? DefaultContentTemplate : contentTemplate;
                    }
                }

                /// <summary>
                /// A shared disabled instance, reused for every state that does not send.
                /// </summary>
                public static readonly ConfigContent DefaultConfig = new ConfigContent(false, null, null);
            }
        }
    }

    /// <summary>
    /// Identifies a unit in the content dictionary. Equality and hash use UnitKey only, so two rows
    /// with the same key but different titles or parents count as one unit.
    /// </summary>
    internal class UnitsInfo
    {
        internal string UnitKey { get; private set; }

        internal string UnitTitle { get; private set; }

        internal string ParentKey { get; private set; }

        /// <summary>
        /// Set by callers. In the mixed upload flow it decides whether the whole-unit rule is tried
        /// alongside the per-form rule.
        /// </summary>
        internal bool OpUnit { get; set; }

        public UnitsInfo(IDataRow unitRow)
        {
            if (unitRow == null)
            {
                throw new ArgumentNullException("unitRow");
            }
            // The key and title come from the entity row; ParentKey stays null when the row has no
            // parent.
            this.UnitKey = unitRow.EntityKeyData;
            this.UnitTitle = unitRow.RowCaption;
            if (unitRow.ParentEntityKey != null)
            {
                this.ParentKey = unitRow.ParentEntityKey.ToString();
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so an instance of a derived type never equals a
            // UnitsInfo.
            if (obj.GetType() != GetType()) return false;
            return Equals((UnitsInfo)obj);
        }

        protected bool Equals(UnitsInfo other)
        {
            return this.UnitKey == other.UnitKey;
        }

        public override int GetHashCode()
        {
            return UnitKey.GetHashCode();
        }
    }
}

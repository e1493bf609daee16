/*
 * Drives the page for viewing, querying and acting on stored formula check results, keeping the
 * current check id and query state in the shared model domain so sibling models can read them
 * through the static getters. On first load it picks a check id from domain state, the URL or a
 * default query. It seeds the per-page entity and checker cache, fills the check history list and
 * broadcasts MsgCheckId, whose handler fills the task, period, data area and scheme dropdowns.
 * Later client actions arrive through Command and dispatch to deletion, renaming, export or print,
 * flagging, write-back and re-query helpers. Every cache read or write is keyed by the Guid
 * created on first load, so that Guid must exist before any of them run.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    using CaltaFen.Framework;
    using CaltaFen.Nep;
    using CaltaFen.ROL.Authority.MSG;
    using CaltaFen.ROL.BLL.FinalAccountsAudit;
    using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.FmlCheck;
    using CaltaFen.ROL.FmlCheck.CheckBusiness;
    using CaltaFen.ROL.FmlRun;
    using CaltaFen.ROL.FmlRun.CheckResult;
    using CaltaFen.ROL.FmlRun.Common;
    using CaltaFen.ROL.StaticNames.FormulaCheck;
    using CaltaFen.ROL.SystemOption;
    using CaltaFen.ROL.UI.Common;
    using CaltaFen.ROL.UI.Common.AuditWriteBack;
    using CaltaFen.ROL.UI.Common.DataQuery;
    using CaltaFen.ROL.UI.Common.ViewPublish;
    using CaltaFen.ROL.UI.Common.ViewTab;
    using CaltaFen.ROL.UI.Common.Wizard;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Types;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Web;

    [Model]
    public class CheckResultForm : WebForm<ICheckResultProvider>
    {
        /// <summary>
        /// Session key removed in ReleaseSession, which spells the same text as a literal rather
        /// than using this constant.
        /// </summary>
        private const string EntityTableSession = "EntityTableSession";
        /// <summary>
        /// Same module name text that every WriteLog call in this class passes as a literal.
        /// </summary>
        private const string ModuleName = "审核结果查看模块";

        /// <summary>
        /// Reads the selected task from the form registered in the domain as "CheckResultWebForm".
        /// Other models sharing the domain use this to reach the form's state; the form must be
        /// registered, and selTask must parse as an integer or Convert.ToInt32 throws.
        /// </summary>
        internal static int GetTaskId(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return Convert.ToInt32(formModel.Provider.selTask);
        }

        internal static string GetPeriod(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return formModel.Provider.selPeriod;
        }

        internal static String GetDataArea(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return formModel.Provider.selDataArea;
        }

        /// <summary>
        /// Like the other getters, this one reads through the registered form with no null check,
        /// so the form must be registered before it is called.
        /// </summary>
        internal static bool GetIsShowLink(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return formModel.Provider.IsShowLink;
        }

        /// <summary>
        /// The id is stored as a 32-digit "N" format string by SetCheckId, which the Guid string
        /// constructor parses back. Returns Guid.Empty when nothing has been stored, which callers
        /// such as the Out and Print commands treat as "no check selected".
        /// </summary>
        internal static Guid GetCheckId(ModelDomain domain)
        {
            if (domain.UserState.TryGetValue(CheckEntityResultParam.CheckId, out var obj2))
            {
                return new Guid(obj2.ToString());
            }
            return Guid.Empty;
        }

        /// <summary>
        /// The single writer of the current check id. Storing Guid.Empty still creates the entry,
        /// so GetCheckId then returns Empty from the parsed string rather than from the missing-key
        /// branch, with the same result.
        /// </summary>
        internal static void SetCheckId(ModelDomain domain, Guid checkId)
        {
            domain.UserState[CheckEntityResultParam.CheckId] = checkId.ToString("N");
        }

        internal static bool GetIsInfluReport(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return formModel.Provider.IsInfluenceReport;
        }

        /// <summary>
        /// Unlike the task and period getters, the three type filters default to true when the form
        /// is not in the domain, so queries made without the form include errors, warnings and
        /// prompts.
        /// </summary>
        internal static bool GetIsShowErrorType(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return (formModel == null) || formModel.Provider.IsShowErrorType;
        }

        internal static bool GetIsShowWarningType(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return (formModel == null) || formModel.Provider.IsShowWarningType;
        }

        internal static bool GetIsShowPromptType(ModelDomain domain)
        {
            CheckResultForm formModel = (CheckResultForm)domain["CheckResultWebForm"];
            return (formModel == null) || formModel.Provider.IsShowPromptType;
        }

        /// <summary>
        /// Reads a check id left in domain state under TheCheckIdAfterCheck. OnLoad uses it first
        /// and falls back to the URL parameter only when this returns Empty.
        /// </summary>
        internal static bool TryGetTheCheckIdAfterCheck(ModelDomain domain, out Guid checkId)
        {
            if (domain.UserState.TryGetValue(CheckEntityResultParam.TheCheckIdAfterCheck, out var obj2))
            {
                checkId = new Guid(obj2.ToString());
                return true;
            }
            checkId = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Returns the per-page cache key written in OnLoad on first load. It throws
        /// ApplicationException when the key is absent, so it must not be called in a domain where
        /// this form never did its initial load.
        /// </summary>
        internal static string QueryGuid(ModelDomain domain)
        {
            object obj2 = null;
            if (domain.UserState.TryGetValue("CheckGuid", out obj2))
            {
                return obj2.ToString();
            }
            throw new ApplicationException("没有Guid，无法读取缓存！");
        }

        /// <summary>
        /// True only after QueryCheckError has run in this domain; until then the entity filter
        /// below stays empty.
        /// </summary>
        internal static bool IsExcuteQuery(ModelDomain domain)
        {
            object obj2 = null;
            return domain.UserState.TryGetValue("IsExcuteCheckQuery", out obj2) && Convert.ToBoolean(obj2);
        }

        /// <summary>
        /// Returns the entity keys of the last explicit query from the session cache, or an empty
        /// array before any query. SetFlag passes this to restrict which entities of the current
        /// check get flagged.
        /// </summary>
        internal static string[] EntityKeysWithQuery(ModelDomain domain, HttpContext currentContext)
        {
            if (!IsExcuteQuery(domain))
            {
                return new string[0];
            }
            return CheckQueryCachManager.NewInstance(true, currentContext.Session).GetEntityKeys(QueryGuid(domain));
        }

        public CheckResultForm(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }

        /// <summary>
        /// Listeners are registered on every request, postback or not, so the message handlers
        /// below are wired even for later commands. Everything after the IsPostBack test runs only
        /// on the first request of the page.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.Register<MsgCheckNewName>(new MessageListener<MsgCheckNewName>(OnChangeCheckName));
            base.Register<MSGSelectEntitys>(new MessageListener<MSGSelectEntitys>(OnEntityTreeSelect));
            base.Register<MSGActorSelected>(new MessageListener<MSGActorSelected>(OnActorSelected));
            base.Register<MsgCheckId>(new MessageListener<MsgCheckId>(OnInitQueryUi));
            base.Register<WriteBackResultMsg>(new MessageListener<WriteBackResultMsg>(CloseWindowOnTime));
            if (!base.IsPostBack)
            {
                // Frees any cache left under a previous Provider.Guid before a fresh Guid is
                // issued below.
                this.ReleaseSession();
                ModuleInitPara.SetModuleTabInfo(this);
                Guid empty = Guid.Empty;
                // Preference order for the starting check: an id left in domain state after a
                // check run, then the CheckIdInUrlParam value, then whatever InitUi's default
                // query finds.
                TryGetTheCheckIdAfterCheck(base.Domain, out empty);
                if ((empty == Guid.Empty) && !string.IsNullOrEmpty(base.Provider.CheckIdInUrlParam))
                {
                    empty = new Guid(base.Provider.CheckIdInUrlParam);
                }
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.Operation, "进入数据审核结果查看模块", "", GetUserId(base.Context), "审核结果查看模块");
                base.Provider.lblErrorName = FormulaCheckKindName.Error;
                base.Provider.lblPromptName = FormulaCheckKindName.Hint;
                base.Provider.lblWarningName = FormulaCheckKindName.Warning;
                // The new Guid keys every CheckQueryCachManager entry for this page and is
                // mirrored into domain state so QueryGuid can find it. It must be set before
                // InitUi, which writes and reads the cache under it.
                base.Provider.Guid = Guid.NewGuid().ToString("N");
                base.Domain.UserState["CheckGuid"] = base.Provider.Guid;
                base.Provider.CheckUserCode = GetUserName(base.Context);
                base.Provider.IsAllCheckErrorExplainShow = CheckSysOption.IsShowAllUserErrorExplain;
                base.Provider.ShowCheckListDiv = "Show";
                // InitUi may replace the id with the first check it loads or queries, so the value
                // tested below is the one finally chosen.
                this.InitUi(ref empty);
                // In the error-explanation mode the page stays visible with the check list and no
                // check id is stored or broadcast, even when none was found.
                if (base.Provider.FunctionName == "ErrorExplainShow")
                {
                    base.Provider.ShowCheckListDiv = "Show";
                }
                else
                {
                    // With no check found the page shows a warning, hides its UI and stops, so no
                    // MsgCheckId is sent.
                    if (!this.HasAnyCheckError(empty))
                    {
                        this.AlertWhenNoAnyCheck();
                        return;
                    }
                    SetCheckId(base.Domain, empty);
                    // MsgCheckId is also handled by this form's own OnInitQueryUi listener
                    // registered above.
                    base.SendMessage(new MsgCheckId(empty));
                }
            }
        }

        private void CloseWindowOnTime(object sender, WriteBackResultMsg msg)
        {
            this.Provider.IsClose = "true";
        }

        /// <summary>
        /// warningMsg is a pair of message text and dialog caption, the same shape used for every
        /// warning in this class.
        /// </summary>
        private void AlertWhenNoAnyCheck()
        {
            base.Provider.warningMsg = new string[] { "没有审核信息", "提示" };
            this.Provider.hideAllUI = "hide";
        }

        /// <summary>
        /// Only tests for a non-empty id; it does not read any check data.
        /// </summary>
        private bool HasAnyCheckError(Guid checkId)
        {
            return (checkId != Guid.Empty);
        }

        /// <summary>
        /// The raw selection is cached first and then cached again through SetUserInfo. For a null
        /// result SetUserInfo stores the default set with the all-users label. For an empty
        /// dictionary it also stores the default set but leaves the label blank, because isAllUsers
        /// is false.
        /// </summary>
        private void OnActorSelected(object sender, MSGActorSelected msg)
        {
            if (msg != null)
            {
                Dictionary<string, string> userInfoDics = CheckCommon.GetUserInfoDics(msg.ActorKeys);
                CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).SetCheckUserInfos(base.Provider.Guid, userInfoDics);
                if (userInfoDics == null)
                {
                    this.SetUserInfo(CheckCommon.GetDefaultUserInfo(), true);
                }
                else
                {
                    this.SetUserInfo(userInfoDics, false);
                }
            }
        }

        /// <summary>
        /// Normalises the entity selection and mirrors it to both the display text and the cache.
        /// For example {"001":"A","002":"B"} shows "A;B" and caches both keys. Null or empty falls
        /// back to the default set with the all-entities label. GetCheckInfoByQuery later reads
        /// these cached keys as a query filter.
        /// </summary>
        private void SetDwInfo(Dictionary<string, string> dwInfos)
        {
            if ((dwInfos == null) || (dwInfos.Count == 0))
            {
                dwInfos = CheckCommon.GetDefaultDwInfo();
                base.Provider.txtDw = "所有单位";
            }
            else
            {
                base.Provider.txtDw = string.Join(";", dwInfos.Values.ToArray<string>());
            }
            CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).SetEntityInfos(base.Provider.Guid, dwInfos);
        }

        /// <summary>
        /// Same pattern as SetDwInfo for checkers. isAllUsers only decides the label shown when the
        /// input is empty: the all-checkers text, or an empty string. Either way the default set is
        /// cached.
        /// </summary>
        private void SetUserInfo(Dictionary<string, string> userInfos, bool isAllUsers)
        {
            if (userInfos == null || userInfos.Count == 0)
            {
                userInfos = CheckCommon.GetDefaultUserInfo();
                if (isAllUsers)
                {
                    base.Provider.txtCheckUser = "全部审核人";
                }
                else
                {
                    base.Provider.txtCheckUser = string.Empty;
                }
            }
            else
            {
                base.Provider.txtCheckUser = string.Join(";", userInfos.Values.ToArray<string>());
            }
            CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).SetCheckUserInfos(base.Provider.Guid, userInfos);
        }

        /// <summary>
        /// Converts the tree selection into key and title pairs for the currently selected task,
        /// period and data area, then caches them. With no selection the default set is applied
        /// first, and then whatever GetAllDwInfoByEntity returns for that empty selection is
        /// applied, overwriting it.
        /// </summary>
        private void OnEntityTreeSelect(object sender, MSGSelectEntitys msg)
        {
            if (msg != null)
            {
                if ((msg.SelectedEntityKeyDatas == null) || (msg.SelectedEntityKeyDatas.Length == 0))
                {
                    this.SetDwInfo(CheckCommon.GetDefaultDwInfo());
                }
                Dictionary<string, string> allDwInfoByEntity = CheckCommon.GetAllDwInfoByEntity(msg.SelectedEntityKeyDatas, base.Context, Convert.ToInt32(base.Provider.selTask), base.Provider.selPeriod, base.Provider.selDataArea);
                this.SetDwInfo(allDwInfoByEntity);
            }
        }

        /// <summary>
        /// Loads the initial check list and sets checkId to its first entry. With a known id it
        /// reads only that check and limits the checker filter to the current user. Without one it
        /// seeds the entity and checker caches from URL-derived Init values and then queries with
        /// them. If the known id matches no stored check, the list stays empty, checkId is left
        /// unchanged and no cache is seeded.
        /// </summary>
        private void InitUi(ref Guid checkId)
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            List<ICheckBaseInfo> bases = new List<ICheckBaseInfo>(8);
            if (checkId != Guid.Empty)
            {
                ICheckBaseInfo baseInfo = access.ReadCheckBaseInfo(checkId);
                if (baseInfo != null)
                {
                    bases.Add(baseInfo);
                    this.SetDwInfo(CheckCommon.GetDefaultDwInfo());
                    this.SetUserInfo(new Dictionary<string, string> { { CaltaFen.Nep.Context.GetRolContext(base.Context).UserID.ToString(), CaltaFen.Nep.Context.GetRolContext(base.Context).UserName } }, false);
                }
            }
            else
            {
                int initTaskId = base.Provider.InitTaskId;
                string initPeriod = base.Provider.InitPeriod;
                int initFmlSchemeId = base.Provider.InitFmlSchemeId;
                string initDataAreaCode = base.Provider.InitDataAreaCode;
                // Caches must be seeded in every branch before GetCheckInfoByQuery, which reads
                // the entity and user keys back from the cache.
                if (string.IsNullOrEmpty(base.Provider.EntityKeys))
                {
                    this.SetDwInfo(CheckCommon.GetDefaultDwInfo());
                    this.SetUserInfo(new Dictionary<string, string> { { CaltaFen.Nep.Context.GetRolContext(base.Context).UserID.ToString(), CaltaFen.Nep.Context.GetRolContext(base.Context).UserName } }, false);
                }
                else if ((initTaskId == 0) || string.IsNullOrEmpty(initPeriod))
                {
                    this.SetDwInfo(CheckCommon.GetDefaultDwInfo());
                    this.SetUserInfo(new Dictionary<string, string> { { CaltaFen.Nep.Context.GetRolContext(base.Context).UserID.ToString(), CaltaFen.Nep.Context.GetRolContext(base.Context).UserName } }, false);
                }
                else
                {
                    // EntityKeys is a ';'-separated list; for example "A01;A02" yields two keys
                    // resolved against the initial task, period and data area. This branch caches
                    // the default checker set, not the current user.
                    Dictionary<string, string> allDwInfoByEntity = CheckCommon.GetAllDwInfoByEntity(base.Provider.EntityKeys.Split(new char[] { ';' }), base.Context, initTaskId, initPeriod, initDataAreaCode);
                    this.SetDwInfo(allDwInfoByEntity);
                    this.SetUserInfo(CheckCommon.GetDefaultUserInfo(), false);
                }
                string[] groupNames = this.GetGroupNames();
                IList<ICheckBaseInfo> collection = this.GetCheckInfoByQuery(initTaskId, initPeriod, initDataAreaCode, initFmlSchemeId, groupNames);
                bases.AddRange(collection);
            }
            // The first check drives the result: its Guid becomes the chosen id, and its task's
            // system option decides whether the pass and unpass buttons are enabled.
            if (bases.Count != 0)
            {
                checkId = bases[0].CheckGuid;
                ICheckBaseInfo info2 = bases[0];
                CheckSysOption option = new CheckSysOption(info2.TaskId);
                base.Provider.IsEnablePassUnpass = option.IsShowPassUnpassButton;
                this.SetCheckListOption(bases, base.Provider.IsShowCheckHistory);
            }
        }

        /// <summary>
        /// Task groups come from the module's init parameters as a ';'-separated string, for
        /// example "G1;G2" gives two names. With no configured group the result is empty, which
        /// GetTaskRange turns into an empty range.
        /// </summary>
        private string[] GetGroupNames()
        {
            string taskAndGroupNameStr = string.Empty;
            if (ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out taskAndGroupNameStr))
            {
                return taskAndGroupNameStr.Split(new char[] { ';' });
            }
            return new string[0];
        }

        /// <summary>
        /// Fills the query bar from the stored check: task, period, data area and formula scheme
        /// dropdowns are rebuilt with that check's values selected. The entity and checker caches
        /// are reset to that check's entities and the user who ran it. An empty id leaves
        /// everything as it is. A base info carried in the message is used as is, which saves a
        /// database read.
        /// </summary>
        private void OnInitQueryUi(object sender, MsgCheckId checkMsg)
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            if (checkMsg.CheckId != Guid.Empty)
            {
                ICheckBaseInfo checkBaseInfo;
                if (checkMsg.CheckBaseInfo != null)
                {
                    checkBaseInfo = checkMsg.CheckBaseInfo;
                }
                else
                {
                    checkBaseInfo = access.ReadCheckBaseInfo(checkMsg.CheckId);
                }
                int taskId = checkBaseInfo.TaskId;
                string periodCode = checkBaseInfo.PeriodCode;
                int formulaSchemeId = checkBaseInfo.FormulaSchemeId;
                string dataAreaCode = checkBaseInfo.DataAreaCode;
                IRunTimeViewCtlWithAuthority authority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(base.Context);
                List<TaskDefine> list = authority.GetAllTaskDefines();
                Dictionary<string, string> dic = CheckCommon.GetAllPeriodInTask(taskId, base.Context);
                Dictionary<string, string> dictionary4 = CheckCommon.GetAllDataArea();
                Dictionary<string, string> dictionary5 = CheckCommon.GetAllFmlScheme(taskId);
                string[] groupNames = this.GetGroupNames();
                List<string> taskRange = this.GetTaskRange(groupNames);
                base.Provider.setSelTask = CheckCommon.GetTaskOptionStr(list, taskId, taskRange);
                base.Provider.setSelPeriod = CheckCommon.GetPeriodOptionStr(dic, periodCode);
                base.Provider.setSelDataArea = CheckCommon.GetDataAreaOptionStr(dictionary4, dataAreaCode);
                base.Provider.setSelFmlScheme = CheckCommon.GetFmlSchemeOptionStr(dictionary5, formulaSchemeId.ToString());
                // Entity rows are filtered by the current error, warning, prompt and
                // influence-report flags, with no entity-key filter and -1 for both numeric
                // arguments.
                IList<ICheckEntityInfo> list3 = access.ReadCheckEntityInfo(new EntityErrorDetailQueryCondition(base.Context.Dao.DatabaseType, checkBaseInfo.CheckGuid, null, -1, -1, GetIsShowErrorType(base.Domain), GetIsShowWarningType(base.Domain), GetIsShowPromptType(base.Domain), GetIsInfluReport(base.Domain)));
                // Dictionary.Add throws on a repeated key, so the rows returned must have distinct
                // entity keys.
                Dictionary<string, string> keyValues = new Dictionary<string, string>(list3.Count);
                foreach (ICheckEntityInfo info3 in list3)
                {
                    keyValues.Add(info3.EntityKey, info3.EntityTitle);
                }
                this.SetDwInfo(keyValues);
                // A user id of 0, or an id that no longer resolves to a user, falls back to the
                // default checker set with a blank label.
                if (checkBaseInfo.UserId != 0)
                {
                    ROLUserInfo info4 = ROLUserInfo.QueryUserInfo(checkBaseInfo.UserId);
                    if (info4 != null)
                    {
                        this.SetUserInfo(new Dictionary<string, string>(1) { { checkBaseInfo.UserId.ToString(), info4.Title } }, false);
                    }
                    else
                    {
                        this.SetUserInfo(CheckCommon.GetDefaultUserInfo(), false);
                    }
                }
                else
                {
                    this.SetUserInfo(CheckCommon.GetDefaultUserInfo(), false);
                }
            }
        }

        /// <summary>
        /// Broadcasts the current error, warning, prompt and influence-report flags so listening
        /// models can refresh against them.
        /// </summary>
        public void ChangeShowErrorType()
        {
            base.SendMessage(new MsgShowCheckErrorTypeChange(base.Provider.IsShowErrorType, base.Provider.IsShowWarningType, base.Provider.IsShowPromptType, base.Provider.IsInfluenceReport));
        }

        /// <summary>
        /// Dispatches the client action named in CommandName; unknown names fall through to the
        /// default and do nothing. Several branches keep domain state and listeners in step by
        /// calling SetCheckId and sending MsgCheckId together.
        /// </summary>
        public override void Command()
        {
            switch (base.Provider.CommandName)
            {
                case "DelCheck":
                    this.DelTheCheck();
                    return;

                // After deleting every record, the domain id is cleared and Empty is broadcast;
                // DelAllCheck="1" tells the page the whole list is gone.
                case "AllDelCheck":
                    this.DelAllCheck();
                    base.SendMessage(new MsgCheckId(Guid.Empty));
                    SetCheckId(base.Domain, Guid.Empty);
                    base.Provider.DelAllCheck = "1";
                    return;

                case "ModName":
                    this.ModCheckName();
                    return;

                // selCheckHistory must hold a Guid string; new Guid throws on anything else.
                case "selCheckChange":
                    SetCheckId(base.Domain, new Guid(base.Provider.selCheckHistory));
                    base.SendMessage(new MsgCheckId(new Guid(base.Provider.selCheckHistory)));
                    return;

                // After the page removes a deleted option it reports the next id to show; "-1"
                // means none is left, and then only Empty is broadcast without changing the stored
                // id.
                case "afterDel":
                    if (base.Provider.CommandArgs == "-1")
                    {
                        base.SendMessage(new MsgCheckId(Guid.Empty));
                    }
                    else
                    {
                        SetCheckId(base.Domain, new Guid(base.Provider.CommandArgs));
                        base.SendMessage(new MsgCheckId(new Guid(base.Provider.CommandArgs)));
                    }
                    return;

                case "pageCountChange":
                    // The page size is fixed at 50 regardless of any argument from the client.
                    base.SendMessage(new MsgPageCountChange(50));
                    return;

                case "onClose":
                    this.WriteLog(CaltaFen.ROL.Definitions.LogKind.Operation, "退出审核结果查看模块", "", GetUserId(base.Context), "审核结果查看模块");
                    this.ReleaseSession();
                    // Clears the entity list that DealWriteBack reads, in addition to the per-page
                    // cache freed by ReleaseSession.
                    base.HttpContext.Session["CheckEntityInfos"] = null;
                    base.Provider.Close = "close";
                    return;

                // Export and print both require a current check id; without one only a warning is
                // shown.
                case "Out":
                    if (GetCheckId(base.Domain) == Guid.Empty)
                    {
                        base.Provider.warningMsg = new string[] { "没有任何审核信息，无法导出。", "提示" };
                    }
                    else
                    {
                        this.DealExportOut(true);
                    }
                    return;

                case "Print":
                    if (GetCheckId(base.Domain) == Guid.Empty)
                    {
                        base.Provider.warningMsg = new string[] { "没有任何审核信息，无法打印。", "提示" };
                    }
                    else
                    {
                        this.DealExportOut(false);
                    }
                    return;

                // noPass and WriteBack share the path that collects failure explanations and opens
                // the write-back window.
                case "noPass":
                case "WriteBack":
                    this.DealWriteBack(true);
                    return;

                // pass writes a Pass result for every entity directly, without a window.
                case "pass":
                    this.DealWriteBack(false);
                    return;

                case "selTaskChange":
                    this.QueryConditionChange();
                    return;

                case "PopEntitySelect":
                    this.PopEntitySelect();
                    return;

                case "PopUserSelect":
                    this.PopUserSelect();
                    return;

                case "QueryCheckError":
                    this.QueryCheckError();
                    return;

                case "Flag":
                    this.PopFlagEntityWindow();
                    return;

                // CommandArgs carries the chosen flag index as an integer string.
                case "OnSetFlag":
                    this.SaveFlags(Convert.ToInt32(base.Provider.CommandArgs));
                    return;

                case "UpdateBasicCheck":
                    this.UpdateBasicCheckInfo(base.Provider.CommandArgs);
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Rebuilds the check history for all tasks, periods, data areas and entities, restricted
        /// only by the cached checkers and the task-group range, keeping checkSelectedStr at the
        /// top. When the query finds exactly one check and no selection was given ("0"), that check
        /// becomes current and is broadcast.
        /// </summary>
        private void UpdateBasicCheckInfo(string checkSelectedStr)
        {
            List<string> keys = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetCheckUserInfos(base.Provider.Guid).Keys.ToList<string>();
            CheckDataAccessImpl access = new CheckDataAccessImpl(base.Context.Dao);
            string[] groupNames = this.GetGroupNames();
            List<string> taskRange = this.GetTaskRange(groupNames);
            List<ICheckBaseInfo> collection = access.QueryCheck(-1, "", "", 0, new Dictionary<string, string>(0).Keys.ToList<string>(), keys, taskRange);
            List<ICheckBaseInfo> list3 = new List<ICheckBaseInfo>(8);
            list3.AddRange(collection);
            this.SetCheckListOption(list3, base.Provider.IsShowCheckHistory, checkSelectedStr);
            if ((collection.Count == 1) && (checkSelectedStr == "0"))
            {
                SetCheckId(base.Domain, collection[0].CheckGuid);
                base.SendMessage(new MsgCheckId(collection[0].CheckGuid));
            }
        }

        /// <summary>
        /// Flags are stored against the entity view bound to the selected task.
        /// </summary>
        private void SaveFlags(int flagIndex)
        {
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(GetTaskId(base.Domain), base.Context);
            this.SetFlag(entityViewDefine.ID, flagIndex);
        }

        /// <summary>
        /// Collects the keys of entities recorded for the current check, narrowed to the last
        /// explicit query's entities when one ran and to the current type filters. It then sets the
        /// chosen flag on all of them in one call. A success message is shown whenever SetFlag
        /// returns.
        /// </summary>
        private void SetFlag(int entityViewId, int flagIndex)
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            IList<ICheckEntityInfo> list = access.ReadCheckEntityInfo(new EntityErrorDetailQueryCondition(base.Context.Dao.DatabaseType, GetCheckId(base.Domain), EntityKeysWithQuery(base.Domain, base.HttpContext), 0, 0, GetIsShowErrorType(base.Domain), GetIsShowWarningType(base.Domain), GetIsShowPromptType(base.Domain), GetIsInfluReport(base.Domain)));
            string[] entityKeys = new string[list.Count];
            int num = 0;
            foreach (ICheckEntityInfo info in list)
            {
                entityKeys[num++] = info.EntityKey;
            }
            SelectEntitys_FlagModel.SetFlag(flagIndex, entityKeys, entityViewId, base.Provider.FlagTitle, base.Context);
            base.Provider.warningMsg = new string[] { "设置审核错误单位标志成功。", "提示" };
        }

        /// <summary>
        /// Opens the flag chooser sized 400 by 400 for the selected task's entity view. The chosen
        /// flag comes back later through the OnSetFlag command.
        /// </summary>
        private void PopFlagEntityWindow()
        {
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(GetTaskId(base.Domain), base.Context);
            string url = SelectEntitys_FlagModel.GetUrl(base.Domain.Id, entityViewDefine.ID, "CheckResult", 1);
            WebWindowDefine windowDefine = new WebWindowDefine
            {
                Url = base.ResolveControlUrl(url),
                Width = 400,
                Height = 400,
                Title = "设选择标志",
                Name = "SelectEntitys_Flag"
            };
            base.SendMessage(new MSGWindowOpen(windowDefine));
            base.Provider.SetIsChooseFlag = true;
        }

        /// <summary>
        /// Writes the current check's outcome back for final-accounts audit. Without write-back
        /// permission only a warning is shown. The entity list comes from the session key
        /// CheckEntityInfos, which onClose clears. With isNeedWriteInfos the failure explanations
        /// are gathered and handed to the write-back window; otherwise every listed entity is saved
        /// as passed.
        /// </summary>
        private void DealWriteBack(bool isNeedWriteInfos)
        {
            IFinalAccounts serviceForFinalAccounts = FinalAccountsFactory.GetServiceForFinalAccounts();
            bool flag = serviceForFinalAccounts.JudgeCanActAuditWriteBack(base.Context);
            if (!flag)
            {
                base.Provider.warningMsg = new string[] { "没有审核信息回写权限", "提示" };
            }
            else
            {
                Guid checkId = GetCheckId(base.Domain);
                CheckDataAccessImpl impl = new CheckDataAccessImpl(base.Context.Dao);
                ICheckBaseInfo checkBaseInfo = impl.ReadCheckBaseInfo(checkId);
                List<String> entitys = HttpContext.Current.Session["CheckEntityInfos"] as List<string>;
                if (isNeedWriteInfos)
                {
                    // This call runs before the null test below and does not use the entity list
                    // it is given.
                    this.WriteSingleChecksInfo(entitys, checkBaseInfo);
                }
                if (entitys == null)
                {
                    base.Provider.warningMsg = new string[] { "没有审核任何单位，程序错误", "提示" };
                }
                else
                {
                    WriteBackInfo info2;
                    WebWindowDefine defineWindow;
                    if (isNeedWriteInfos)
                    {
                        info2 = new WriteBackInfo(checkBaseInfo.TaskId, checkBaseInfo.PeriodCode, checkBaseInfo.DataAreaCode, checkBaseInfo.FormulaSchemeId, AuditModels.FormulaAudit, true, entitys);
                        defineWindow = serviceForFinalAccounts.GetWriteBackWindow(base.Context, base.Domain, "数据审核—同步审核结果", info2);
                        base.SendMessage(new MSGWindowOpen(defineWindow));
                    }
                    else
                    {
                        IList<AuditResultInfo> results = new List<AuditResultInfo>();
                        foreach (string str2 in entitys)
                        {
                            AuditResultInfo info3 = new AuditResultInfo(str2, "", AuditResult.Pass, "审核通过");
                            results.Add(info3);
                        }
                        AuditWriteBackHelper helper = new AuditWriteBackHelper();
                        bool flag2 = false;
                        string message = "";
                        try
                        {
                            // Any exception is caught and only the first line of its message, the
                            // text before the first '\r', is shown. The window is asked to close
                            // whatever the outcome.
                            flag2 = helper.SaveAuditResult(base.Context, checkBaseInfo.TaskId, checkBaseInfo.PeriodCode, checkBaseInfo.DataAreaCode, AuditModels.FormulaAudit, checkBaseInfo.FormulaSchemeId, results);
                            message = flag2 ? "数据保存成功。" : "审核结果保存失败，详细信息请查看系统日志！";
                        }
                        catch (Exception exception)
                        {
                            message = exception.Message.Split(new char[] { '\r' })[0];
                        }
                        base.Provider.IsClose = "true";
                        // JavaScriptStringEncode escapes quotes and line breaks so the message
                        // stays inside the single-quoted jAlert literal.
                        base.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(message) + "');";
                    }
                }
            }
        }

        /// <summary>
        /// Turns the page's pass/unpass JSON into a map from entity title to failure explanations,
        /// then passes it to the FormulaAudit script. Each array item holds an entity key under
        /// DWZDM and a Formulas list. Only formulas whose State is false and whose ErrorExplain key
        /// carries a non-negative formula id get an entry, keyed by that ErrorExplain string.
        /// </summary>
        private void WriteSingleChecksInfo(List<string> entitys, ICheckBaseInfo checkBaseInfo)
        {
            JsonArray checkResultForPassUnpass = base.Provider.CheckResultForPassUnpass;
            Dictionary<string, Dictionary<string, string>> maps = new Dictionary<string, Dictionary<string, string>>();
            foreach (IDictionary item1 in checkResultForPassUnpass)
            {
                string str = item1["DWZDM"].ToString();
                IList list = (IList)item1["Formulas"];
                Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                foreach (IDictionary item2 in list)
                {
                    bool flag = Convert.ToBoolean(item2["State"]);
                    if (!flag)
                    {
                        string key = item2["ErrorExplain"].ToString();
                        string bz = string.Empty;
                        string kmdm = string.Empty;
                        string orderno = string.Empty;
                        string period = string.Empty;
                        string formulaId = string.Empty;
                        string wildcard = string.Empty;
                        string primaryKey = string.Empty;
                        this.GetParameters(key, out bz, out kmdm, out orderno, out period, out formulaId, out wildcard, out primaryKey);
                        // The -2 start value and the >= 0 test skip keys whose formula id is
                        // missing, empty or negative.
                        int result = -2;
                        if (int.TryParse(formulaId, out result) && (result >= 0))
                        {
                            FormulaDefine define = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaDefine(result);
                            CheckErrorExplainInfoStr str4 = CheckErrorProcessBase.GetErrorExplain(base.Context, str, result, primaryKey, wildcard, false);
                            string exp = GeneralExplain(define.Code, define.Expression, kmdm, str4.ToString(), item2["Comment"].ToString());
                            // Dictionary.Add throws if two failing formulas of the same entity
                            // share an ErrorExplain key.
                            dictionary2.Add(key, exp);
                        }
                    }
                }
                // The entity table is queried again for every array item to turn the entity key
                // into its title. A second item with the same title would make maps.Add throw.
                EntityViewDefine unitViewDefine = EntityUtil.GetEntityViewDefine(this.GetUnitViewIdRefTask(checkBaseInfo.TaskId));
                IEntityQuery query = EntityUtil.NewEntityQuery(base.Context, unitViewDefine, TableDefine.DateVersionForAll);
                query.DefaultTaskId = Convert.ToInt32(checkBaseInfo.TaskId);
                query.DataAreaCode = string.Empty;
                IEntityTable table = query.ExecuteReader(base.Context);
                IDataRow row = table.FindByEntityKey(str);
                maps.Add(row.Title, dictionary2);
            }
            this.InvokeAfterRun(base.Context, checkBaseInfo.TaskId, checkBaseInfo.PeriodCode, maps, entitys);
        }

        /// <summary>
        /// Returns the first master entity view of the task that is not a period view, or 0 when
        /// every master view is a period view.
        /// </summary>
        private int GetUnitViewIdRefTask(int taskId)
        {
            int taskViewIdRef = 0;
            TaskDefine define = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryTaskDefine(taskId);
            foreach (int entityViewId in define.MasterEntitiesID)
            {
                if (!EntityUtil.IsPeriodView(base.Context, entityViewId))
                {
                    taskViewIdRef = entityViewId;
                    break;
                }
            }
            return taskViewIdRef;
        }

        /// <summary>
        /// Builds five labelled lines in a fixed order, each ending in "\r\n": formula code,
        /// expression, account code, error explanation and the comment.
        /// </summary>
        private string GeneralExplain(string formulaCode, string expression, string kmdm, string errorExplain, string comment)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("公式编号：{0}\r\n", formulaCode));
            builder.Append(string.Format("公式表达式：{0}\r\n", expression));
            builder.Append(string.Format("科目编码：{0}\r\n", kmdm));
            builder.Append(string.Format("出错说明：{0}\r\n", errorExplain));
            builder.Append(string.Format("审核意见：{0}\r\n", comment));
            return builder.ToString();
        }

        /// <summary>
        /// Splits a '|'-separated key: part 0 is the primary key and is also converted to a JSON
        /// object to read four optional fields, part 1 is the formula id and part 2 the wildcard.
        /// For example "{...}|12|w" gives formulaId "12" and wildcard "w". Keys with fewer than
        /// three parts leave every output empty.
        /// </summary>
        private void GetParameters(string key, out string bz, out string kmdm, out string orderno, out string period, out string formulaId, out string wildcard, out string primaryKey)
        {
            bz = string.Empty;
            kmdm = string.Empty;
            orderno = string.Empty;
            period = string.Empty;
            formulaId = string.Empty;
            wildcard = string.Empty;
            primaryKey = string.Empty;
            if (!string.IsNullOrEmpty(key))
            {
                string[] strArray = key.Split(new char[] { '|' });
                if (strArray.Length >= 3)
                {
                    string str2 = strArray[0];
                    primaryKey = str2;
                    JsonObject obj2 = (JsonObject)str2;
                    if (obj2 != null)
                    {
                        if (obj2.ContainsKey("BZ"))
                        {
                            bz = obj2["BZ"].ToString();
                        }
                        if (obj2.ContainsKey("KMDM"))
                        {
                            kmdm = obj2["KMDM"].ToString();
                        }
                        if (obj2.ContainsKey("序号"))
                        {
                            orderno = obj2["序号"].ToString();
                        }
                        if (obj2.ContainsKey("时期"))
                        {
                            period = obj2["时期"].ToString();
                        }
                    }
                    formulaId = strArray[1];
                    wildcard = strArray[2];
                }
            }
        }

        /// <summary>
        /// Runs the FormulaAudit script from the context's script cache, if present, by reflection.
        /// The script object must expose a public method named FormulaAudit taking context, task
        /// id, period, the title-to-explanations map and the entity list in that order. A missing
        /// script or method is skipped silently.
        /// </summary>
        private void InvokeAfterRun(IContext context, int taskId, string period, Dictionary<string, Dictionary<string, string>> maps, List<string> entitiess)
        {
            IScriptManager scriptCache = (IScriptManager)CaltaFen.Nep.Context.GetRolContext(base.Context).Instance.ScriptCache;
            object scriptInstance = scriptCache.GetScriptInstance(base.Context, 0, "FormulaAudit");
            if (scriptInstance != null)
            {
                MethodInfo method = scriptInstance.GetType().GetMethod("FormulaAudit");
                if (method != null)
                {
                    object[] parameters = new object[] { context, taskId, period, maps, entitiess };
                    method.Invoke(scriptInstance, parameters);
                }
            }
        }

        /// <summary>
        /// Frees the CheckQueryCachManager entry for this page's Guid and the entity table session
        /// value. It runs on first load and on onClose.
        /// </summary>
        private void ReleaseSession()
        {
            if (!string.IsNullOrEmpty(base.Provider.Guid))
            {
                CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).ReleaseCach(base.Provider.Guid);
            }
            if (base.HttpContext.Session["EntityTableSession"] != null)
            {
                base.HttpContext.Session.Remove("EntityTableSession");
            }
        }

        /// <summary>
        /// The entity and checker filters are read back from the cache under Provider.Guid, so
        /// SetDwInfo and SetUserInfo must have run first. The task-group names narrow the query to
        /// their tasks.
        /// </summary>
        private IList<ICheckBaseInfo> GetCheckInfoByQuery(int taskId, string period, string dataArea, int formulaSchemeId, string[] taskGroupNames)
        {
            List<string> keys = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetEntityInfos(base.Provider.Guid).Keys.ToList<string>();
            List<string> list2 = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetCheckUserInfos(base.Provider.Guid).Keys.ToList<string>();
            CheckDataAccessImpl access = new CheckDataAccessImpl(base.Context.Dao);
            List<string> taskRange = this.GetTaskRange(taskGroupNames);
            List<ICheckBaseInfo> list3 = access.QueryCheck(taskId, period, dataArea, formulaSchemeId, keys, list2, taskRange);
            return list3;
        }

        /// <summary>
        /// Maps group names to the ids of tasks in those groups, as strings. For example names
        /// ["G1"] with tasks 1:G1, 2:G2 and 3:G1 give ["1","3"]. No names gives an empty list.
        /// </summary>
        private List<string> GetTaskRange(string[] taskGroupNames)
        {
            List<string> collection = new List<string>(4);
            if (taskGroupNames.Length > 0)
            {
                IRunTimeViewCtlWithAuthority authority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(base.Context);
                List<TaskDefine> list2 = authority.GetAllTaskDefines();
                HashSet<string> set = new HashSet<string>(taskGroupNames);
                foreach (TaskDefine define in list2)
                {
                    if (set.Contains(define.GroupName))
                    {
                        collection.Add(define.ID.ToString());
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Builds the HTML option list for the history dropdown, encoding each description. With
        /// history off only the first check is listed. With history on, the check whose Guid equals
        /// selectedCheckIdStr is moved to the front with no selected attribute; "0" or empty means
        /// no preferred check. For example, with checks A, B, C and B preferred, the order is B, A,
        /// C. An empty list yields "-1".
        /// </summary>
        private void SetCheckListOption(IList<ICheckBaseInfo> checkBaseInfos, bool isShowCheckHistory, string selectedCheckIdStr)
        {
            if ((checkBaseInfos == null) || (checkBaseInfos.Count == 0))
            {
                base.Provider.CheckListOption = "-1";
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                if (!isShowCheckHistory)
                {
                    builder.Append("<option value='").Append(checkBaseInfos[0].CheckGuid.ToString("N")).Append("'>").Append(HttpUtility.HtmlEncode(checkBaseInfos[0].CheckDesc)).Append("</option>");
                }
                else
                {
                    StringBuilder builder2 = new StringBuilder();
                    foreach (ICheckBaseInfo info in checkBaseInfos)
                    {
                        if (!(string.IsNullOrEmpty(selectedCheckIdStr) || (selectedCheckIdStr == "0")))
                        {
                            // The selected id is parsed again on every pass, so a non-Guid string
                            // throws even when the list has one entry.
                            Guid g = new Guid(selectedCheckIdStr);
                            if (g == info.CheckGuid)
                            {
                                builder2.Append("<option value='");
                                builder2.Append(info.CheckGuid.ToString("N")).Append("' ");
                                builder2.Append(">").Append(HttpUtility.HtmlEncode(info.CheckDesc)).Append("</option>");
                                continue;
                            }
                        }
                        builder.Append("<option value='");
                        builder.Append(info.CheckGuid.ToString("N")).Append("' ");
                        builder.Append(">").Append(HttpUtility.HtmlEncode(info.CheckDesc)).Append("</option>");
                    }
                    if (builder2.Length > 0)
                    {
                        builder.Insert(0, builder2);
                    }
                }
                base.Provider.CheckListOption = builder.ToString();
            }
        }

        /// <summary>
        /// Same output as the overload above, except that with history on the list keeps its order
        /// and the first entry carries selected='selected'.
        /// </summary>
        private void SetCheckListOption(IList<ICheckBaseInfo> checkBaseInfos, bool isShowCheckHistory)
        {
            if ((checkBaseInfos == null) || (checkBaseInfos.Count == 0))
            {
                base.Provider.CheckListOption = "-1";
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                if (!isShowCheckHistory)
                {
                    builder.Append("<option value='").Append(checkBaseInfos[0].CheckGuid.ToString("N")).Append("'>").Append(HttpUtility.HtmlEncode(checkBaseInfos[0].CheckDesc)).Append("</option>");
                }
                else
                {
                    int num = 0;
                    foreach (ICheckBaseInfo info in checkBaseInfos)
                    {
                        builder.Append((num++ == 0) ? "<option selected='selected' value='" : "<option value='");
                        builder.Append(info.CheckGuid.ToString("N")).Append("'>").Append(HttpUtility.HtmlEncode(info.CheckDesc)).Append("</option>");
                    }
                }
                base.Provider.CheckListOption = builder.ToString();
            }
        }

        /// <summary>
        /// Runs an explicit query from the dropdown values and the cached entity and checker
        /// filters. It marks the domain as queried so EntityKeysWithQuery starts filtering, and
        /// lists the history for all tasks and entities for the cached checkers. The first matching
        /// check becomes current; with no match the id is cleared and Empty is broadcast after a
        /// warning.
        /// </summary>
        private void QueryCheckError()
        {
            int taskId = Convert.ToInt32(base.Provider.selTask);
            string period = base.Provider.selPeriod;
            string dataArea = base.Provider.selDataArea;
            // Both selTask and selFmlScheme must be integer strings, or Convert.ToInt32 throws.
            int formulaSchemeId = Convert.ToInt32(base.Provider.selFmlScheme);
            string[] groupNames = this.GetGroupNames();
            IList<ICheckBaseInfo> list = this.GetCheckInfoByQuery(taskId, period, dataArea, formulaSchemeId, groupNames);
            Guid empty = Guid.Empty;
            base.Domain.UserState["IsExcuteCheckQuery"] = true;
            List<string> keys = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetCheckUserInfos(base.Provider.Guid).Keys.ToList<string>();
            CheckDataAccessImpl access = new CheckDataAccessImpl(base.Context.Dao);
            List<string> taskRange = this.GetTaskRange(groupNames);
            List<ICheckBaseInfo> collection = access.QueryCheck(-1, "", "", 0, new Dictionary<string, string>(0).Keys.ToList<string>(), keys, taskRange);
            List<ICheckBaseInfo> list4 = new List<ICheckBaseInfo>(8);
            list4.AddRange(collection);
            this.SetCheckListOption(list4, true);
            if ((list == null) || list.Count == 0)
            {
                base.Provider.warningMsg = new string[] { "没有查询到任何结果！", "警告" };
                SetCheckId(base.Domain, Guid.Empty);
            }
            else
            {
                empty = list[0].CheckGuid;
                SetCheckId(base.Domain, empty);
            }
            base.SendMessage(new MsgCheckId(empty));
        }

        /// <summary>
        /// The current domain id is passed in the Domains query parameter, and CreateType is set to
        /// 0 in domain state before the modal opens.
        /// </summary>
        private void PopUserSelect()
        {
            string url = "~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SelectUser_MultiEntity.ascx?Domains=['" + base.Domain.Id + "']";
            WebWindowDefine define = new WebWindowDefine("", base.ResolveControlUrl(url), true);
            base.Domain.UserState["CreateType"] = 0;
            define.Title = "用户选择";
            define.Width = 1000;
            define.Height = 540;
            define.Modal = true;
            base.SendMessage(new MSGWindowOpen(define));
        }

        /// <summary>
        /// Opens the entity chooser for the selected task's entity view, set to the latest data
        /// version of the selected period.
        /// </summary>
        private void PopEntitySelect()
        {
            int taskId = Convert.ToInt32(base.Provider.selTask);
            string period = base.Provider.selPeriod;
            int entityViewId = QueryCommon.GetEntityViewDefine(taskId, base.Context).ID;
            long queryVersion = CheckCommon.GetLastestDate(period, taskId);
            SelectEntitysUrl url = SelectEntitysUrl.CreateInstanceForEntityView(entityViewId, taskId);
            url.Domains = "['" + base.Domain.Id + "']";
            url.QueryVersionDate = queryVersion;
            url.DisplayMode = 0;
            url.Period = period;
            WebWindowDefine define = new WebWindowDefine("", base.ResolveControlUrl(url.GetSelectEntitysUrl()), true);
            base.Domain.UserState["CreateType"] = 0;
            define.Title = "实体选择";
            define.Width = 700;
            define.Height = 500;
            define.Buttons = "close";
            define.Modal = true;
            base.SendMessage(new MSGWindowOpen(define));
        }

        /// <summary>
        /// Rebuilds the period, data area and formula scheme choices after the task changes. A null
        /// scheme list stops with a warning naming the task. The period comes from the user's
        /// profile for the task, and no data area is preselected.
        /// </summary>
        private void QueryConditionChange()
        {
            int taskId = Convert.ToInt32(base.Provider.selTask);
            IRunTimeViewCtlWithAuthority authority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(base.Context);
            List<TaskDefine> list = authority.GetAllTaskDefines();
            Dictionary<string, string> dict = CheckCommon.GetAllPeriodInTask(taskId, base.Context);
            Dictionary<string, string> dictionary3 = CheckCommon.GetAllDataArea();
            Dictionary<string, string> dic = CheckCommon.GetAllFmlScheme(taskId);
            if (dic == null)
            {
                base.Provider.warningMsg = new string[] { string.Concat(new object[] { "任务", taskId, "下没有公式方案，无法查询" }), "警告" };
            }
            else
            {
                string periodFromProfile = CheckCommon.GetPeriodFromProfile(base.Context, taskId);
                FormulaSchemeDefine fmlSchemeDefine = CheckCommon.GetDefaultFmlSchemeDefine(taskId);
                // Without a default scheme, the first entry of the scheme dictionary is used; its
                // key must parse as an integer scheme id.
                if (fmlSchemeDefine == null)
                {
                    fmlSchemeDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaSchemeDefine(Convert.ToInt32(dic.ElementAt<KeyValuePair<string, string>>(0).Key));
                }
                FormulaSchemeDefine define2 = fmlSchemeDefine;
                string[] groupNames = this.GetGroupNames();
                List<string> taskRange = this.GetTaskRange(groupNames);
                base.Provider.setSelTask = CheckCommon.GetTaskOptionStr(list, taskId, taskRange);
                base.Provider.setSelPeriod = CheckCommon.GetPeriodOptionStr(dict, periodFromProfile);
                base.Provider.setSelDataArea = CheckCommon.GetDataAreaOptionStr(dictionary3, string.Empty);
                base.Provider.setSelFmlScheme = CheckCommon.GetFmlSchemeOptionStr(dic, define2.ID.ToString());
                // The cached filters are applied again so the display text matches the new task;
                // an empty checker cache gets the all-checkers label.
                Dictionary<string, string> dwInfos = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetEntityInfos(base.Provider.Guid);
                if ((dwInfos == null) || (dwInfos.Count == 0))
                {
                    this.SetDwInfo(CheckCommon.GetDefaultDwInfo());
                }
                else
                {
                    this.SetDwInfo(dwInfos);
                }
                Dictionary<string, string> dictionary5 = CheckQueryCachManager.NewInstance(true, base.HttpContext.Session).GetCheckUserInfos(base.Provider.Guid);
                if ((dictionary5 == null) || (dictionary5.Count == 0))
                {
                    this.SetUserInfo(CheckCommon.GetDefaultUserInfo(), true);
                }
                else
                {
                    this.SetUserInfo(dictionary5, false);
                }
            }
        }

        /// <summary>
        /// Print builds a URL for the active result tab: 0 the static summary, 1 the entities
        /// chosen in the entity list with its show-all flag, and 2 the form and formula selected in
        /// the tree. Any other tab index does nothing. Export instead puts the check id, tab index
        /// and mode into domain state for the export dialog to read.
        /// </summary>
        private void DealExportOut(bool isExport)
        {
            int selectedIndex = ((CheckResultShowTab)base.Domain["CheckResultTab"]).Provider.SelectedIndex;
            string checkId = GetCheckId(base.Domain).ToString();
            if (!isExport)
            {
                switch (selectedIndex)
                {
                    case 0:
                        base.Provider.GoToPrintPage = base.ResolveUrl(PrintCheckResultUtil.GetStaticPrintUrl(checkId, selectedIndex));
                        return;

                    case 1:
                        {
                            string[] entityKeys = ((EntitySelectList)base.Domain["EntitySelectList"]).GetEntityKeys();
                            bool cbShowAllEntity = ((EntityResultFormModel)base.Domain["EntityResultForm"]).Provider.cbShowAllEntity;
                            base.Provider.GoToPrintPage = base.ResolveUrl(PrintCheckResultUtil.GetEntityPrintUrl(checkId, selectedIndex, entityKeys, cbShowAllEntity));
                            return;
                        }

                    case 2:
                        {
                            int selectFormId = ((CheckFormulaTree)base.Domain["CheckResultTree"]).GetSelectFormId();
                            int selectFmlId = ((CheckFormulaTree)base.Domain["CheckResultTree"]).GetSelectFmlId();
                            base.Provider.GoToPrintPage = base.ResolveUrl(PrintCheckResultUtil.GetFormulaUrl(checkId, selectedIndex, selectFormId, selectFmlId));
                            return;
                        }
                }
            }
            else
            {
                base.Domain.UserState["ExportCheckId"] = checkId;
                base.Domain.UserState["ExportTabIndex"] = selectedIndex;
                base.Domain.UserState["CheckResultExportPrint"] = isExport;
                WebWindowDefine define = new WebWindowDefine("", base.ResolveControlUrl("~/Modules/Formula/DataCheckResult/ExportForm.ascx"), true);
                base.Domain.UserState["CreateType"] = 0;
                define.Width = 300;
                define.Height = 100;
                define.Buttons = "close";
                define.Resizable = true;
                base.SendMessage(new MSGWindowOpen(define));
            }
        }

        /// <summary>
        /// Renames the check selected in the history list to the new name in the message, then logs
        /// the outcome. On failure the exception text goes into the log detail and only a generic
        /// message is shown.
        /// </summary>
        protected void OnChangeCheckName(object sender, MsgCheckNewName msg)
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            try
            {
                access.UpdataCheckTitle(new Guid(base.Provider.selCheckHistory), msg.Name);
                base.Provider.warningMsg = new string[] { "修改成功!", "提示" };
                base.Provider.changeCheckName = msg.Name;
                StringBuilder builder = new StringBuilder("将审核ID为");
                builder.Append(base.Provider.selCheckHistory).Append("的标题修改为").Append(msg.Name).Append("成功");
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.Operation, builder.ToString(), "", GetUserId(base.Context), "审核结果查看模块");
            }
            catch (Exception exception)
            {
                base.Provider.warningMsg = new string[] { "修改失败", "提示" };
                StringBuilder builder2 = new StringBuilder("将审核ID为");
                builder2.Append(base.Provider.selCheckHistory).Append("的标题修改为").Append(msg.Name).Append("失败");
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.ErrorInfo, builder2.ToString(), exception.Message, GetUserId(base.Context), "审核结果查看模块");
            }
        }

        private static int GetUserId(IContext context)
        {
            ROLContext context2 = CaltaFen.Nep.Context.GetRolContext(context);
            return context2.UserID;
        }

        private static string GetUserName(IContext context)
        {
            ROLContext context2 = CaltaFen.Nep.Context.GetRolContext(context);
            return context2.UserName;
        }

        /// <summary>
        /// Writes the log entry through the context's in-transaction logger.
        /// </summary>
        private void WriteLog(CaltaFen.ROL.Definitions.LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            base.Context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }

        /// <summary>
        /// Deletes the record selected in the history list. On success delOptionValue echoes its id
        /// so the page can drop that option. Failures show an error and are logged without
        /// exception detail.
        /// </summary>
        private void DelTheCheck()
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            try
            {
                access.DealCheckRecord(new Guid(base.Provider.selCheckHistory));
                base.Provider.delOptionValue = base.Provider.selCheckHistory;
                base.Provider.warningMsg = new string[] { "删除成功!", "提示" };
                StringBuilder builder = new StringBuilder("将审核ID为");
                builder.Append(base.Provider.selCheckHistory).Append("的记录删除成功");
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.Operation, builder.ToString(), "", GetUserId(base.Context), "审核结果查看模块");
            }
            catch (Exception)
            {
                base.Provider.warningMsg = new string[] { "删除失败", "错误" };
                StringBuilder builder2 = new StringBuilder("将审核ID为");
                builder2.Append(base.Provider.selCheckHistory).Append("的记录删除失败");
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.ErrorInfo, builder2.ToString(), "", GetUserId(base.Context), "审核结果查看模块");
            }
        }

        /// <summary>
        /// Deletes every check record through DealAllCheckRecord; the Command branch then clears
        /// the current id.
        /// </summary>
        private void DelAllCheck()
        {
            ICheckDataAccess access = new CheckDataAccessImpl(base.Context.Dao);
            try
            {
                access.DealAllCheckRecord();
                base.Provider.warningMsg = new string[] { "删除成功!", "提示" };
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.Operation, "删除所有的审核记录成功", "", GetUserId(base.Context), "审核结果查看模块");
            }
            catch (Exception)
            {
                base.Provider.warningMsg = new string[] { "删除失败", "错误" };
                this.WriteLog(CaltaFen.ROL.Definitions.LogKind.ErrorInfo, "删除所有的审核记录失败", "", GetUserId(base.Context), "审核结果查看模块");
            }
        }

        /// <summary>
        /// The current title is handed to the rename dialog through domain state. The rename itself
        /// happens in OnChangeCheckName when a MsgCheckNewName arrives.
        /// </summary>
        private void ModCheckName()
        {
            base.Domain.UserState["CheckModTitleInfo"] = base.Provider.currentCheckTitle;
            WebWindowDefine define = new WebWindowDefine("修改名称", base.ResolveControlUrl("~/Modules/Formula/DataCheck/ModCheckTitleForm.ascx"), true)
            {
                Width = 400,
                Height = 200,
                Buttons = "close",
                Resizable = true
            };
            base.Domain.UserState["CreateType"] = 0;
            base.SendMessage(new MSGWindowOpen(define));
        }
    }
}

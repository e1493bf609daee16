/*
 * Static helpers for the formula data-check pages. They decide whether a user's error explanation
 * may be added or removed, and open the error-explanation popup after a permission check. They
 * also load option lists (periods, data areas, formula schemes, entity rows, users) and render
 * them as HTML option strings, and read a user's default task and period from the profile store.
 * Loaders such as GetAllPeriodInTask, GetAllDataArea and GetAllFmlScheme return code-to-title
 * dictionaries that feed the matching Get...OptionStr methods, which mark the entry whose key
 * equals the default as selected. The class holds only constants and keeps no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using DataTable = System.Data.DataTable;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.FmlRun.Common
{
    public class CheckCommon
    {
        /// <summary>
        /// Keys into model.Domain.UserState. Of these, only UserState_FirstUserCode is written in
        /// this class, by PopErrorExplainForm.
        /// </summary>
        public const string UserState_CheckModTitleInfo = "CheckModTitleInfo";
        public const string UserState_FirstUserCode = "CheckErrorExplainFirstUserCode";
        public const string UserState_CheckGuid = "CheckGuid";
        public const string UserState_IsExcuteCheckQuery = "IsExcuteCheckQuery";

        /// <summary>
        /// Query-string parameter names. PopErrorExplainForm builds its URL with the literal names
        /// TaskId, Period and DataAreaCode, which match the first three.
        /// </summary>
        public const string QueryString_TaskId = "TaskId";
        public const string QueryString_Period = "Period";
        public const string QueryString_DataArea = "DataAreaCode";
        public const string QueryString_FmlId = "FmlSchemeId";
        public const string QueryString_EntityKeys = "EntityKeys";
        public const string QueryString_CheckUsers = "CheckUsers";
        public const string QueryString_IsQuery = "IsQuery";

        /// <summary>
        /// Profile section that GetTaskFromProfile reads to find the user's default task id.
        /// </summary>
        public const string DefaultTaskProfileSection = "entitymanage_task_default";
        public const string AllDwString = "所有单位";
        public const string AllCheckUser = "全部审核人";
        public const string RoleManagePopWindowUrl = "~/Modules/Authority/RoleManage/UserControl/PopUpWindow/";

        /// <summary>
        /// Returns true only when the CheckSysOption.IsShowAllUserErrorExplain switch is on and
        /// userCode differs from firstUserCode. For example, with the switch on, "u2" against first
        /// user "u1" gives true, and "u1" against "u1" gives false. It always returns the opposite
        /// of JudgeIsDelErrorExplain for the same inputs.
        /// </summary>
        public static bool JudgeIsAddErrorExplain(string userCode, string firstUserCode)
        {
            if (!CheckSysOption.IsShowAllUserErrorExplain)
            {
                return false;
            }

            if (userCode == firstUserCode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exact complement of JudgeIsAddErrorExplain. It returns true when the switch is off or
        /// when the user is the first user, and false only for a different user with the switch on.
        /// </summary>
        public static bool JudgeIsDelErrorExplain(string userCode, string firstUserCode)
        {
            if (!CheckSysOption.IsShowAllUserErrorExplain)
            {
                return true;
            }
            if (userCode == firstUserCode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the ROLContext from the context on each call. GetTaskFromProfile and
        /// GetPeriodFromProfile use the result as the profile owner.
        /// </summary>
        private static int GetUserId(IContext context)
        {
            ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserID;
        }

        private static string GetUserName(IContext context)
        {
            ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserName;
        }

        /// <summary>
        /// Returns a message string when the current user may not edit the explanation for errorId.
        /// Otherwise it stores state, opens the popup and returns null, so callers treat a non-null
        /// result as a refusal to show.
        /// </summary>
        public static string PopErrorExplainForm(Guid errorId, Model model, IGetErrorExplainStatus getErrorExplainStatus)
        {
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(model.Context.Dao);
            // res is indexed positionally below. Elements 0, 1 and 6 go to the permission check,
            // element 8 becomes the first-user code, and the whole result is kept in UserState.
            var res = checkDataAccess.GetErrorExplainParam(errorId,GetUserName(model.Context));

            ICheckBaseInfo checkInfo = checkDataAccess.GetCheckBaseInfoByErrorId(errorId);
            // The empty string is passed as the third argument. The refusal text includes
            // getErrorExplainStatus.ErrorMsg, so ErrorMsg is read only after this call.
            bool userPower = getErrorExplainStatus.CanErrorUpdate(checkInfo.TaskId, checkInfo.PeriodCode, "", Convert.ToInt32(res[1]), res[0], Convert.ToInt32(res[6]), model.Context);

            if (!userPower)
            {
                return "用户" + GetUserName(model.Context) + "不能编辑此出错说明！原因：" + getErrorExplainStatus.ErrorMsg;
            }
            int taskId = checkInfo.TaskId;
            string period = checkInfo.PeriodCode;
            string dataAreaCode = checkInfo.DataAreaCode;

            // The UserState entries are written before the MSGWindowOpen message is sent, so they
            // are in place when the window is requested.
            model.Domain.UserState["CheckExplainError"] = res;
            model.Domain.UserState[UserState_FirstUserCode] = res[8];

            // The task, period and data area passed in the URL all come from the check record
            // found by errorId, not from the caller.
            string url = model.ResolveUrl(string.Format("~/Modules/Formula/DataCheck/ErrorExplainForm.ascx?TaskId={0}&Period={1}&DataAreaCode={2}", taskId, period, dataAreaCode));
            WebWindowDefine window = new WebWindowDefine("添加出错说明", model.ResolveControlUrl(url), true);
            window.Width = 500;
            window.Height = 400;
            window.Buttons = "close";
            window.Resizable = true;
            model.Domain.UserState["CreateType"] = 0;//表示添加
            model.SendMessage(new MSGWindowOpen(window));
            return null;
        }

        /// <summary>
        /// 获取任务当前时期的endDate时间值，用于保存出错说明
        /// </summary>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static long GetLastestDate(string period, int taskId)
        {
            // DateTime.ToBinary packs the end date and its DateTimeKind into one long, which
            // DateTime.FromBinary can turn back into the same DateTime.
            TaskPeriodDurDefine taskPeriodDur = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            return taskPeriodDur.EndDate.ToBinary();
        }

        #region 获取页面的选项列表信息

        #region 任务列表

        /// <summary>
        /// Returns every row of the task's period view in the order the entity table gives them. No
        /// sorting is done here. The query is evaluated at DateTime.Now.
        /// </summary>
        public static ICollection<IDataRow> GetOrderPeriodRow(int taskId, IContext rolContext)
        {
            EntityViewDefine entityViewDefine = QueryCommon.GetPeriodViewDefine(taskId, rolContext);
            IEntityQuery query = EntityQueryManager.NewEntityQuery(rolContext, entityViewDefine, DateTime.Now);
            using(IEntityTable table = query.ExecuteReader(rolContext))
            {
                ICollection<IDataRow> allRow = table.GetAllRows();
                return allRow;
            }
        }

        // 返回按ENTITYKEYDATA排序的期间map表，entitykeydata降序
        public static Dictionary<string, string> GetAllPeriodInTask(int taskId, IContext rolContext)
        {
            EntityViewDefine entityViewDefine = QueryCommon.GetPeriodViewDefine(taskId, rolContext);

            IEntityQuery query = EntityQueryManager.NewEntityQuery(rolContext, entityViewDefine, DateTime.Now);

            using(IEntityTable table = query.ExecuteReader(rolContext))
            {
                ICollection<IDataRow> allRowData = table.GetAllRows();
                // An empty period table yields null rather than an empty dictionary.
                // GetPeriodOptionStr then also returns null.
                if(allRowData.Count == 0)
                {
                    return null;
                }
                // Sorts by EntityKeyData with the default string comparer, descending. Keys
                // "2024Y0002" and "2024Y0001" are inserted in that order.
                var allRow = from c in allRowData orderby c.EntityKeyData descending select c;
                Dictionary<string, string> allPeriodInTask = new Dictionary<string, string>(allRowData.Count);
                for(int i = 0; i < allRowData.Count; i++)
                {
                    IDataRow periodInfo = allRow.ElementAt(i);
                    // Add throws ArgumentException if two rows share the same EntityKeyData.
                    allPeriodInTask.Add(periodInfo.EntityKeyData, periodInfo.RowCaption);
                }
                return allPeriodInTask;
            }   
        }
        #endregion

        #region 数据分区信息
        /// <summary>
        /// Maps each active data area's Code to its Title. Unlike the other loaders, it returns an
        /// empty dictionary rather than null when there are none. A repeated Code makes Add throw.
        /// </summary>
        public static Dictionary<string, string> GetAllDataArea()
        {
            IDataAreaRuntimeManager dataController = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();

            List<CaltaFen.ROL.Definitions.DataAreaDefine> allActiveDataAreas = dataController.GetAllActiveDataAreas();

            Dictionary<string, string> allDataArea = new Dictionary<string, string>(allActiveDataAreas.Count);

            foreach (CaltaFen.ROL.Definitions.DataAreaDefine dataAreaDefine in allActiveDataAreas)
            {
                allDataArea.Add(dataAreaDefine.Code, dataAreaDefine.Title);
            }

            return allDataArea;
        }
        #endregion
        #region 公式方案
        /// <summary>
        /// Keys are the scheme ID rendered with ToString, so an ID of 7 becomes "7". The
        /// defaultFmlSchemeId passed to GetFmlSchemeOptionStr must use the same form to match.
        /// Returns null when the task has no schemes.
        /// </summary>
        public static Dictionary<string, string> GetAllFmlScheme(int taskId)
        {
            ICollection<FormulaSchemeDefine> allScheme = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
            if (allScheme == null || allScheme.Count == 0)
            {
                return null;
            }
            Dictionary<string, string> allFmlScheme = new Dictionary<string, string>(allScheme.Count);
            foreach (FormulaSchemeDefine item in allScheme)
            {
                allFmlScheme.Add(item.ID.ToString(), item.Title);
            }
            return allFmlScheme;
        }
        #endregion

        #region 页面选项串
        /// <summary>
        /// 获取页面任务选项信息
        /// </summary>
        /// <param name="allTaskDefines"></param>
        /// <param name="defaultTaskId"></param>
        /// <param name="taskIdRanges"></param>
        /// <returns></returns>
        public static string GetTaskOptionStr(IList<TaskDefine> allTaskDefines, int defaultTaskId, IList<string> taskIdRanges)
        {
            if (allTaskDefines == null || allTaskDefines.Count == 0)
            {
                return null;
            }

            HashSet<string> allowTasks = null;

            // taskIdRanges must be non-null, because Count is read directly. An empty list means
            // no filtering.
            if (taskIdRanges.Count > 0)
            {
                allowTasks = new HashSet<string>(taskIdRanges);
                // When a filter is given, the default task must be inside it or an
                // ArgumentException is thrown before any output is built.
                if (!allowTasks.Contains(defaultTaskId.ToString()))
                {
                    throw new ArgumentException(string.Format("任务【{0}】不在模块参数中。", defaultTaskId));
                }
            }

            StringBuilder stringBuilder = new StringBuilder();

            string isSelected;

            foreach (TaskDefine task in allTaskDefines)
            {
                if (allowTasks != null)
                {
                    // Filtering compares the task ID as a string. With ranges "3","5" and tasks 3,
                    // 4 and 5, only 3 and 5 produce options.
                    if (!allowTasks.Contains(task.ID.ToString()))
                    {
                        continue;
                    }
                }

                isSelected = string.Empty;

                // If defaultTaskId matches none of the listed tasks, no option is marked selected.
                if (task.ID == defaultTaskId)
                {
                    isSelected = " selected='selected' ";
                }

                // Each task yields one option whose value and id attributes are both the task ID
                // and whose text is the task title.
                stringBuilder.Append("<option value='").Append(task.ID).Append("' id='").Append(task.ID).Append("' ").Append(isSelected).Append(" >").Append(task.Title).Append("</option>");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 获取页面任务期间选项信息
        /// </summary>
        /// <param name="allPeriodInfos"></param>
        /// <param name="defaultPeriod"></param>
        /// <returns></returns>
        public static string GetPeriodOptionStr(Dictionary<string, string> allPeriodInfos, string defaultPeriod)
        {
            if (allPeriodInfos == null || allPeriodInfos.Count == 0)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();

            string isSelected;

            // Options follow the dictionary's enumeration order. For GetAllPeriodInTask output,
            // that is the order the periods were added in.
            foreach (KeyValuePair<string,string> period in allPeriodInfos)
            {
                isSelected = string.Empty;

                // Plain string equality, so a null or unmatched defaultPeriod leaves every option
                // unselected.
                if (period.Key == defaultPeriod)
                {
                    isSelected = " selected='selected' ";
                }

                // The period key is written to both the value and the code attributes.
                stringBuilder.Append("<option value='").Append(period.Key).Append("' code='").Append(period.Key).Append("' ").Append(isSelected).Append(" >").Append(period.Value).Append("</option>");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 获取页面数据分区选项信息
        /// </summary>
        /// <param name="allDataAreaInfos"></param>
        /// <param name="defaultDataAreaCode"></param>
        /// <returns></returns>
        public static string GetDataAreaOptionStr(Dictionary<string, string> allDataAreaInfos, string defaultDataAreaCode)
        {
            if (allDataAreaInfos == null || allDataAreaInfos.Count == 0)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();

            string isSelected;

            foreach (KeyValuePair<string, string> dataArea in allDataAreaInfos)
            {
                isSelected = string.Empty;

                if (dataArea.Key == defaultDataAreaCode)
                {
                    isSelected = " selected='selected' ";
                }

                // Keys are attribute-encoded and titles text-encoded with HttpUtility, so quotes
                // or angle brackets in a code or title do not break the option markup.
                stringBuilder.Append("<option value='").Append(System.Web.HttpUtility.HtmlAttributeEncode(dataArea.Key)).Append("' code='").Append(System.Web.HttpUtility.HtmlAttributeEncode(dataArea.Key)).Append("' ").Append(isSelected).Append(" >").Append(System.Web.HttpUtility.HtmlEncode(dataArea.Value)).Append("</option>");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 获取页面公式方案选项信息
        /// </summary>
        /// <param name="allFmlSchemeInfos"></param>
        /// <param name="defaultFmlSchemeId"></param>
        /// <returns></returns>
        public static string GetFmlSchemeOptionStr(Dictionary<string, string> allFmlSchemeInfos, string defaultFmlSchemeId)
        {
            if (allFmlSchemeInfos == null || allFmlSchemeInfos.Count == 0)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();

            string isSelected;

            foreach (KeyValuePair<string, string> periodInfo in allFmlSchemeInfos)
            {
                isSelected = string.Empty;

                if (periodInfo.Key == defaultFmlSchemeId)
                {
                    isSelected = " selected='selected' ";
                }

                // The scheme ID string goes into both value and id, and the text is the scheme
                // title.
                stringBuilder.Append("<option value='").Append(periodInfo.Key).Append("' id='").Append(periodInfo.Key).Append("' ").Append(isSelected).Append(" >").Append(periodInfo.Value).Append("</option>");
            }

            return stringBuilder.ToString();
        }
#endregion
        #endregion

        /// <summary>
        /// Joins unit titles with semicolons, so ["A","B"] gives "A;B". Returns null for a null or
        /// empty list.
        /// </summary>
        public static string GetDwStrByEntityTitle(List<string> dwTitle)
        {
            if (dwTitle == null || dwTitle.Count == 0)
            {
                return null;
            }
            return string.Join(";",dwTitle.ToArray());
        }

        /// <summary>
        /// Returns -1 when the user has no stored default task. int.Parse throws FormatException if
        /// the stored contents are not an integer.
        /// </summary>
        public static int GetTaskFromProfile(IContext context)
        {
            IProfileServices profileServer = new ProfileServices();
            ProfileDef<string> profileDef = new ProfileDef<string> { UserID = GetUserId(context), Section = DefaultTaskProfileSection, IsSerialize = false };
            profileDef = profileServer.QueryProfile<string>(profileDef);
            if(profileDef != null)
            {
                return int.Parse(profileDef.Contents);
            }
            return -1;
        }

        /// <summary>
        /// Reads the default period for one task from the section built by
        /// GetDefaultPeriodProfileSection. Returns null when none is stored.
        /// </summary>
        public static string GetPeriodFromProfile(IContext context,int taskId)
        {
            IProfileServices profileServer = new ProfileServices();
            ProfileDef<string> profileDef = new ProfileDef<string> { UserID = GetUserId(context), Section = GetDefaultPeriodProfileSection(taskId), IsSerialize = false };
            profileDef = profileServer.QueryProfile<string>(profileDef);
            if(profileDef != null)
            {
                return profileDef.Contents;
            }
            return null;
        }

        /// <summary>
        /// Appends the task id to a fixed prefix, so task 12 gives "entitymanage_tsk_period12".
        /// Each task therefore has its own stored period.
        /// </summary>
        public static string GetDefaultPeriodProfileSection(int taskId)
        {
            return "entitymanage_tsk_period" + taskId;
        }

        public static FormulaSchemeDefine GetDefaultFmlSchemeDefine(int taskId)
        {
            return null;
        }

        /// <summary>
        /// 根据实体数组查询
        /// </summary>
        /// <param name="entitykeys"></param>
        /// <param name="rolContext"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        public static Dictionary<string, IDataRow> GetAllRowByEntitys(string[] entitykeys, IContext rolContext, int taskId, string period, string dataArea)
        {
            if(entitykeys == null)
            {
                return null;
            }
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(taskId, rolContext);
            using(IEntityTable table = CheckCalInfo.GetDataTable(entityViewDefine, rolContext, taskId, dataArea, period))
            {
                Dictionary<string, IDataRow> enetityInfo = new Dictionary<string, IDataRow>(entitykeys.Length);
                foreach(string entityKeyData in entitykeys)
                {
                    IDataRow rowInfo = table.FindByEntityKey(entityKeyData);
                    if(rowInfo != null)
                    {
                        enetityInfo.Add(entityKeyData, rowInfo);
                    }
                }
                return enetityInfo;
            }
        }

        /// <summary>
        /// 根据实体数组查询
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="rolContext"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetAllDwInfoByEntity(string[] entityKeys, IContext rolContext, int taskId, string period, string dataAreaCode)
        {
            if(entityKeys == null)
            {
                return null;
            }
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(taskId, rolContext);
            using(IEntityTable table = CheckCalInfo.GetDataTable(entityViewDefine, rolContext, taskId, dataAreaCode, period))
            {
                Dictionary<string, string> dwData = new Dictionary<string, string>(entityKeys.Length);
                foreach(string entityKeyData in entityKeys)
                {
                    IDataRow rowInfo = table.FindByEntityKey(entityKeyData);
                    if(rowInfo != null)
                    {
                        dwData.Add(entityKeyData, rowInfo.RowCaption);
                    }
                }
                return dwData;
            }
        }

        /// <summary>
        /// 获取默认的单位选项
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDefaultDwInfo()
        {
            Dictionary<string, string> dwData = new Dictionary<string, string>(0);
            return dwData;
        }

        /// <summary>
        /// 获取默认的审核人选项
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDefaultUserInfo()
        {
            Dictionary<string, string> userData = new Dictionary<string, string>(0);
            return userData;
        }

        /// <summary>
        /// Every element must be a WebTableKey, or an ApplicationException is thrown part-way
        /// through. Each key's Gid maps to its Tag. A repeated Gid makes Add throw. Returns null
        /// for a null or empty list.
        /// </summary>
        public static Dictionary<string, string> GetUserInfoDics(List<object> userInfos)
        {
            if (userInfos == null || userInfos.Count == 0)
            {
                return null;
            }
            Dictionary<string,string> relationValue = new Dictionary<string,string>(userInfos.Count);
            WebTableKey tableKey;
            foreach (object userInfo in userInfos)
            {
                tableKey = userInfo as WebTableKey;

                if (tableKey == null)
                {
                    throw new ApplicationException("获取用户信息异常！");
                }
                relationValue.Add(tableKey.Gid,tableKey.Tag);
            }
            return relationValue;
        }
    }
}

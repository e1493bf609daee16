/*
 * Picks the task, period and data area for a page model, either selecting them silently or opening
 * a task-selection web window. The TryOpenDialog overloads try sources in a fixed order: the sole
 * task, data area and period when there is exactly one of each; the TaskId and Period URL
 * parameters; the module's configured parameters; and the current task stored for the user. A
 * found selection goes through a group check, then reaches the model as "&"-joined status text via
 * RefreshStatus and as an MSGTaskSelect message. When no source is used, a URL is built from the
 * parameters, the task group and any configured task id, and sent as MSGWindowOpen.
 * ForceOpenDialog skips the search, and TrySetDefaultTaskForWindowTitle only refreshes the status
 * text.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Portal;
using System.Web;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.EntityTree.TaskSelect
{
    using Model = CaltaFen.ROL.UI.Model.Common.Model;

    /// <summary>
    /// 任务选择窗口管理类.
    /// </summary>
    public static class TaskSelectDlgManager
    {
        /// <summary>
        /// 选择选择窗口的URL.
        /// </summary>
        private static readonly string TaskSelectDlgUrl = ModelPage.ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.ascx");

        /// <summary>
        /// 任务选择窗口标题.
        /// </summary>
        private const string TaskSelectDlgTitle = "任务选择";

        /// <summary>
        /// 任务选择窗口宽度.
        /// </summary>
        private const int TaskSelectDlgWidth = 400;

        /// <summary>
        /// 任务选择窗口高度.
        /// </summary>
        private const int TaskSelectDlgHeight = 270;

        /// <summary>
        /// 自定义时期类型.
        /// </summary>
        private const int CustomPeriodType = 8;
        /// <summary>
        /// 任务tag
        /// </summary>
        public const string ParamName_TaskGroup = "TaskGroup";
        /// <summary>
        /// 任务参数名字
        /// </summary>
        public const string ParamName_TaskId = "TaskId";
        /// <summary>
        /// 时期参数名字
        /// </summary>
        public const string ParamName_Period = "Period";
        /// <summary>
        /// 数据域参数名字
        /// </summary>
        public const string ParamName_DataAreaCode = "DataArea";
        /// <summary>
        /// 尝试打开任务选择窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        public static void TryOpenDialog(Model model)
        {
            // model is checked first because its Domain.Id goes into the query string below.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            // The query holds one Domains value as a one-element bracketed list, e.g. domain id 5
            // gives "?Domains=['5']". The null group name makes every later group check a no-op.
            TryOpenTaskSelectDlg(model, TaskSelectDlgUrl + "?Domains=['" + model.Domain.Id + "']", null);
        }

        /// <summary>
        /// 尝试打开任务选择窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="urlParameters">访问任务窗口所需参数集合</param>
        public static void TryOpenDialog(Model model, IDictionary<string, string> urlParameters)
        {
            // An empty dictionary is rejected as well as null, so the fallback URL built later
            // always has at least one parameter.
            if (urlParameters == null || urlParameters.Count == 0)
            {
                throw new ArgumentNullException("urlParameters");
            }

            // The dictionary path tries the TaskId/Period parameters first and then falls back to
            // the URL-based search with the group taken from the parameters.
            TryOpenTaskSelectDlg(model, urlParameters);
        }

        /// <summary>
        /// 尝试打开任务选择窗口
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型</param>
        /// <param name="urlParameters">访问任务窗口所需参数集合</param>
        /// <param name="tabRef">模块所在页签的ID</param>
        /// <param name="moduleRef">模块的ID</param>
        public static void TryOpenDialog(Model model, IDictionary<string, string> urlParameters, string tabRef, string moduleRef)
        {
            // Only null is rejected here. An empty dictionary still works because the group and
            // task id can come from the module configuration.
            if (urlParameters == null)
            {
                throw new ArgumentNullException("urlParameters");
            }

            //系统配置中的任务组名
            string groupName = null;
            // These outputs are filled by TryGetTaskAndPeriodFromModule. taskId stays -1 when the
            // module has no parseable TaskId parameter, and that sentinel later decides whether
            // the stored task may be used and whether TaskId is put into the URL.
            TaskPeriodDataArea moduleTaskPeriodDataArea;
            TaskPeriodDataArea taskPeriodDataArea;
            string configGroupName;
            int taskId;

            //尝试从当前模块中获取任务
            PeriodFrom periodFlag = TryGetTaskAndPeriodFromModule(tabRef, moduleRef, model.Context, out moduleTaskPeriodDataArea, out configGroupName, out taskId);

            // 尝试从URL参数中取出任务分组,如果url中没有取系统配置中的任务组
            if (!urlParameters.TryGetValue(ParamName_TaskGroup, out groupName))
            {
                // A TaskGroup key in the URL wins over the module's group even when its value is
                // empty. configGroupName is used only when the key is absent.
                groupName = configGroupName;
            }

            // 尝试获取唯一的任务-数据域-时期信息
            if (TryGetSingleTaskAndPeriod(model, out taskPeriodDataArea)
                && SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.None.ToString("D"), groupName))
            {
                // Exactly one task, data area and period exist and the group check accepted them,
                // so no dialog is needed. Option None is sent.
                return;
            }

            // 尝试从URL参数中获取任务和时期信息
            if (TryGetTaskAndPeriodFromParames(model, urlParameters, out taskPeriodDataArea)
                && SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.None.ToString("D"), groupName))
            {
                // Explicit TaskId and Period parameters are the next source. A non-numeric TaskId
                // makes int.Parse throw instead of falling through.
                return;
            }

            //尝试从当前模块中获取任务
            if (periodFlag != PeriodFrom.None)
            {
                // Module-sourced selections are checked against the module's configured group, not
                // against the URL group resolved above. Module means the TaskId, Period and
                // DataArea parameters resolved as given, so option None is sent. Task means the
                // period was derived from the task's default, so option OnlyPeriod is sent.
                if (periodFlag == PeriodFrom.Module &&
                    SelectDefaultTaskWithOp(model, moduleTaskPeriodDataArea, TaskSelectOption.None.ToString("D"), configGroupName))
                {
                    return;
                }
                //通过任务获取到时期，只刷新时期
                if (periodFlag == PeriodFrom.Task &&
                    SelectDefaultTaskWithOp(model, moduleTaskPeriodDataArea, TaskSelectOption.OnlyPeriod.ToString("D"), configGroupName))
                {
                    return;
                }
            }

            // 尝试从业务实体中获取任务
            if (TryGetTaskAndPeriodFromProfile(model, out taskPeriodDataArea))
            {
                //非必输情况下，首次加载不弹出选择窗口
                if (taskId <= 0)
                {
                    // The stored current task is used only when the module fixed no task id
                    // (taskId is -1 when absent or unparsed). It is sent with option All.
                    if (SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.All.ToString("D"), groupName))
                    {
                        // After the selection is sent, DealPeriod queues the client confirm script
                        // if the stored period is not the task's default period.
                        DealPeriod(model, taskPeriodDataArea);
                        return;
                    }
                }
            }

            // No source was used or the group check rejected it. The URL carries the original
            // parameters, the group (URL-encoded) and, when the module fixed a task, TaskId with
            // AllowTaskModify=false.
            OpenTaskSelectDlg(model, BuildUrlWithParameters(urlParameters, groupName, taskId));
        }

        /// <summary>
        /// 尝试不弹出选择窗口更新WebWindow的标题显示.
        /// </summary>
        /// <param name="model">业务实体所在页面的模型.</param>
        public static void TrySetDefaultTaskForWindowTitle(Model model)
        {
            // No group filtering happens in this overload. Only the stored current task is
            // consulted.
            TaskPeriodDataArea taskPeriodDataArea;
            // 尝试从当前业务实体中获取任务信息
            if (TryGetTaskAndPeriodFromProfile(model, out taskPeriodDataArea))
            {
                TaskDefine task = taskPeriodDataArea.Task;
                PeriodDataRow period = taskPeriodDataArea.Period;

                // Status fields are task id, task title, period key, period title and option. For
                // example, task 12 titled "T" with period key "P1" titled "First" gives
                // "12&T&P1&First&0", because All formats as 0 under "D".
                string taskInfo = task.ID + "&" + task.Title + "&"
                            + period.EntityKeyData + "&" + period.Title + "&" + TaskSelectOption.All.ToString("D");

                // Only the status text is refreshed. Unlike SelectDefaultTask, no MSGTaskSelect
                // message is sent.
                model.RefreshStatus(null, taskInfo);
            }
        }

        /// <summary>
        /// 尝试不弹出选择窗口更新WebWindow的标题显示.
        /// </summary>
        /// <param name="model">模块所在页面的模型.</param>
        /// <param name="tabRef">模块所在页签的ID.</param>
        /// <param name="moduleRef">模块的ID.</param>
        /// <param name="task">默认任务.</param>
        public static bool TrySetDefaultTaskForWindowTitle(Model model, string tabRef, string moduleRef, out CurrentTask task)
        {
            // Here the group comes only from the module parameters. There is no URL to consult.
            string groupName = GetTaskGroupNameFromModule(tabRef, moduleRef);
            TaskPeriodDataArea taskPeriodDataArea;
            bool isTaskInGroup = false;
            // 尝试从当前业务实体中获取任务信息
            if (TryGetTaskAndPeriodFromProfile(model, out taskPeriodDataArea))
            {
                TaskDefine originTask = taskPeriodDataArea.Task;
                PeriodDataRow period = taskPeriodDataArea.Period;
                // When a group is configured and the saved task's group is not part of it, the
                // tasks of the first listed group are loaded, and a single match replaces the
                // saved task. Unlike SelectDefaultTaskWithOp, a failed replacement does not stop
                // the method: the original task is still reported and true is returned.
                if (!IsNoSetTaskGroup(groupName))
                {
                    IList<TaskDefine> tempTaskList;
                    // "UngroupedTask" is a configuration keyword. It is mapped to the label that
                    // GetTasksInGroup also matches for tasks with an empty GroupName.
                    if (groupName == "UngroupedTask")
                    {
                        groupName = "未分组";
                    }

                    // The test is a substring check on the whole configured string. For example,
                    // config "GroupA;GroupB" accepts a task grouped "GroupB", and a task with no
                    // group name is compared as the ungrouped label.
                    if (!groupName.Contains(string.IsNullOrEmpty(originTask.GroupName) ? "未分组" : originTask.GroupName))
                    {
                        // Only the first ';'-separated name is searched, e.g. "GroupA;GroupB"
                        // searches "GroupA".
                        tempTaskList = GetTasksInGroup(model.Context, groupName.Split(';')[0]);

                        if (tempTaskList.Count == 1)
                        {
                            originTask = tempTaskList[0];
                            // The swap is written back into taskPeriodDataArea, whose Task is its
                            // only writable field. Period and data area keep their original
                            // values.
                            taskPeriodDataArea.Task = originTask;
                        }
                    }

                    // Set whenever a group is configured, whether or not the task was swapped, so
                    // the group string is appended to the status text.
                    isTaskInGroup = true;
                }

                string taskInfo = originTask.ID + "&" + originTask.Title + "&"
                            + period.EntityKeyData + "&" + period.Title + "&" + TaskSelectOption.All.ToString("D");
                // The out value carries ids and codes, not definitions. DataAreaCode comes from
                // the resolved data area.
                task = new CurrentTask();
                task.TaskId = originTask.ID;
                task.PeriodCode = period.EntityKeyData;
                task.DataAreaCode = taskPeriodDataArea.DataArea.Code;

                if (isTaskInGroup)
                {
                    // The full configured string is appended, after the UngroupedTask mapping, not
                    // just the first group, e.g. "...&0&GroupA;GroupB".
                    taskInfo = taskInfo + "&" + groupName;
                }

                model.RefreshStatus(null, taskInfo);

                return true;
            }
            // An empty CurrentTask is still assigned because an out parameter must be set on every
            // return path.
            task = new CurrentTask();
            return false;
        }

        /// <summary>
        /// 强制打开任务选择窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        public static void ForceOpenDialog(Model model)
        {
            // Opens the dialog with only the Domains parameter. No source is consulted, nothing is
            // selected, and model is not checked first.
            OpenTaskSelectDlg(model, TaskSelectDlgUrl + "?Domains=['" + model.Domain.Id + "']");
        }

        /// <summary>
        /// 强制打开任务选择窗口，带访问参数.
        /// </summary>
        /// <param name="model">任务选择窗口所在模型</param>
        /// <param name="urlParameters">访问所需的参数.</param>
        public static void ForceOpenDialog(Model model, IDictionary<string, string> urlParameters)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (urlParameters == null || urlParameters.Count == 0)
            {
                throw new ArgumentNullException("urlParameters");
            }

            // Parameters are appended as given, with no group, no task id and no encoding.
            OpenTaskSelectDlg(model, BuildUrlWithParameters(urlParameters));
        }

        /// <summary>
        /// 强制打开任务选择窗口，带访问参数
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型</param>
        /// <param name="urlParameters">访问所需的参数.</param>
        /// <param name="tabRef">模块所在页签的ID台模块</param>
        /// <param name="moduleRef">模块的ID</param>
        public static void ForceOpenDialog(Model model, IDictionary<string, string> urlParameters, string tabRef, string moduleRef)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (urlParameters == null || urlParameters.Count == 0)
            {
                throw new ArgumentNullException("urlParameters");
            }

            // The module references are needed next to read the module parameters.
            if (string.IsNullOrEmpty(tabRef))
            {
                throw new ArgumentNullException("tabRef");
            }

            if (string.IsNullOrEmpty(moduleRef))
            {
                throw new ArgumentNullException("tabRef");
            }
            TaskPeriodDataArea taskPeriodDataArea;
            string groupName;

            int taskId;
            // Only the group name and task id outputs are used. The resolved selection and the
            // returned PeriodFrom are ignored, so the dialog always opens.
            TryGetTaskAndPeriodFromModule(tabRef, moduleRef, model.Context, out taskPeriodDataArea, out groupName, out taskId);

            OpenTaskSelectDlg(model, BuildUrlWithParameters(urlParameters, groupName, taskId));
        }

        /// <summary>
        /// 获取所有任务.
        /// </summary>
        /// <param name="context">业务环境.</param>
        /// <returns>返回一个任务列表.</returns>
        private static IList<TaskDefine> GetAllTask(CaltaFen.Nep.IContext context)
        {
            // A new authority-aware controller is created on each call, so every caller that needs
            // the task list queries it again.
            IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);

            return runTimeViewCtlWithAuthority.GetAllTaskDefinesWithoutProfile();
        }

        private static IList<TaskDefine> GetTasksInGroup(CaltaFen.Nep.IContext context, string groupName)
        {
            // Filters the full task list by exact group name. The ungrouped label also matches
            // tasks whose GroupName is null or empty. An empty list, never null, is returned when
            // nothing matches.
            IList<TaskDefine> allTasks = GetAllTask(context);

            List<TaskDefine> groupTasks = new List<TaskDefine>();
            for (int i = 0; i < allTasks.Count; i++)
            {
                if(allTasks[i].GroupName == groupName || (groupName == "未分组" && string.IsNullOrEmpty(allTasks[i].GroupName)))
                {
                    groupTasks.Add(allTasks[i]);
                }
            }

            return groupTasks;
        }

        /// <summary>
        /// 获取所有可选的数据域.
        /// </summary>
        /// <param name="context">业务环境.</param>
        /// <returns>返回数据域定义列表.</returns>
        private static IList<DataAreaDefine> GetAllDataArea(CaltaFen.Nep.IContext context)
        {
            // Only the active data areas are returned. TryGetSingleTaskAndPeriod checks only
            // whether there is exactly one.
            IRunTimDataAreaCtrlWithAuth runTimDataAreaCtrlWithAuth = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);
            return runTimDataAreaCtrlWithAuth.GetAllActiveDataAreas();
        }

        /// <summary>
        /// 获取指定任务的时期数据.
        /// </summary>
        /// <param name="context">业务环境.</param>
        /// <param name="task">任务定义.</param>
        /// <param name="periodInfo">返回的时期范围信息.</param>
        /// <returns>返回时期条目列表.</returns>
        private static IList<PeriodDataRow> GetPeriodsByTask(CaltaFen.Nep.IContext context, TaskDefine task, out PeriodInfo periodInfo)
        {
            // The period view is derived from the task and queried as of DateTime.Now. The table
            // is disposed by the using block once every row has been copied into PeriodDataRow
            // objects.
            EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(context, task);
            IEntityQuery postTableEntityQuery = EntityUtil.NewEntityQuery(context, periodEntityView, DateTime.Now);
            using (IEntityTable periodEntityTable = postTableEntityQuery.ExecuteReader(context))
            {
                periodInfo = new PeriodInfo();
                // HasPeriodTable and the two ids reach the page later through MSGTaskSelect. The
                // ids stay null when the task has no period view.
                periodInfo.HasPeriodTable = (periodEntityView != null);
                if (periodEntityView != null)
                {
                    periodInfo.PeriodViewId = periodEntityView.ID;
                    periodInfo.PeriodTableId = periodEntityView.TableID;
                }

                IList<IDataRow> retRow = periodEntityTable.GetAllRows();
                // Rows are copied rather than returned directly because the table is disposed when
                // this method returns.
                List<PeriodDataRow> periodRows = new List<PeriodDataRow>(retRow.Count);

                foreach (IDataRow row in retRow)
                {
                    periodRows.Add(new PeriodDataRow(row));
                }

                return periodRows;
            }
        }

        /// <summary>
        /// 获取指定任务及参数的时期
        /// </summary>
        /// <param name="context">业务环境</param>
        /// <param name="task">任务定义</param>
        /// <param name="periodKeyData">期间</param>
        /// <param name="periodInfo">返回的时期范围信息</param>
        /// <returns>返回时期条目列表</returns>
        private static PeriodDataRow GetPeriodByTaskAndCode(CaltaFen.Nep.IContext context, TaskDefine task, string periodKeyData, out PeriodInfo periodInfo)
        {
            // Runs the same query as GetPeriodsByTask but looks up a single row by its entity key
            // instead of reading all rows.
            EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(context, task);
            IEntityQuery postTableEntityQuery = EntityUtil.NewEntityQuery(context, periodEntityView, DateTime.Now);
            using (IEntityTable periodEntityTable = postTableEntityQuery.ExecuteReader(context))
            {
                periodInfo = new PeriodInfo();
                periodInfo.HasPeriodTable = (periodEntityView != null);
                if (periodEntityView != null)
                {
                    periodInfo.PeriodViewId = periodEntityView.ID;
                    periodInfo.PeriodTableId = periodEntityView.TableID;
                }

                IDataRow dataRow = periodEntityTable.FindByEntityKey(periodKeyData);
                // An unknown key returns null while periodInfo is still filled in.
                // QueryTaskPerionDataArea treats the null row as failure.
                if (dataRow == null)
                {
                    return null;
                }

                return new PeriodDataRow(dataRow);
            }
        }
        /// <summary>
        /// 选择内置时期、任务、数据域.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型</param>
        /// <param name="taskPeriodDataArea">时期、任务、数据域.</param>
        /// <param name="taskSelecOption">下拉框选择任务</param>
        /// <param name="groupName">下拉框选择任务</param>
        private static bool SelectDefaultTaskWithOp(Model model, TaskPeriodDataArea taskPeriodDataArea, string taskSelecOption, string groupName)
        {
            // Returns false only when a group is configured, the task's group is not in it, and
            // the first listed group does not hold exactly one task. In that case nothing is sent
            // to the model. Otherwise the original or replacement task is selected and true is
            // returned.
            TaskDefine task = taskPeriodDataArea.Task;
            bool isTaskInGroup = false;
            bool isTaskSetSuccess = true;
            
            // 判断groupName是否填写，并且是否与task对象的groupName相符
            if (!IsNoSetTaskGroup(groupName))
            {
                // Records that a group was configured, so the group string is appended to the
                // status text below.
                isTaskInGroup = true;

                if (groupName == "UngroupedTask")
                {
                    groupName = "未分组";
                }

                //多任务组的判断方案，分组时务必需要采用特定分割字符
                if (!groupName.Contains(string.IsNullOrEmpty(task.GroupName) ? "未分组" : task.GroupName))
                {
                    IList<TaskDefine> tempTaskList;
                    // The replacement comes only from the first listed group. Zero or several
                    // tasks there counts as failure.
                    tempTaskList = GetTasksInGroup(model.Context, groupName.Split(';')[0]);

                    if (tempTaskList.Count == 1)
                    {
                        task = tempTaskList[0];
                        taskPeriodDataArea.Task = task;
                    }
                    else
                    {
                        // The caller then moves on to its next source or opens the dialog.
                        isTaskSetSuccess = false;
                    }
                }
            }

            if (isTaskSetSuccess)
            {

                PeriodDataRow period = taskPeriodDataArea.Period;

                // Format is id&title&periodKey&periodTitle&option, plus &group when grouped. For
                // example, task 7 titled "Budget" with period "P3" titled "Third" and option None
                // gives "7&Budget&P3&Third&1".
                string taskInfo = task.ID + "&" + task.Title + "&"
                            + period.EntityKeyData + "&" + period.Title + "&" + taskSelecOption;

                if (isTaskInGroup)
                {
                    taskInfo = taskInfo + "&" + groupName;
                }

                // Uses the task already swapped into taskPeriodDataArea, so the message and the
                // status text name the same task.
                SelectDefaultTask(model, taskPeriodDataArea, taskInfo);
            }
            return isTaskSetSuccess;
        }

        /// <summary>
        /// 尝试选择默认任务.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="taskPeriodDataArea">时期、任务、数据域.</param>
        /// <param name="taskInfo">通知内容.</param>
        private static void SelectDefaultTask(Model model, TaskPeriodDataArea taskPeriodDataArea, string taskInfo)
        {
            // All four parts are read without null checks. This class builds TaskPeriodDataArea
            // only from a task, period row, data area and period info it has already found.
            TaskDefine task = taskPeriodDataArea.Task;
            DataAreaDefine dataAreaDefine = taskPeriodDataArea.DataArea;
            PeriodDataRow period = taskPeriodDataArea.Period;
            PeriodInfo periodOtherInfo = taskPeriodDataArea.PeriodOtherInfo;
            MSGTaskSelect msgSelect = new MSGTaskSelect(task.ID, task.Title, periodOtherInfo.HasPeriodTable, periodOtherInfo.PeriodViewId, periodOtherInfo.PeriodTableId,
                                                        period.EntityKeyData, period.EntitySelectInfo, period.Title, dataAreaDefine.Code, dataAreaDefine.Title, true);

            // The status text is refreshed before the selection message is sent.
            model.RefreshStatus(null, taskInfo);
            model.SendMessage(msgSelect);
        }

        /// <summary>
        /// 任务组配置是不是为空
        /// </summary>
        /// <param name="taskGroupName">任务组配置名字</param>
        /// <returns>true 是 false 非</returns>
        private static bool IsNoSetTaskGroup(string taskGroupName)
        {
            // Null, empty, "default" and "-1" all mean no group is configured. The same
            // placeholders mean "none" for the DataArea module parameter.
            if (string.IsNullOrEmpty(taskGroupName) || taskGroupName == "default" || taskGroupName == "-1")
            {
                return true;
            }

            return false;
        }

        private static void DealPeriod(Model model, TaskPeriodDataArea taskPeriodDataArea)
        {
            // When the period is not the task's default, a call to window.onComfirmTask is
            // appended to the domain's after-script. Because the script is appended with +=,
            // calling this twice queues the call twice.
            if (!PeriodIsOk(model, taskPeriodDataArea))
            {
                model.Domain.AfterScript += "window.onComfirmTask();";
            }
        }

      

        /// <summary>
        /// 当前指定的时期是否为默认时期
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="taskPeriodDataArea">当前任务信息.</param>
        /// <returns>true 为 默认时期 false 反有 任务的信息不全为false</returns>
        private static bool PeriodIsOk(Model model, TaskPeriodDataArea taskPeriodDataArea)
        {
            // Returns true when no default can be found (unknown task, or a custom-type task with
            // no periods). Only a known, different default gives false, e.g. default "P5" against
            // stored "P4".
            TaskDefine task = taskPeriodDataArea.Task;
            PeriodDataRow period = taskPeriodDataArea.Period;
            string defaultPeriodString;
            if (TryGetDefaultPeriodByTask(task.ID, model.Context, out defaultPeriodString))
            {
                if (defaultPeriodString != period.EntityKeyData)
                {
                    return false;
                }
            }

            return true;
        }


        private static string BuildUrlWithParameters(IDictionary<string, string> urlParameters)
        {
            // Keys and values are appended without encoding. Taking Length - 1 characters drops
            // the trailing '&', or the '?' when the dictionary is empty. For example, {A=1, B=2}
            // gives the base URL plus "?A=1&B=2", and an empty dictionary gives the base URL
            // alone.
            StringBuilder urlBuilder = new StringBuilder(TaskSelectDlgUrl);
            urlBuilder.Append("?");

            //拼装参数
            foreach (KeyValuePair<string, string> param in urlParameters)
            {
                urlBuilder.Append(param.Key).Append('=').Append(param.Value).Append('&');
            }
            return urlBuilder.ToString(0, urlBuilder.Length - 1);
        }

        /// <summary>
        /// 吧传进来的参数和配置中的任务组参数和任务参数拼装URL
        /// </summary>
        /// <param name="urlParameters">传入参数</param>
        /// <param name="groupName">配置任务组名</param>
        /// <param name="taskId">配置中的任务id</param>
        /// <returns></returns>
        private static string BuildUrlWithParameters(IDictionary<string, string> urlParameters, string groupName, int taskId)
        {
            StringBuilder urlBuilder = new StringBuilder(TaskSelectDlgUrl);
            urlBuilder.Append("?");

            //拼装参数
            foreach (KeyValuePair<string, string> param in urlParameters)
            {
                urlBuilder.Append(param.Key).Append('=').Append(param.Value).Append('&');
            }
            // The group is added only when configured, after mapping UngroupedTask, and unlike the
            // other values it is URL-encoded.
            if (!IsNoSetTaskGroup(groupName))
            {
                if (groupName == "UngroupedTask")
                {
                    groupName = "未分组";
                }
                urlBuilder.Append(ParamName_TaskGroup).Append('=').Append(HttpUtility.UrlEncode(groupName)).Append('&');
            }

            //配置了任务加载方式
            if (taskId != -1)
            {
                // -1 is the "not configured" value from TryGetTaskAndPeriodFromModule, so any
                // other id, including 0, is added together with AllowTaskModify=false. For
                // example, {Domains=x}, group "G" and task 12 give
                // "?Domains=x&TaskGroup=G&TaskId=12&AllowTaskModify=false".
                urlBuilder.Append(ParamName_TaskId).Append('=').Append(taskId).Append('&');
                urlBuilder.Append("AllowTaskModify=false&");
            }

            return urlBuilder.ToString(0, urlBuilder.Length - 1);
        }

        /// <summary>
        /// 尝试获取当前模型的唯一任务/数据域/时期数据.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="taskPeriodDataArea">当前模型的任务/数据域/时期数据.</param>
        /// <returns>true为成功，false为失败.</returns>
        private static bool TryGetSingleTaskAndPeriod(Model model, out TaskPeriodDataArea taskPeriodDataArea)
        {
            // Data areas are fetched only when there is exactly one task, and periods only when
            // there is also exactly one data area. Zero or several of any kind returns false with
            // a null output.
            IList<TaskDefine> taskDefineList = GetAllTask(model.Context);
            if (taskDefineList.Count == 1)
            {
                IList<DataAreaDefine> dataAreaList = GetAllDataArea(model.Context);
                if (dataAreaList.Count == 1)
                {
                    PeriodInfo periodInfo;
                    IList<PeriodDataRow> periodRowList = GetPeriodsByTask(model.Context, taskDefineList[0], out periodInfo);

                    if (periodRowList.Count == 1)
                    {
                        taskPeriodDataArea = new TaskPeriodDataArea(taskDefineList[0], periodRowList[0], dataAreaList[0], periodInfo);
                        return true;
                    }
                }
            }
            taskPeriodDataArea = null;
            return false;
        }

        /// <summary>
        /// 尝试从OhterParames参数中取得获取时期/数据域/任务.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="parames">其它参数.</param>
        /// <param name="taskPeriodDataArea">获取的时期/数据域/任务数据.</param>
        /// <returns>true成功，false失败.</returns>
        private static bool TryGetTaskAndPeriodFromParames(Model model, IDictionary<string, string> parames, out TaskPeriodDataArea taskPeriodDataArea)
        {
            string taskId;
            string periodCode;

            // Both the TaskId and Period keys must be present. The data area is not read from the
            // parameters.
            if (parames.TryGetValue(ParamName_TaskId, out taskId) && parames.TryGetValue(ParamName_Period, out periodCode))
            {
                // int.Parse throws FormatException on a non-numeric TaskId rather than making this
                // method return false.
                if (QueryTaskPerionDataArea(new CurrentTask { TaskId = int.Parse(taskId), PeriodCode = periodCode }, model.Context, out taskPeriodDataArea))
                {
                    return true;
                }
            }

            taskPeriodDataArea = null;
            return false;
        }

        /// <summary>
        /// 尝试从EntityTreeRadForm原业务实体中取得获取时期/数据域/任务.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="taskPeriodDataArea">获取的时期/数据域/任务数据.</param>
        /// <returns>true成功，false失败.</returns>
        private static bool TryGetTaskAndPeriodFromProfile(Model model, out TaskPeriodDataArea taskPeriodDataArea)
        {
            CurrentTask currentTaskId;

            // When DataOptions.TaskManagerUse is off, this source always fails and the stored
            // current task is never read.
            if (DataOptions.TaskManagerUse)
            {
                // The CurrentTaskOperators singleton supplies the stored task for model.Context,
                // which then has to resolve fully through QueryTaskPerionDataArea.
                if (CurrentTaskOperators.GetInstance().TryGetCurrentTask(model.Context, out currentTaskId))
                {
                    if (QueryTaskPerionDataArea(currentTaskId, model.Context, out taskPeriodDataArea))
                    {
                        return true;
                    }
                }
            }

            taskPeriodDataArea = null;
            return false;
        }

        /// <summary>
        /// 查询模块参数得到任务组标识
        /// </summary>
        /// <param name="tabRef">模块所在页签的ID</param>
        /// <param name="moduleRef">模块的ID</param>
        /// <returns>任务分组名字</returns>
        private static string GetTaskGroupNameFromModule(string tabRef, string moduleRef)
        {
            // Returns the value of the first TaskGroup parameter, or null when the module has
            // none.
            List<ModulePara> paras = global::Portal.API.Module.GetModuleParas(tabRef, moduleRef);
            for (int paraIndex = 0; paraIndex < paras.Count; paraIndex++)
            {
                if (paras[paraIndex].name == ParamName_TaskGroup)
                {
                    return paras[paraIndex].value;
                }
            }
            return null;
        }

        /// <summary>
        /// 尝试从Module参数中取得获取时期/数据域/任务.
        /// </summary>
        /// <param name="tabRef">模块所在页签的ID</param>
        /// <param name="moduleRef">模块的ID</param>
        /// <param name="context">业务环境</param>
        /// <param name="taskPeriodDataArea">获取的时期/数据域/任务数据.</param>
        /// <param name="taskGroupName">获取任务组的名字</param>
        /// <returns>PeriodFrom类型</returns>
        private static PeriodFrom TryGetTaskAndPeriodFromModule(string tabRef, string moduleRef, CaltaFen.Nep.IContext context,
            out TaskPeriodDataArea taskPeriodDataArea, out string taskGroupName, out int taskId)
        {
            // The loop stops once three of TaskId, Period and DataArea have been counted.
            // TaskGroup is not counted, so it is read only if it comes before the loop stops.
            List<ModulePara> paras = global::Portal.API.Module.GetModuleParas(tabRef, moduleRef);
            CurrentTask currentTaskId = new CurrentTask();
            int count = 0;
            // -1 marks "no task configured" for the caller and for BuildUrlWithParameters.
            taskId = -1;

            currentTaskId.TaskId = -1;
            taskGroupName = null;
            for (int i = 0; i < paras.Count && count < 3; i++)
            {
                switch (paras[i].name)
                {
                    case ParamName_TaskId:
                        // TryParse writes straight into the TaskId field. A failed parse sets it
                        // to 0, not -1, while the taskId output keeps -1.
                        if (int.TryParse(paras[i].value, out currentTaskId.TaskId))
                        {
                            taskId = currentTaskId.TaskId;
                            count++;
                        }
                        break;
                    case ParamName_Period:
                        // An empty or "default" period does not count, so a full module match
                        // needs an explicit period code.
                        if (!string.IsNullOrEmpty(paras[i].value) && paras[i].value != "default")
                        {
                            currentTaskId.PeriodCode = paras[i].value;
                            count++;
                        }
                        break;
                    case ParamName_DataAreaCode:
                        // DataArea always counts, even as a placeholder, which is stored as an
                        // empty code. So count reaches 3 with a parseable TaskId, an explicit
                        // Period and any DataArea parameter.
                        if (string.IsNullOrEmpty(paras[i].value) || paras[i].value == "default" || paras[i].value == "-1")
                        {
                            currentTaskId.DataAreaCode = string.Empty;
                        }
                        else
                        {
                            currentTaskId.DataAreaCode = paras[i].value;
                        }
                        count++;
                        break;
                    case ParamName_TaskGroup:
                        taskGroupName = paras[i].value;
                        break;
                }
            }
            // All three were configured and resolved, so the selection is used as given.
            if (count == 3 && QueryTaskPerionDataArea(currentTaskId, context, out taskPeriodDataArea))
            {
                return PeriodFrom.Module;
            }

            // Otherwise the task's default period is used. It overwrites any Period that was
            // configured, and PeriodCode becomes null when the default cannot be found.
            if (TryGetDefaultPeriodByTask(currentTaskId.TaskId, context, out currentTaskId.PeriodCode))
            {
                // If the task has exactly one period, that period replaces the computed default,
                // e.g. a dictionary with only key "P1" gives "P1".
                Dictionary<string, string> tempPeriodDic = DataInputCommon.GetPeriodsByTask(context, currentTaskId.TaskId);
                // 只有一个时期的话，自动选择该时期
                if (tempPeriodDic != null && tempPeriodDic.Count == 1)
                {
                    // The dictionary has one entry, so a single MoveNext positions the enumerator
                    // on it.
                    Dictionary<string, string>.Enumerator enumr = tempPeriodDic.GetEnumerator();
                    enumr.MoveNext();
                    currentTaskId.PeriodCode = enumr.Current.Key;
                }
                // The data area code collected above must still resolve for this branch to
                // succeed.
                if (QueryTaskPerionDataArea(currentTaskId, context, out taskPeriodDataArea))
                {
                    return PeriodFrom.Task;
                }
            }

            taskPeriodDataArea = null;
            return PeriodFrom.None;
        }

        /// <summary>
        /// 尝试获取Task对应的默认时期标准值.
        /// </summary>
        /// <param name="taskId">任务ID.</param>
        /// <param name="context">业务环境.</param>
        /// <param name="defaultPeriodString">任务对应的默认时期标准值.</param>
        /// <returns>true 获取成功 false 获取失败</returns>
        private static bool TryGetDefaultPeriodByTask(int taskId, CaltaFen.Nep.IContext context, out string defaultPeriodString)
        {
            // The period type is read from the task's FromPeriod through PeriodWrapper. The custom
            // period type chooses among the task's own periods. Every other type asks
            // EntityTreeSystemOption for the default as of now and counts as success whatever that
            // returns.
            IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine task = runTimeViewCtlWithAuthority.QueryTaskDefine(taskId);
            if (task != null)
            {
                int periodType = new com.miletra.period.PeriodWrapper(task.FromPeriod).Type;
                if (periodType.Equals(CustomPeriodType))
                {
                    defaultPeriodString = GetCustomTypeDefaultPeriod(context, taskId, periodType, DateTime.Now);
                    if (string.IsNullOrEmpty(defaultPeriodString))
                    {
                        return false;
                    }
                }
                else
                {
                    defaultPeriodString = EntityTreeSystemOption.GetDefaultPeriod(periodType, task.ID.ToString(), System.DateTime.Now);
                }
                return true;
            }
            // An unknown or inaccessible task gives false with a null output.
            defaultPeriodString = null;
            return false;
        }

        private static string GetCustomTypeDefaultPeriod(CaltaFen.Nep.IContext context, int taskId, int periodType, DateTime time)
        {
            // Repeats the caller's type check, so any other type returns null without querying.
            if (!periodType.Equals(CustomPeriodType))
            {
                return null;
            }

            // Each period key of the task is checked against its duration definition. The first
            // key whose StartDate to EndDate range includes the date of time wins, with both ends
            // inclusive and compared by date only. For example, a period running from three days
            // before today to ten days after is chosen.
            IDictionary<string, string> dicTaskAndPeriod = DataInputCommon.GetPeriodsByTask(context, taskId);
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            string defaultPeriodString = null;

            foreach (KeyValuePair<string, string> keyPairs in dicTaskAndPeriod)
            {
                TaskPeriodDurDefine taskPeriodDur = runTimeViewController.GetTaskPeriodDurDefine(taskId, keyPairs.Key);
                if (taskPeriodDur.StartDate.Date <= time.Date)
                {
                    if (taskPeriodDur.EndDate.Date >= time.Date)
                    {
                        defaultPeriodString = keyPairs.Key;
                        break;
                    }
                }
            }

            // When no period covers the date, the first entry in enumeration order is used. An
            // empty dictionary leaves null, and the caller reports failure.
            if (string.IsNullOrEmpty(defaultPeriodString) && dicTaskAndPeriod.Count > 0)
            {
                //取出第一条
                IEnumerator it = dicTaskAndPeriod.GetEnumerator();
                it.MoveNext();
                defaultPeriodString = ((KeyValuePair<string, string>)(it.Current)).Key;
            }
            return defaultPeriodString;
        }

        /// <summary>
        /// 尝试通过CurrentTask查询得到TaskPeriodDataArea.
        /// </summary>
        /// <param name="currentTask">当前任务信息</param>
        /// <param name="context">业务环境</param>
        /// <param name="taskPeriodDataArea">当前模型的任务/数据域/时期数据</param>
        /// <returns>true时要求的数据都已获取，false则任务、时期数据域中任意一个未能获取</returns>
        private static bool QueryTaskPerionDataArea(CurrentTask currentTask, CaltaFen.Nep.IContext context, out TaskPeriodDataArea taskPeriodDataArea)
        {
            // The task is looked up by id and the data area by code, both through authority-aware
            // controllers. The period is queried only when the task is found.
            IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            IRunTimDataAreaCtrlWithAuth dataAreaCtlWithAuth = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);

            TaskDefine task = runTimeViewCtlWithAuthority.QueryTaskDefine(currentTask.TaskId);
            DataAreaDefine dataArea = dataAreaCtlWithAuth.QueryDataAreaByCode(currentTask.DataAreaCode);
            if (task != null)
            {
                PeriodInfo periodInfo;
                PeriodDataRow periodRow = GetPeriodByTaskAndCode(context, task, currentTask.PeriodCode, out periodInfo);
                // Task, period row and data area must all be found. Any missing piece gives false
                // with a null output.
                if (periodInfo != null && dataArea != null && periodRow != null)
                {
                    taskPeriodDataArea = new TaskPeriodDataArea(task, periodRow, dataArea, periodInfo);
                    return true;
                }
            }

            taskPeriodDataArea = null;
            return false;
        }

        /// <summary>
        /// 尝试打开窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="urlparame">urlparames.</param>
        private static void TryOpenTaskSelectDlg(Model model, IDictionary<string, string> urlparame)
        {
            TaskPeriodDataArea taskPeriodDataArea;
            string groupName;
            // The group stays null when the parameters have no TaskGroup key, which turns off the
            // group check.
            urlparame.TryGetValue(ParamName_TaskGroup, out groupName);
            if (TryGetTaskAndPeriodFromParames(model, urlparame, out taskPeriodDataArea)
                && SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.None.ToString("D"), groupName))
            {
                return;
            }
            else
            {
                // No usable task/period in the parameters, so try the single-choice and
                // saved-profile sources before showing the dialog.
                TryOpenTaskSelectDlg(model, BuildUrlWithParameters(urlparame), groupName);
            }
        }

        /// <summary>
        /// 尝试打开窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="url">页面URL.</param>
        /// <param name="groupName">任务组名</param>
        private static void TryOpenTaskSelectDlg(Model model, string url, string groupName)
        {
            TaskPeriodDataArea taskPeriodDataArea;

            // 尝试获取唯一的任务-数据域-时期信息
            if (TryGetSingleTaskAndPeriod(model, out taskPeriodDataArea))
            {
                // When exactly one of each exists, the method returns whatever the group check
                // decides, so in that case the dialog is never opened.
                SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.None.ToString("D"), groupName);
                return;
            }

            // 尝试从业务实体中获取时期/数据域/任务信息
            if (TryGetTaskAndPeriodFromProfile(model, out taskPeriodDataArea)
                && SelectDefaultTaskWithOp(model, taskPeriodDataArea, TaskSelectOption.All.ToString("D"), groupName))
            {
                // As in the three-argument overload, the period check runs after selection, so the
                // confirm script is queued only when the group check succeeds.
                DealPeriod(model, taskPeriodDataArea);
                return;
            }

            // 打开通用任务选择界面
            OpenTaskSelectDlg(model, url);
        }

        /// <summary>
        /// 尝试打开窗口.
        /// </summary>
        /// <param name="model">任务选择窗口所在的模型.</param>
        /// <param name="url">页面URL.</param>
        private static void OpenTaskSelectDlg(Model model, string url)
        {
            // The URL is resolved against the model's control, and the window is shown at 400 by
            // 270 by sending MSGWindowOpen to the model.
            WebWindowDefine window = new WebWindowDefine(TaskSelectDlgTitle, model.ResolveControlUrl(url), true);
            window.Width = TaskSelectDlgWidth;
            window.Height = TaskSelectDlgHeight;
            model.SendMessage(new MSGWindowOpen(window));
        }

        /// <summary>
        /// 任务选择-选项。.
        /// </summary>
        private enum TaskSelectOption
        {
            /// <summary>
            /// 全部刷新
            /// </summary>
            All,
            /// <summary>
            /// 都不刷新.
            /// </summary>
            None,
            /// <summary>
            /// 只刷新时期
            /// </summary>
            OnlyPeriod,
        }

        /// <summary>
        /// 时期来源
        /// </summary>
        private enum PeriodFrom
        {
            /// <summary>
            /// 来源未知.
            /// </summary>
            None,
            /// <summary>
            /// 来源于模块
            /// </summary>
            Module,
            /// <summary>
            /// 来源于任务
            /// </summary>
            Task
        }
        /// <summary>
        /// 时期数据条目信息.
        /// </summary>
        private class PeriodDataRow
        {
            /// <summary>
            /// 时期数据键名.
            /// </summary>
            public readonly string EntityKeyData;

            /// <summary>
            /// 时期数据标题.
            /// </summary>
            public readonly string Title;

            /// <summary>
            /// 时期数据查询条件.
            /// </summary>
            public readonly string EntitySelectInfo;

            /// <summary>
            /// 构造时期数据条目.
            /// </summary>
            /// <param name="dataRow">数据行.</param>
            public PeriodDataRow(IDataRow dataRow)
            {
                // Only three values are copied from the row, so the PeriodDataRow stays usable
                // after its source table is disposed.
                this.EntityKeyData = dataRow.EntityKeyData;
                this.Title = dataRow.Title;
                this.EntitySelectInfo = dataRow.EntitySelectInfo;
            }
        }

        /// <summary>
        /// 任务、时期及数据域的信息.
        /// </summary>
        private class TaskPeriodDataArea
        {
            /// <summary>
            /// 任务.
            /// </summary>
            public TaskDefine Task;

            /// <summary>
            /// 时期条目.
            /// </summary>
            public readonly PeriodDataRow Period;

            /// <summary>
            /// 数据域.
            /// </summary>
            public readonly DataAreaDefine DataArea;

            /// <summary>
            /// 时期范围信息.
            /// </summary>
            public readonly PeriodInfo PeriodOtherInfo;

            /// <summary>
            /// 任务时期数据域.
            /// </summary>
            /// <param name="task">任务.</param>
            /// <param name="period">时期.</param>
            /// <param name="dataArea">数据域.</param>
            /// <param name="periodInfo">附属的时期信息.</param>
            public TaskPeriodDataArea(TaskDefine task, PeriodDataRow period, DataAreaDefine dataArea, PeriodInfo periodInfo)
            {
                // Task is the only writable field, so the group checks can swap in another task
                // after construction while period and data area stay fixed.
                this.Task = task;
                this.Period = period;
                this.DataArea = dataArea;
                this.PeriodOtherInfo = periodInfo;
            }
        }

        /// <summary>
        /// 时期的附属信息.
        /// </summary>
        private class PeriodInfo
        {
            /// <summary>
            /// 是否有时期表.
            /// </summary>
            public bool HasPeriodTable;

            /// <summary>
            /// 时期视图ID(可选).
            /// </summary>
            public int? PeriodViewId;

            /// <summary>
            /// 时期表ID(可选).
            /// </summary>
            public int? PeriodTableId;

        }
    }
}

/*
 * Runs a server-side task picker: it builds HTML option lists for task groups, tasks, periods and
 * data areas and places them on the Provider for the client. It then checks and broadcasts the
 * selection the client sends back as JSON. On the first request LoadTask picks a default task and
 * flows through TaskChange into the period and data-area lists. Later requests come in through
 * Command, which handles a group change, a task change or the final submit. Each default is chosen
 * by priority: the value remembered on the Provider first, then the user profile, then system
 * options, then the first entry. Submit writes the choice back to the Provider, to the global
 * current-task store and, when IsMemory is set, to the HTTP session through TaskSessionClass.
 */
using com.miletra.dna.core;
using com.miletra.period;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Portal.API;
using CaltaFen.ROL.UI.Model.Logs;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 任务选择模型
    /// </summary>
    [Model]
    public class TaskSelectModelBase<T>: Model<T>, ITaskSelectModel where T : class, ITaskSelectProvider
    {
        /// <summary>
        /// 任务选择模型名字
        /// </summary>
        public const string TaskSelectClientModelName = "TaskSelectClient";

        /// <summary>
        /// Name of client model.
        /// </summary>
        protected virtual string ModelName
        {
            // GetDefaultTaskId uses this name to look up a provider in Domain, so a subclass
            // registered under another client model name must override it.
            get { return TaskSelectClientModelName; }
        }

        /// <summary>
        /// 构造任务选择模型
        /// </summary>
        public TaskSelectModelBase(string name, ScopeCode scope): base(name, scope)
        {
        }

        /// <summary>
        /// Does on load.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // The full lists are built only on the first request; postbacks rebuild just the parts
            // a command changes, through Command.
            if (!IsPostBack)
            {
                LoadTask();
            }
        }

        /// <summary>
        /// 服务器Command处理
        /// </summary>
        public virtual void Command()
        {
            // Command names and arguments come from the client; a name not listed here falls
            // through and does nothing.
            switch (Provider.CommandName)
            {
                case "GroupChange":
                    //任务变化后默认刷新任务为top 100,GroupChange为同一次请求，所以需要额外刷新出所有的任务
                    Provider.TaskGroupList = "Loaded";
                    // The remembered task, period and data area are cleared before the rebuild
                    // because GetPeriodByTask and GetDataAreaByTask test Provider.PeriodKeyData
                    // and Provider.DataAreaCode first; without this the old selection would win
                    // the new defaults.
                    ClearRememberData();
                    TaskGroupChange(Provider.CommandArgs);
                    break;
                case "TaskChange":
                    // CommandArgs must be an integer task ID; int.Parse throws on anything else,
                    // and Command has no catch.
                    var task = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).QueryTaskDefine(int.Parse(Provider.CommandArgs));
                    ClearRememberData();
                    // Group and task lists get the "Loaded" marker instead of new HTML, because
                    // only the period and data-area lists depend on the chosen task.
                    Provider.TaskGroupList = "Loaded";
                    Provider.TaskList = "Loaded";
                    TaskChange(task);
                    break;
                case "TaskSelected":
                    // The parameterless overload passes true, so a selection submitted this way is
                    // also saved as the global current task.
                    Submit();
                    break;
            }

        }

        /// <summary>
        /// Empty strings, not null, are used so the IsNullOrEmpty checks in the default lookups
        /// treat these values as absent.
        /// </summary>
        private void ClearRememberData()
        {
            Provider.TaskId = string.Empty;
            Provider.PeriodKeyData = string.Empty;
            Provider.DataAreaCode = string.Empty;
        }

        /// <summary>
        /// 加载任务列表
        /// （1）加载所有任务组、所有任务列表
        /// （2）加载当前任务下的所有时期
        /// （3）加载当前任务下的所有第三级维度值
        /// </summary>
        protected void LoadTask()
        {
            string taskString, taskGroupString;
            TaskDefine defaultTask;
            // GetAllTaskInfo's first out parameter carries the task options and its second the
            // group options, so the locals receive each other's content. The crossed assignments
            // below therefore put task options into TaskList and group options into TaskGroupList.
            GetAllTaskInfo(out taskGroupString, out taskString, out defaultTask);

            // defaultTask is null only when filtering left no tasks, because GetDefaultOptions
            // always picks an element of a non-empty list.
            if (defaultTask != null)
            {
                Provider.TaskList = taskGroupString;
                Provider.TaskGroupList = taskString;
                // BeforeTask records the task first offered; Submit compares the submitted task
                // with it to work out the last MSGTaskSelect argument.
                Provider.BeforeTask = defaultTask.ID;
                TaskChange(defaultTask);
            }
            else
            {
                // With no tasks, no period or data-area list is built and the group list carries
                // the "Empty" marker.
                Provider.TaskGroupList = "Empty";
            }
        }

        /// <summary>
        /// 任务组变化
        /// </summary>
        /// <param name="groupName"></param>
        private void TaskGroupChange(string groupName)
        {
            TaskDefine defaultTask;
            string taskString;
            // defaultTask comes back null when the group holds no task, and TaskChange then blanks
            // the period and data-area lists.
            GetTasksByGroup(groupName, out taskString, out defaultTask);
            Provider.TaskList = taskString;
            TaskChange(defaultTask);
        }

        /// <summary>
        /// 任务变化
        /// 选定任务后，需要初始化三级维度、时期
        /// </summary>
        protected virtual void TaskChange(TaskDefine currentTask)
        {
            // With no task both lists become a single space rather than an empty string, the same
            // guard against an empty value that GetTasksByGroup uses.
            if (currentTask == null)
            {
                Provider.PeriodList = " ";
                Provider.DataAreaList = " ";
                return;
            }
            var dataAreaString = string.Empty;
            var periodString = string.Empty;
            // Besides building the period HTML, this sets HasPeriodTable, PeriodViewId and
            // PeriodTableId, which CheckTaskSelectResult and Submit read later.
            GetPeriodByTask(currentTask, out periodString);
            GetDataAreaByTask(currentTask, out dataAreaString);
            Provider.PeriodList = periodString;
            Provider.DataAreaList = dataAreaString;
        }

        /// <summary>
        /// 依据任务组获取组内的所有任务
        /// </summary>
        /// <param name="taskGoupName"></param>
        /// <param name="taskString">拼装后的任务Html</param>
        /// <param name="defaultTask">返回默认任务</param>
        private void GetTasksByGroup(string taskGoupName, out string taskString, out TaskDefine defaultTask)
        {
            var allTasks = EntityUtil.GetAllTasksGroup(Context);
            // The returned list is not used here, so an override of FilterTasks only affects this
            // path if it removes tasks from the list it was given.
            FilterTasks(allTasks);
            int count = allTasks.Count;
            var defaultTaskId = GetDefaultTaskId();
            bool existDefaultTask = false;
            var taskBuilder = new StringBuilder(250);
            TaskDefine firstTask = null;
            defaultTask = null;
            for (int i = 0; i < count; i++)
            {
                TaskDefine task = allTasks[i];
                // Tasks with no group name are reached through the display name "未分组" that
                // BuildTaskGroupString writes. Group options have no value attribute, and HTML
                // uses an option's text as its value.
                if (task.GroupName == taskGoupName
                    || (string.IsNullOrEmpty(task.GroupName) && taskGoupName == "未分组"))
                {
                    if (task.ID == defaultTaskId)
                    {
                        existDefaultTask = true;
                        defaultTask = task;
                        taskBuilder.Append("<option selected='selected' value='").Append(task.ID).Append("'>").Append(task.Title).Append("</option>");
                    }
                    else
                    {
                        taskBuilder.Append("<option value='").Append(task.ID).Append("'>").Append(task.Title).Append("</option>");
                    }
                    // The first task in the group is kept as the fallback default for when the
                    // remembered or profile task is not in this group.
                    if (firstTask == null)
                    {
                        firstTask = task;
                    }
                }
            }
            if (!existDefaultTask)
            {
                defaultTask = firstTask;
                if (taskBuilder.Length > 0)
                {
                    // "<option " is eight characters, so inserting at index 8 marks the first
                    // option as selected: "<option value='5'>A</option>" becomes "<option
                    // selected='selected' value='5'>A</option>".
                    taskBuilder.Insert(8, " selected='selected' ");
                }
                else
                {
                    taskBuilder.Append(" ");//不能为空，否则会被清空。
                }
            }

            taskString = taskBuilder.ToString();
        }

        /// <summary>
        /// Gets the default data area.
        /// </summary>
        /// <returns>The default data area.</returns>
        /// <param name="currentTask">Current task.</param>
        protected virtual string GetDefaultDataArea(TaskDefine currentTask)
        {
            // Reads the data area stored in the user profile for this task ID; it is the second
            // candidate after the Provider's remembered code.
            return CurrentTaskOperatorAtProfile.GetDataAreaFromProfile(Context, currentTask.ID);
        }

        /// <summary>
        /// 依据任务获取所有三级维度值
        /// </summary>
        /// <param name="currentTask">当前任务对象</param>
        /// <param name="dataAreaString">拼装后的三级维度值Html</param>
        private void GetDataAreaByTask(TaskDefine currentTask, out string dataAreaString)
        {
            // The data-area list is the same for every task; currentTask only affects which entry
            // is selected, through the profile lookup.
            var dataAreaListSelection = EntityUtil.GetAllActiveDataAreas(Context);
            dataAreaString = null;

            if (dataAreaListSelection.Count == 0)
            {
                // With no active data areas dataAreaString stays null, and TaskChange passes that
                // null straight to Provider.DataAreaList.
                return;
            }

            //上一选项、持久化保留的项作为候选
            string[] dataAreaConditions = new string[]
                            {
                                Provider.DataAreaCode,
                                GetDefaultDataArea(currentTask)
                            };

            StringBuilder dataAreaBuilder = new StringBuilder();
            // For example, with conditions ["", "B"] and areas A, B, C, the empty code matches
            // nothing and "B" matches at index 1, so the second option is selected; if nothing
            // matches, index 0 is used.
            int defaultDataAreaIndex = GetDefaultDataAreaIndex(dataAreaConditions, dataAreaListSelection);

            for (int i = 0; i < dataAreaListSelection.Count; i++)
            {
                DataAreaDefine dataArea = dataAreaListSelection.ElementAt(i);
                if (i == defaultDataAreaIndex)
                {
                    // Codes are attribute-encoded and titles HTML-encoded before they go into the
                    // option markup.
                    dataAreaBuilder.Append("<option selected='selected' value='").Append(HttpUtility.HtmlAttributeEncode(dataArea.Code)).Append("'>").Append(HttpUtility.HtmlEncode(dataArea.Title)).Append("</option>");
                }
                else
                {
                    dataAreaBuilder.Append("<option value='").Append(HttpUtility.HtmlAttributeEncode(dataArea.Code)).Append("'>").Append(HttpUtility.HtmlEncode(dataArea.Title)).Append("</option>");
                }
            }

            dataAreaString = dataAreaBuilder.ToString();
        }

        /// <summary>
        /// 获取默认第三级维度
        /// </summary>
        /// <param name="conditions">依据三维优先级逆序排列</param>
        /// <param name="dataAreas">所有第三级维度</param>
        private static int GetDefaultDataAreaIndex(string[] conditions, IList<DataAreaDefine> dataAreas)
        {
            // Conditions form the outer loop, so their order is the priority: the first condition
            // that matches any area wins, whatever that area's position.
            for (int i = 0; i < conditions.Length; i++)
            {
                for (int j = 0; j < dataAreas.Count; j++)
                {
                    if (conditions[i] == dataAreas[j].Code)
                    {
                        return j;
                    }
                }
            }

            // Index 0 is the fallback; callers reach this only with at least one data area, so the
            // index is always valid.
            return 0;
        }
        /// <summary>
        /// 获取初始默认时期
        /// </summary>
        /// <returns>The default period without current time.</returns>
        /// <param name="currentTask">Current task.</param>
        protected virtual string GetDefaultPeriodWithoutCurrentTime(TaskDefine currentTask)
        {
            var defaultPeriod = string.Empty;
            // The profile is consulted only when PeriodViewMode is "RememberLast"; otherwise the
            // empty result is skipped as a candidate in GetPeriodByTask.
            if (EntityTreeSystemOption.PeriodViewMode == "RememberLast")
            {
                defaultPeriod = CurrentTaskOperatorAtProfile.GetPeriodFromProfile(Context, currentTask.ID);
            }
            return defaultPeriod;
        }

        /// <summary>
        /// 依据任务获取所有时期
        /// </summary>
        /// <param name="currentTask">当前任务对象</param>
        /// <param name="periodString">拼装后的三级维度值Html</param>
        private void GetPeriodByTask(TaskDefine currentTask, out string periodString)
        {
            var entityView = EntityUtil.GetPeriodEntityView(Context, currentTask);
            var entityQuery = EntityUtil.NewEntityQuery(Context, entityView, DateTime.Now);

            var periodEntityTable = entityQuery.ExecuteReader(Context);
            // A task without a period entity view has no period table. Submit then skips period
            // handling and does not parse the null view and table IDs.
            Provider.HasPeriodTable = entityView != null;
            Provider.PeriodViewId = entityView != null ? entityView.ID.ToString() : null;
            Provider.PeriodTableId = entityView != null ? entityView.TableID.ToString() : null;
            periodString = string.Empty;
            bool bExistValidPeriod = false;
            // The using block disposes the query result on every path, including the early return
            // for an empty table.
            using (periodEntityTable)
            {
                var allDataRows = periodEntityTable.GetAllRows();
                if (allDataRows.Count == 0)
                {
                    // No rows leaves periodString empty, and it is turned into a single space
                    // after the block.
                    return;
                }

                // Candidates are packed without gaps in priority order: remembered period, profile
                // period, system default. Example: no remembered period, profile "P5", system "P2"
                // gives ["P5", "P2", null] with defaultPeriodCount 2.
                string[] periodConditions = new string[3];
                int defaultPeriodCount = 0;
                string currentDefaultPeriod = Provider.PeriodKeyData;
                if (!string.IsNullOrEmpty(currentDefaultPeriod))
                {
                    periodConditions[defaultPeriodCount++] = currentDefaultPeriod;
                }
                currentDefaultPeriod = GetDefaultPeriodWithoutCurrentTime(currentTask);
                if (!string.IsNullOrEmpty(currentDefaultPeriod))
                {
                    periodConditions[defaultPeriodCount++] = currentDefaultPeriod;
                }
                // The system default depends on the period type parsed from the task's FromPeriod
                // and on the current time.
                currentDefaultPeriod = EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(currentTask.FromPeriod).Type, currentTask.ID.ToString(), DateTime.Now);
                if (!string.IsNullOrEmpty(currentDefaultPeriod))
                {
                    periodConditions[defaultPeriodCount++] = currentDefaultPeriod;
                }
                
                bool[] periodMatchs = new bool[3];
                bool needSelectedFirst = true;
                // Codes are sorted descending, so the newest period comes first and is the one
                // selected when no candidate matches.
                IOrderedEnumerable<IDataRow> orderByPeriodRows = allDataRows.OrderByDescending(c => c.EntityKeyData);
                // The base version only converts the rows; a subclass can add extra rows to the
                // list here.
                IList<TaskSelectRows> allPeriodRows = GetAllPeriodRows(currentTask, orderByPeriodRows);

                StringBuilder periodBuilder = new StringBuilder(200);
                int allDataRowsCount = allPeriodRows.Count;
                for (int i = 0; i < allDataRowsCount; i++)
                {
                    var rows = allPeriodRows[i];
                    string periodCode = rows.Code;
                    // Only codes from FromPeriod to ToPeriod inclusive, by string comparison,
                    // become options.
                    if (periodCode.CompareTo(currentTask.FromPeriod) >= 0 && periodCode.CompareTo(currentTask.ToPeriod) <= 0)
                    {
                        bool hasSetDefault = false;
                        bExistValidPeriod = true; //增加时期是否由有效的值标志
                        // The loop stops at the first candidate already matched. Once candidate 0
                        // has matched, later rows test nothing; after a lower-priority match, only
                        // the higher-priority candidates are still tested.
                        for (int j = 0; j < defaultPeriodCount && !periodMatchs[j]; j++)
                        {
                            if (periodConditions[j] == periodCode)
                            {
                                periodMatchs[j] = true;
                                // Only candidate 0 is selected inline. A match on a later
                                // candidate is just recorded, because a higher-priority candidate
                                // may still match a later row, so selection waits until after the
                                // loop.
                                if (j != 0)
                                {
                                    break;
                                }
                                periodBuilder.Append("<option ").Append("tag='").Append(rows.NameValueSet).Append("' selected='selected' value='").Append(periodCode).Append("'>").Append(rows.Title).Append("</option>");
                                needSelectedFirst = false;
                                hasSetDefault = true;
                                break;
                            }
                        }

                        if (!hasSetDefault)
                        {
                            periodBuilder.Append("<option ").Append("tag='").Append(rows.NameValueSet).Append("' value='").Append(periodCode).Append("'>").Append(rows.Title).Append("</option>");
                        }
                    }
                }

                // needSelectedFirst is still true when candidate 0 matched no row. The
                // lowest-index recorded match from 1 up is then selected.
                if (needSelectedFirst)
                {
                    int matchIndex = 1;
                    for (; matchIndex < defaultPeriodCount; matchIndex++)
                    {
                        if (periodMatchs[matchIndex])
                        {
                            string valueCondition = "'" + periodConditions[matchIndex] + "'";
                            // Example: candidate "P5" matched, so "value='P5'>" becomes
                            // "value='P5' selected='selected' >" in the finished HTML.
                            periodString = periodBuilder.ToString().Replace(valueCondition, valueCondition + " selected='selected' ");
                            break;
                        }
                    }

                    // When no candidate matched, the newest valid option is selected by the
                    // index-8 insert. With no valid option periodString stays empty.
                    if (matchIndex == defaultPeriodCount)
                    {
                        if (bExistValidPeriod)
                        {
                            periodString = periodBuilder.Insert(8, " selected='selected' ").ToString();
                        }
                    }
                }
                else
                {
                    periodString = periodBuilder.ToString();
                }
            }

            // 当任务为空或发布期间里没有时期或当前环境变量里面获取的时期不存在时期范围内时，当前任务的时期项为 空
            if (string.IsNullOrEmpty(periodString))
            {
                // A blank result becomes a single space rather than an empty string.
                periodString = " ";
            }
        }

        /// <summary>
        /// Gets all period rows.
        /// </summary>
        /// <returns>All period rows.</returns>
        /// <param name="currentTask">Current task.</param>
        /// <param name="orderRows">Order rows.</param>
        protected virtual IList<TaskSelectRows> GetAllPeriodRows(TaskDefine currentTask, IOrderedEnumerable<IDataRow> orderRows)
        {
            // A null first argument means no extra rows go before the period rows.
            return TaskSelectRows.CombineRows(null, orderRows);
        }

        /// <summary>
        /// Filters the tasks.
        /// </summary>
        /// <param name="taskDefines">Task defines.</param>
        protected virtual IList<TaskDefine> FilterTasks(IList<TaskDefine> taskDefines)
        {
            // FilterTask edits the list in place, so the returned list is the same object that was
            // passed in.
            FilterTask(taskDefines);
            return taskDefines;
        }

        /// <summary>
        /// 首次加载时候依据默认条件获取所有任务
        /// </summary>
        private void GetAllTaskInfo(out string taskString, out string taskGroupString, out TaskDefine defaultTask)
        {
            IList<TaskDefine> allTasks = EntityUtil.GetAllTasksGroup(Context);
            // Unlike GetTasksByGroup, this path uses the returned list, so an override that
            // returns a new list takes effect here.
            allTasks = FilterTasks(allTasks);
            defaultTask = null;
            // With no tasks both strings are empty and defaultTask stays null, which makes
            // LoadTask set the "Empty" marker.
            if (allTasks.Count == 0)
            {
                taskString = string.Empty;
                taskGroupString = string.Empty;
                return;
            }
            StringBuilder taskBulider = new StringBuilder(250);
            StringBuilder taskGroupBuilder = new StringBuilder();
            // Group names come from Provider.TaskGroupName when set, otherwise from the tasks
            // themselves.
            HashSet<string> allTaskGroups = GetAllTaskGroups(allTasks);

            int defaultTaskId;
            string defaultTaskGroupName = null;
            GetDefaultOptions(allTasks, allTaskGroups, out defaultTask, out defaultTaskId, out defaultTaskGroupName);

            // On first load only the default group's tasks are listed, matching the group option
            // marked selected.
            BuildTaskString(taskBulider, allTasks, defaultTaskId, defaultTaskGroupName);
            BuildTaskGroupString(taskGroupBuilder, allTaskGroups, defaultTaskGroupName);
            taskGroupString = taskGroupBuilder.ToString();
            taskString = taskBulider.ToString();
        }

        private static void BuildTaskString(StringBuilder taskBulider, IList<TaskDefine> allTasks, int defaultTaskId, string defaultTaskGroupName)
        {

            for (int i = allTasks.Count, i2 = 0; i2 < i; i2++)
            {
                TaskDefine td = allTasks[i2];
                // Group names are compared exactly, so tasks are listed only when their GroupName
                // equals the default task's raw group name.
                if (td.GroupName == defaultTaskGroupName)
                {
                    if (td.ID == defaultTaskId)
                    {
                        taskBulider.Append("<option selected='selected' value='").Append(td.ID).Append("'>").Append(td.Title).Append("</option>");
                    }
                    else
                    {
                        taskBulider.Append("<option value='").Append(td.ID).Append("'>").Append(td.Title).Append("</option>");
                    }
                }
            }
        }

        private static void BuildTaskGroupString(StringBuilder taskGroupBuilder, HashSet<string> taskGroups, string defaultTaskGroupName)
        {
            foreach (var group in taskGroups)
            {
                // Null, empty and "UngroupedTask" names all show as "未分组", while the selected
                // check below uses the raw name.
                var displayGroupName = string.IsNullOrEmpty(group) || group == "UngroupedTask" ? "未分组" : group;
                if (group == defaultTaskGroupName)
                {
                    taskGroupBuilder.Append("<option selected='selected'>").Append(displayGroupName).Append("</option>");
                }
                else
                {
                    taskGroupBuilder.Append("<option>").Append(displayGroupName).Append("</option>");
                }
            }
        }

        /// <summary>
        /// 获取所有任务组
        /// </summary>
        /// <param name="allTasks">所有任务列表</param>
        /// <returns>所有任务组列表</returns>
        private HashSet<string> GetAllTaskGroups(IList<TaskDefine> allTasks)
        {
            // The set removes duplicate group names and may hold null for tasks without a group.
            // HashSet enumeration order is not specified, so the group options need not follow the
            // task order.
            HashSet<string> allTaskGroups = new HashSet<string>();
            string[] taskGroupFilterNames = GetFilterGroupNames();
            // After this step a filter entry "UngroupedTask" is an empty string, which matches
            // tasks whose GroupName is empty.
            taskGroupFilterNames = ReplaceUnGroupString(taskGroupFilterNames);
            
            if (taskGroupFilterNames.Length == 0)
            {
                for (int i = 0; i < allTasks.Count; i++)
                {
                    allTaskGroups.Add(allTasks[i].GroupName);
                }
            }
            else
            {
                foreach (var name in taskGroupFilterNames)
                {
                    // Filter names are added even when no task has that group; GetDefaultOptions
                    // only considers tasks whose group is in the set.
                    allTaskGroups.Add(name);
                }
            }
            return allTaskGroups;
        }

        /// <summary>
        /// The array is changed in place and returned; null and empty arrays come back as they are.
        /// </summary>
        private static string[] ReplaceUnGroupString(string[] groups)
        {
            if (groups == null || groups.Length == 0)
            {
                return groups;
            }
            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i] == "UngroupedTask")
                {
                    groups[i] = string.Empty;
                }
            }
            return groups;
        }

        /// <summary>
        /// 获取需要过滤显示的组，默认没有过滤
        /// </summary>
        protected virtual string[] GetFilterGroupNames()
        {
            if (string.IsNullOrEmpty(Provider.TaskGroupName))
            {
                return new string[0];
            }
            else
            {
                // Example: "A;UngroupedTask" splits into ["A", "UngroupedTask"], which
                // ReplaceUnGroupString then turns into ["A", ""].
                return Provider.TaskGroupName.Split(';');
            }
        }

        /// <summary>
        /// 获取初始界面的默认值
        /// </summary>
        /// <param name="allTasks"></param>
        /// <param name="allTaskGroups"></param>
        /// <param name="defaultTask"></param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultTaskGroupName"></param>
        private void GetDefaultOptions(IList<TaskDefine> allTasks, HashSet<string> allTaskGroups, out TaskDefine defaultTask, out int defaultTaskId, out string defaultTaskGroupName)
        {
            // Index 0 also serves as the "not yet set" marker. The first task in the group set
            // becomes the fallback unless the remembered task is found. If no task belongs to the
            // set, the first task overall is chosen.
            int defaultTaskIndex = 0;
            defaultTaskId = GetDefaultTaskId();

            for (int i = 0; i < allTasks.Count; i++)
            {
                if (allTaskGroups.Contains(allTasks[i].GroupName))
                {
                    if (allTasks[i].ID == defaultTaskId)
                    {
                        defaultTaskIndex = i;
                        break;
                    }
                    else if (defaultTaskIndex == 0)
                    {
                        defaultTaskIndex = i;
                    }
                }
            }
            defaultTask = allTasks[defaultTaskIndex];
            // defaultTaskId is overwritten with the chosen task's ID so BuildTaskString marks
            // exactly that task, even when the remembered ID was not found.
            defaultTaskId = defaultTask.ID;
            defaultTaskGroupName = defaultTask.GroupName;
        }
        
        /// <summary>
        /// 检查任务选择结果
        /// </summary>
        protected virtual bool CheckTaskSelectResult(out string errorMsg)
        {
            JsonObject json = (JsonObject)Provider.AllSelectInfo;
            // The JSON must hold TaskID as an integer; a failed cast throws, which Submit's catch
            // turns into an AlertMessage.
            int taskId = (int)json["TaskID"];
            string periodId = null;
            errorMsg = string.Empty;
            if (taskId <= 0)
            {
                errorMsg = "请选择任务！";
                return false;
            }
            // A period is required only when the task has a period table, as worked out in
            // GetPeriodByTask.
            if (Provider.HasPeriodTable)
            {
                periodId = (string)json["PeriodID"];
                if (string.IsNullOrEmpty(periodId))
                {
                    errorMsg = "请选择时期！";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 过滤任务列表，去除无效的任务
        /// </summary>
        private void FilterTask(IList<TaskDefine> tasks)
        {
            // UnKnownTask means no filtering by task type.
            if (Provider.TaskType == TaskType.UnKnownTask)
            {
                return;
            }

            // Tasks are kept only when UseAnal matches: true for analyze tasks, false for every
            // other known type.
            var expectTaskType = Provider.TaskType == TaskType.AnalyzeTask;
            // i advances only when nothing is removed, so RemoveAt does not skip the element that
            // moves into slot i.
            for (int i = 0; i < tasks.Count; )
            {
                if (tasks[i].UseAnal != expectTaskType)
                {
                    tasks.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Call when the user submit this model.
        /// </summary>
        public void Submit()
        {
            Submit(true);
        }

        public virtual void Submit(bool isSaveGlobalTaskPeriod)
        {
            // The cast runs before the try, so a failure here is not turned into an AlertMessage.
            JsonObject json = (JsonObject)Provider.AllSelectInfo;
            try
            {
                string errorMsg = string.Empty;
                // When validation fails, the message is shown and nothing is stored or sent.
                if (!CheckTaskSelectResult(out errorMsg))
                {
                    Provider.AlertMessage = errorMsg;
                    return;
                }
                int taskId = (int)json["TaskID"];
                string periodEntityInfo = null;
                string dataAreaSelectedId = (string)json["DataAreaID"];
                string taskTitile = (string)json["TaskTitle"];
                // Storing TaskId makes GetDefaultTaskId return this task on later loads instead of
                // the profile value.
                Provider.TaskId = taskId.ToString();

                bool hasPeriodTab = Provider.HasPeriodTable;
                // These IDs are parsed from the strings GetPeriodByTask stored, and only when a
                // period table exists.
                int? periodViewId = hasPeriodTab ? (int?)int.Parse(Provider.PeriodViewId) : null;
                int? periodTableId = hasPeriodTab ? (int?)int.Parse(Provider.PeriodTableId) : null;
                string periodSelectInfo = null;
                string periodTitle = null;
                // 返回： 任务ID，任务名称，时期接口，时期维度关键字段，第三维度关键字段，同时将Ctx添加当前任务、时间、第三级维度
                if (hasPeriodTab)
                {
                    periodEntityInfo = (string)json["PeriodID"];
                    // The submitted period and data area become the top-priority defaults the next
                    // time the lists are built.
                    Provider.PeriodKeyData = periodEntityInfo;
                    periodSelectInfo = (string)json["PeriodSelectedInfo"];
                    periodTitle = (string)json["PeriodTitle"];
                }
                string dataAreaEntityInfo = dataAreaSelectedId;

                string dataAreaTitle = (string)json["DataAreaTitle"];
                Provider.DataAreaCode = dataAreaEntityInfo;
                // The last argument is true except when the submitted task equals BeforeTask; in
                // that case it is true only if Provider.IsOnLoad is the string "true".
                MSGTaskSelect msgTaskSelect = new MSGTaskSelect(taskId, taskTitile,
                    hasPeriodTab, periodViewId, periodTableId, periodEntityInfo, periodSelectInfo, periodTitle,
                    dataAreaEntityInfo, dataAreaTitle,
                    //修改员工任务判断时，为了过滤离职人员不自动加载任务而添加此方法，去掉判断会绑定所有员工上的批操作任务
                    taskId == Provider.BeforeTask ? Provider.IsOnLoad == "true" : true);

                // Null parts concatenate as empty text, so a task without periods gives, for
                // example, "12&Sales&&&Save".
                var detail = taskId + "&" + taskTitile + "&" + periodEntityInfo + "&" + periodTitle + "&" + json["Op"];
                RefreshStatus(null, new string[] { detail });

                // The base version sends the message and ignores the JSON; overrides get it for
                // extra handling.
                SendTaskSelectMessage(msgTaskSelect, json);

                //设置版本
                if (hasPeriodTab)
                {
                    // The period key is escaped for a JavaScript string literal before it is
                    // placed inside the quoted setVersion call.
                    Domain.AfterScript += "window.entitysdata.setVersion('" + HttpUtility.JavaScriptStringEncode(periodEntityInfo) + "');";
                }

                if (isSaveGlobalTaskPeriod)
                {
                    var currentTask = new TaskSelect.CurrentTask
                    {
                        TaskId = taskId,
                        PeriodCode = periodEntityInfo,
                        DataAreaCode = dataAreaEntityInfo
                    };
                    // The global current-task store gets the task, period and data area; callers
                    // of Submit(false) skip this.
                    CurrentTaskOperators.GetInstance().SaveCurrentTask(Context, currentTask);
                }

                // With IsMemory the full selection is kept in the session; otherwise the session
                // entry is reset to null, which GetTaskSession then reports as absent.
                if (Provider.IsMemory)
                {
                    TaskSessionClass TsSession = new TaskSessionClass();
                    TsSession.TaskSessionId = taskId;
                    TsSession.PeriodSession = periodEntityInfo;
                    TsSession.DataAreaSession = dataAreaEntityInfo;
                    TsSession.HasPeriodTable = hasPeriodTab;
                    TsSession.PeriodViewId = periodViewId;
                    TsSession.PeriodTableId = periodTableId;
                    TsSession.PeriodEntitySelectInfo = periodSelectInfo;
                    TsSession.TaskTitle = taskTitile;
                    TsSession.PeriodTitle = periodTitle;
                    TsSession.DataAreaTitle = dataAreaTitle;
                    TaskSessionClass.SetTaskSession(TsSession);
                }
                else
                {
                    TaskSessionClass TsSession = null;
                    TaskSessionClass.SetTaskSession(TsSession);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an alert. Provider values written before the failure, such
                // as TaskId, remain set.
                Provider.AlertMessage = ex.Message;
            }
        }

        protected virtual void SendTaskSelectMessage(MSGTaskSelect msgTaskSelect, JsonObject args)
        {
            SendMessage(msgTaskSelect);
        }

        protected virtual int GetDefaultTaskId()
        {
            // The provider is looked up by ModelName in Domain, not taken from this model's own
            // Provider.
            var provider = (ITaskSelectProvider)Domain[ModelName].Provider;
            if (string.IsNullOrEmpty(provider.TaskId))
            {
                // With no remembered task the profile's task ID is used.
                return CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context);
            }

            // A non-numeric stored TaskId makes int.Parse throw.
            return int.Parse(provider.TaskId);
        }
       
    }

    /// <summary>
    /// A view model which model the Code of JcEntity table data rows.
    /// </summary>
    public class TaskSelectRows
    {
        /// <summary>
        /// 数据行的值
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// 数据行的编码
        /// </summary>
        public string NameValueSet { get; private set; }

        /// <summary>
        /// 数据行的显示标题
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// 构建时期实体行
        /// </summary>
        public TaskSelectRows(string code, string nameValueSet, string title)
        {
            Code = code;
            NameValueSet = nameValueSet;
            Title = title;
        }

        /// <summary>
        /// 合并行列表
        /// </summary>
        /// <param name="taskSelectRows"></param>
        /// <param name="dataRows"></param>
        public static IList<TaskSelectRows> CombineRows(ICollection<TaskSelectRows> taskSelectRows, IOrderedEnumerable<IDataRow> dataRows)
        {
            // Rows from taskSelectRows come first, followed by one row per data row in the given
            // order; a null argument counts as an empty sequence.
            List<TaskSelectRows> list = new List<TaskSelectRows>(10);
            List<TaskSelectRows> periodSelectRows = null;
            if (taskSelectRows == null)
            {
                taskSelectRows = new List<TaskSelectRows>();
            }
            if (dataRows == null)
            {
                periodSelectRows = new List<TaskSelectRows>();
            }
            else
            {
                periodSelectRows = new List<TaskSelectRows>(10);
                foreach (IDataRow row in dataRows)
                {
                    // EntityKeyData becomes Code (the option value and range key),
                    // EntitySelectInfo becomes NameValueSet (the option's tag attribute), and
                    // Title becomes the option text.
                    periodSelectRows.Add(new TaskSelectRows(row.EntityKeyData, row.EntitySelectInfo, row.Title));
                }
            }
            list.AddRange(taskSelectRows);
            list.AddRange(periodSelectRows);
            return list;
        }
    }

    /// <summary>
    /// Closes the generic base over ITaskSelectProvider so the model can be used without its own
    /// provider type.
    /// </summary>
    [Model]
    public class TaskSelectModel : TaskSelectModelBase<ITaskSelectProvider>
    {
        /// <summary>
        /// 构造任务选择模型
        /// </summary>
        public TaskSelectModel(string name, ScopeCode scope) : base(name, scope)
        {
        }
    }

    /// <summary>
    /// Holds a task name and a period name as settable properties.
    /// </summary>
    public class TaskSelectMessage
    {
        public TaskSelectMessage(string taskName, string periodName)
        {
            TaskName = taskName;
            PeriodName = periodName;
        }

        public string TaskName { get; set; }
        public string PeriodName { get; set; }
    }

    /// <summary>
    /// Snapshot of a submitted selection, stored in the HTTP session under the key "TaskSession" by
    /// Submit when IsMemory is set.
    /// </summary>
    public class TaskSessionClass
    {
        public int TaskSessionId { get; set; }
        public string PeriodSession { get; set; }
        public string DataAreaSession { get; set; }
        public bool HasPeriodTable { get; set; }
        public int? PeriodViewId { get; set; }
        public int? PeriodTableId { get; set; }
        public string PeriodEntitySelectInfo { get; set; }
        public string TaskTitle { get; set; }
        public string PeriodTitle { get; set; }
        public string DataAreaTitle { get; set; }

        public long LastestDate
        {
            get
            {
                // Each read queries the period end date again and packs it with DateTime.ToBinary
                // into a long.
                return GetLastestDate(TaskSessionId, PeriodSession).ToBinary();
            }
        }

        //利用当前任务的时期数据表中的结束日期
        public DateTime GetLastestDate(int taskId, string period)
        {
            // The current time is the fallback when the task has no period table.
            var d = DateTime.Now;
            if (HasPeriodTable)
            {
                // Uses the end date of the period duration defined for this task and period code.
                d = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            }
            return d;
        }

        public static TaskSessionClass GetTaskSession()
        {
            TaskSessionClass m_Ts = null;
            // Returns null when no snapshot is stored; an object of another type under the key
            // makes the cast throw.
            if (HttpContext.Current.Session["TaskSession"] != null)
            {
                m_Ts = (TaskSessionClass)HttpContext.Current.Session["TaskSession"];
            }
            else
            {
                m_Ts = null;
            }
            return m_Ts;
        }

        public static void SetTaskSession(TaskSessionClass tasksessionclass)
        {
            // Passing null stores null, which GetTaskSession reports as no snapshot.
            HttpContext.Current.Session["TaskSession"] = tasksessionclass;
        }
    }

}

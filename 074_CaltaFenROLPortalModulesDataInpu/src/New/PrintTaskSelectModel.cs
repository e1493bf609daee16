/*
 * Drives a selector that picks a task, a period and a data area before printing. `Load` registers
 * `TaskChanged` as a listener under "PrintTaskSelectModel". `Init` and the "TaskChanged" action
 * send `MSGTaskDDChanged` messages under that same name. The listener fills the period list and
 * the data-area list for the task carried in the message. `Init` and "TaskGroupChanged" build the
 * task and group lists. Each default is chosen from the value already in the provider first, then
 * from the user's saved profile, then from the first list entry. `Submit` packs the choices into a
 * `TaskInfo` in the provider and writes task, period and data area back to the profile that later
 * defaults read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin.New
{
    public class PrintTaskSelectModel : Model
    {
        /// <summary>
        /// Created once per instance. `Init` uses it only to list the print template groups.
        /// </summary>
        private readonly IPrintTempletRunTimeController _runtime =
            PrintTempletManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// These statics are shared by every instance in the process; TaskChanged writes them, so
        /// they hold whatever task was last changed, by any user.
        /// </summary>
        public static bool HasPeriodTable;
        /// <summary>
        /// Both IDs are held as strings, and both are null when the last changed task has no period
        /// view.
        /// </summary>
        public static string PeriodViewId;
        public static string PeriodTableId;
        /// <summary>
        /// Profile section holding the user's last submitted task ID. `SaveTaskToProfile` writes it
        /// and `GetTaskFromProfile` reads it.
        /// </summary>
        public const string DefaultTaskProfileSection = "entitymanage_task_default";

        public override void Load()
        {
            base.Load();
            // The listener is registered under the same name that `Init` and the "TaskChanged"
            // action send to.
            RegMessageListener("PrintTaskSelectModel", new MessageListener(TaskChanged));
        }

        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    Init();
                    break;
                case "TaskChanged":
                    // The `SelectedIndex` of the incoming item list is passed directly as the task
                    // ID to `QueryTaskDefine`.
                    var taskChange = (ListItems)Provider["TaskChange"];
                    var taskId = taskChange.SelectedIndex;

                    var runtimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    var curTask = runtimeView.QueryTaskDefine(taskId);
                    var periodView = EntityUtil.GetPeriodEntityView(Context, curTask);
                    // The message carries the task and its period view. `TaskChanged` then
                    // rebuilds the period and data-area lists from it.
                    SendMessage("PrintTaskSelectModel", new MSGTaskDDChanged(curTask, periodView));
                    break;
                case "Submit":
                    Submit();
                    break;
                case "TaskGroupChanged":
                    TaskGroupChanged();
                    break;

            }
        }


        /// <summary>
        /// Keeps only the tasks whose `GroupName` equals the selected group. The label "无分组" ("no
        /// group") is mapped back to an empty name, since `Init` shows that label for tasks without
        /// a group.
        /// </summary>
        private void TaskGroupChanged()
        {
            if (Provider["TaskGroup"] != null)
            {
                IList<TaskDefine> listAll = EntityUtil.GetAllTasksGroup(Context);
                // With no tasks at all, "TaskItems" is left unchanged.
                if (listAll.Count == 0)
                {
                    return;
                }
                IList<TaskDefine> list = new List<TaskDefine>();

                var groupName = Provider["TaskGroup"].ToString();
                if (groupName == "无分组")
                {
                    groupName = "";
                }
                foreach (var temp in listAll)
                {
                    if (temp.GroupName == groupName)
                    {
                        list.Add(temp);
                    }
                }
                // The default task within the group comes from the provider's "TaskId", then the
                // profile, then the group's first task.
                var curTask = getDefaultTaskGroupDefineSelect(list);
                {
                    var taskChange = new ListItems();
                    taskChange.Items = new List<string>();
                    taskChange.Id = new List<int>();
                    foreach (var td in list)
                    {
                        taskChange.Items.Add(td.Title);
                        taskChange.Id.Add(td.ID);
                    }
                    // `SelectedIndex` is the chosen task's position in the ID list, not its ID.
                    // For example, with IDs [12, 7, 30] and task 7 chosen it is 1.
                    taskChange.SelectedIndex = taskChange.Id.IndexOf(curTask.ID);
                    Provider["TaskItems"] = taskChange;
                }
            }
        }

        /// <summary>
        /// Tries three sources in order: the task whose ID, as a string, equals the provider's
        /// "TaskId"; the task saved in the profile; the first task. Only an empty list yields null.
        /// </summary>
        private TaskDefine getDefaultTaskGroupDefineSelect(IList<TaskDefine> tasks)
        {
            if (tasks.Count == 0)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(Provider["TaskId"].ToString()))
            {
                for (var i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (task.ID.ToString() == Provider["TaskId"].ToString())
                    {
                        return task;
                    }

                }
            }
            var defaultTaskId = GetTaskFromProfile(Context);
            // `GetTaskFromProfile` returns -1 when nothing is stored, so the profile search is
            // skipped in that case.
            if (defaultTaskId >= 0)
            {
                for (var i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (task.ID == defaultTaskId)
                    {
                        return task;
                    }
                }
            }

            return tasks[0];
        }


        /// <summary>
        /// Reads the selections from the provider, stores a `TaskInfo`, and saves the choices to
        /// the profile. Any exception ends the method without a message.
        /// </summary>
        private void Submit()
        {
            try
            {
                ListItems taskChange = (ListItems)Provider["TaskChange"];
                var taskId = taskChange.SelectedIndex;
                // "TaskId" is stored as a string. The default pickers later compare it against
                // `ID.ToString()`.
                Provider["TaskId"] = taskId.ToString();
                var taskTitle = taskChange.Value;

                var submitTask = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).QueryTaskDefine(taskId);
                var submitPeriodView = EntityUtil.GetPeriodEntityView(Context, submitTask);
                var hasPeriodTable = submitPeriodView != null;
                // The IDs come from the submitted task's period view; with no period table they
                // stay 0 and the period fields stay null.
                var periodViewId = hasPeriodTable ? Convert.ToInt32(submitPeriodView.ID) : 0;
                var periodTableId = hasPeriodTable ? Convert.ToInt32(submitPeriodView.TableID) : 0;
                string periodKeyData = null;
                string periodEntitySelectInfo = null;
                string periodTitle = null;

                // The data-area code and title are read every time. The three period values are
                // read only when the task has a period table.
                var dataAreaCode = Provider["DataAreaCode"].ToString();
                var dataAreaTitle = Provider["DataAreaTitle"].ToString();
                if (hasPeriodTable)
                {
                    periodKeyData = Provider["PeriodKeyData"].ToString();
                    periodEntitySelectInfo = Provider["PeriodEntitySelectInfo"].ToString();
                    periodTitle = Provider["PeriodTitle"].ToString();
                }
                // The last argument is the ID of the task's default entity view.
                var ss = new CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo(taskId, taskTitle, hasPeriodTable, periodViewId,
                    periodTableId, periodKeyData, periodEntitySelectInfo, periodTitle, dataAreaCode, dataAreaTitle,
                    EntityUtil.GetDefaultEntityView(Context, taskId).ID);
                Provider["TaskSelectInfo"] = ss;

                // Saves the task and the data area every time, and the period only when the task
                // has a period table. These are the values that `GetTaskFromProfile`,
                // `GetPeriodFromProfile` and `GetDataAreaFromProfile` return next time.
                PrintTaskSelectModel.SaveTaskToProfile(Context, taskId);
                if (hasPeriodTable)
                {
                    PrintTaskSelectModel.SavePeriodToProfile(Context, taskId, periodKeyData);
                }
                PrintTaskSelectModel.SaveDataAreaToProfile(Context, taskId, dataAreaCode);
            }
            catch (Exception)
            {
                // Steps that ran before the failure stay in effect. For example, "TaskId" may
                // already be updated while "TaskSelectInfo" is not.
                return;
            }
        }


        /// <summary>
        /// Message listener. It first sets the shared statics from the message. Only when the task
        /// has a period view does it rebuild "PeriodItems" and "DataAreaItems". Without one, both
        /// lists keep their previous values.
        /// </summary>
        private void TaskChanged(string modelName, object msg)
        {
            var curTaskDD = (MSGTaskDDChanged)msg;
            HasPeriodTable = curTaskDD.PeriodViewDefine != null;
            PeriodViewId = curTaskDD.PeriodViewDefine == null ? null : curTaskDD.PeriodViewDefine.ID.ToString();
            PeriodTableId = curTaskDD.PeriodViewDefine == null
                ? null
                : curTaskDD.PeriodViewDefine.TableID.ToString();
            if (curTaskDD.PeriodViewDefine != null)
            {
                // Period entities are queried as of the current time.
                var entityQuery = EntityUtil.NewEntityQuery(Context, curTaskDD.PeriodViewDefine, DateTime.Now);
                IEntityTable table = entityQuery.ExecuteReader(Context);
                var allRows = table.GetAllRows();
                if (allRows.Count == 0)
                {
                    // With no period rows, the method returns before the data-area list is built
                    // as well.
                    return;
                }
                // The descending order by key is used only to choose the default. The displayed
                // list keeps the order the query returned.
                var orderedAllRows = allRows.OrderByDescending(c => c.EntityKeyData);
                // The final fallback in `_GetDefaultPeriod` takes the first row of this ordering,
                // which is the row with the greatest key.
                var defaultPeriodIRow = _GetDefaultPeriod(curTaskDD.CurrentTask, orderedAllRows);
                {
                    var periodDate = new ListItems();
                    periodDate.Items = new List<string>();
                    periodDate.KeyData = new List<string>();
                    periodDate.EntitySelectInfo = new List<string>();
                    foreach (var iRow in allRows)
                    {
                        periodDate.Items.Add(iRow.RowCaption);
                        periodDate.KeyData.Add(iRow.EntityKeyData);
                        periodDate.EntitySelectInfo.Add(iRow.EntitySelectInfo);
                    }
                    // The selection is found by caption, so when two rows share a caption the
                    // first in list order is selected.
                    periodDate.SelectedIndex = periodDate.Items.IndexOf(defaultPeriodIRow.RowCaption);
                    Provider["PeriodItems"] = periodDate;
                }
                IList<DataAreaDefine> dataAreaDefines = EntityUtil.GetAllActiveDataAreas(Context);

                // The default data area comes from the provider's "DataAreaCode", then the profile
                // entry for this task, then the first active area.
                var curArea = getDefaultDataAreaDefine(curTaskDD.CurrentTask, dataAreaDefines);

                {
                    var dataArea = new ListItems();
                    dataArea.Items = new List<string>();
                    dataArea.Code = new List<string>();

                    foreach (var curDataArea in dataAreaDefines)
                    {
                        dataArea.Items.Add(curDataArea.Title);
                        dataArea.Code.Add(curDataArea.Code);
                    }
                    // curArea is null when there are no active data areas, and then nothing is
                    // selected.
                    dataArea.SelectedIndex = curArea == null ? -1 : dataArea.Items.IndexOf(curArea.Title);
                    Provider["DataAreaItems"] = dataArea;
                }
            }            
        }


        /// <summary>
        /// Lists the template groups and builds one entry per distinct group name. If there are
        /// tasks, it picks the default task and sends the change message so the period and
        /// data-area lists are filled. It then publishes the task list and the group list, each
        /// with its default selected.
        /// </summary>
        private void Init()
        {
            Provider["PrintTempletGroup"] = _runtime.GetAllPrintTempletGroup();
            var task = EntityUtil.GetAllTasks(Context);

            IList<TaskDefine> taskGroup = new List<TaskDefine>();
            bool flag = false;
            foreach (var temp in task)
            {
                // The first task is always kept. Each later task is kept only if no kept task has
                // the same group name. For example, tasks A(g1), B(g2), C(g1) give [A, B].
                if (taskGroup != null && taskGroup.Count > 0)
                {
                    flag = false;
                    foreach (var tempChild in taskGroup)
                    {
                        if (temp.GroupName == tempChild.GroupName)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        taskGroup.Add(temp);
                    }
                }
                else
                {
                    taskGroup.Add(temp);
                }
            }
            if (task.Count == 0)
            {
                // With no tasks, only "PrintTempletGroup" has been set by this point, and no
                // message is sent.
                return;
            }
            // The message is sent before the lists are built, so the period and data-area lists
            // follow this same default task.
            var curTask = getDefaultTaskDefine(task);
            var periodView = EntityUtil.GetPeriodEntityView(Context, curTask);
            SendMessage("PrintTaskSelectModel", new MSGTaskDDChanged(curTask, periodView));

            if (task.Count == 0)
            {
                return;
            }
            {
                {
                    var taskChange = new ListItems();
                    taskChange.Items = new List<string>();
                    taskChange.Id = new List<int>();
                    foreach (var td in task)
                    {
                        taskChange.Items.Add(td.Title);
                        taskChange.Id.Add(td.ID);
                    }
                    taskChange.SelectedIndex = taskChange.Id.IndexOf(curTask.ID);
                    Provider["TaskItems"] = taskChange;
                }

                // The default group entry is the kept task that shares the default task's group
                // name.
                var curTaskGroup = getDefaultTaskGroupDefine(taskGroup, curTask.ID);//最默认的taskgroup
                {
                    var taskGroups = new ListItems();
                    taskGroups.Items = new List<string>();
                    taskGroups.Id = new List<int>();
                    for (var i = 0; i < taskGroup.Count;i++ )
                    {
                        var td = taskGroup[i];
                        // An empty or null group name is shown as "无分组" ("no group").
                        // `TaskGroupChanged` maps that label back to an empty name.
                        if (string.IsNullOrEmpty(td.GroupName))
                        {
                            taskGroups.Items.Add("无分组");
                            // Each group entry's ID is the ID of the task kept for that group,
                            // which is how `curTaskGroup.ID` locates the selection.
                            taskGroups.Id.Add(td.ID);
                        }
                        else
                        {
                            taskGroups.Items.Add(td.GroupName);
                            taskGroups.Id.Add(td.ID);
                        }
                    }
                    taskGroups.SelectedIndex = taskGroups.Id.IndexOf(curTaskGroup.ID);
                    Provider["TaskGroupItems"] = taskGroups;
                }


            }
        }

        /// <summary>
        /// For a nonzero task ID, it returns the first entry whose group name matches that task's
        /// group. Otherwise it returns the profile's task, but only if that task is itself one of
        /// the entries. Failing both, it returns the first entry.
        /// </summary>
        private TaskDefine getDefaultTaskGroupDefine(IList<TaskDefine> tasks, int taskId)
        {
            if (tasks.Count == 0)
            {
                return null;
            }
            if (taskId != 0)
            {
                var defaultTask = EntityUtil.QueryTaskDefine(Context, Convert.ToInt32(taskId));
                if (defaultTask != null)
                {
                    for (var i = 0; i < tasks.Count; i++)
                    {
                        var task = tasks[i];
                        if (task.GroupName == defaultTask.GroupName)
                        {
                            return task;
                        }

                    }
                }
            }
            var defaultTaskId1 = GetTaskFromProfile(Context);
            if (defaultTaskId1 >= 0)
            {
                for (var i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (task.ID == defaultTaskId1)
                    {
                        return task;
                    }
                }
            }

            return tasks[0];
        }

        /// <summary>
        /// Same preference order as `getDefaultTaskGroupDefineSelect`: the provider's "TaskId",
        /// then the profile's task, then the first task.
        /// </summary>
        private TaskDefine getDefaultTaskDefine(IList<TaskDefine> tasks)
        {
            if (tasks.Count == 0)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(Provider["TaskId"].ToString()))
            {
                for (var i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (task.ID.ToString() == Provider["TaskId"].ToString())
                    {
                        return task;
                    }
                    
                }
            }
            var defaultTaskId = GetTaskFromProfile(Context);
            if (defaultTaskId >= 0)
            {
                for (var i = 0; i < tasks.Count; i++)
                {
                    var task = tasks[i];
                    if (task.ID == defaultTaskId)
                    {
                        return task;
                    }
                }
            }

            return tasks[0];
        }

        /// <summary>
        /// Tries four sources in order: the row whose key equals the provider's "PeriodKeyData";
        /// the key saved in the profile for this task when the period view mode is "RememberLast";
        /// the system default period key for the task; and the first row of the given sequence.
        /// </summary>
        private IDataRow _GetDefaultPeriod(TaskDefine task, IEnumerable<IDataRow> allRows)
        {
            if (allRows.Count() == 0)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(Provider["PeriodKeyData"].ToString()))
            {
                var arows = allRows.Where(aRow => aRow.EntityKeyData == Provider["PeriodKeyData"].ToString());
                var rows =new List<IDataRow>();
                foreach (var row in allRows)
                {
                    if (row.EntityKeyData == Provider["PeriodKeyData"].ToString())
                    {
                        rows.Add(row);
                    }
                }
                // On any match the first matching row is returned, otherwise the search moves on
                // to the later sources.
                if (arows.Count() > 0)
                {
                    return arows.ElementAt(0);
                }
            }
            if (EntityTreeSystemOption.PeriodViewMode == "RememberLast")
            {
                var periodEntityKeyDataInProfile = GetPeriodFromProfile(Context, task.ID);
                if (periodEntityKeyDataInProfile != null)
                {
                    var valueList = allRows.Where(aRow => aRow.EntityKeyData == periodEntityKeyDataInProfile);
                    if (valueList.Count() > 0)
                    {
                        return valueList.ElementAt(0);
                    }
                }
            }
            // The default period key is computed from the period type of the task's `FromPeriod`,
            // the task ID, and the current time.
            var defaultPeriodDate = EntityTreeSystemOption.GetDefaultPeriod(
                    new PeriodWrapper(task.FromPeriod).Type,
                    task.ID.ToString(),
                    DateTime.Now);
            var rowsList = allRows.Where(c=>c.EntityKeyData == defaultPeriodDate);

            if (rowsList.Count()>0)
            {
                return rowsList.ElementAt(0);
            }
            else
            {
                // The caller passes rows in descending key order, so this fallback returns the row
                // with the greatest key.
                return allRows.ElementAt(0);
            }

        }

        /// <summary>
        /// Tries the area whose code equals the provider's "DataAreaCode", then the code stored in
        /// the profile for this task, then the first area.
        /// </summary>
        private DataAreaDefine getDefaultDataAreaDefine(TaskDefine curTask,
            IEnumerable<DataAreaDefine> dataAreaDefines)
        {
            if (!string.IsNullOrEmpty(Provider["DataAreaCode"].ToString()))
            {
                var dataArea = dataAreaDefines.Where(
                        curDataArea => curDataArea.Code == Provider["DataAreaCode"].ToString());

                if (dataArea.Count() > 0)
                {
                    return dataArea.ElementAt(0);
                }
                
            }

            var dataAreaCodeInProfile = GetDataAreaFromProfile(Context, curTask.ID);

            if (dataAreaCodeInProfile != null)
            {
                var dataArea = dataAreaDefines.Where(
                        aArea => aArea.Code == dataAreaCodeInProfile);

                if (dataArea.Count() > 0)
                {
                    return dataArea.ElementAt(0);
                }
            }

            

            if (dataAreaDefines.Count() > 0)
            {
                return dataAreaDefines.ElementAt(0);
            }

            // Null is returned only when there are no active data areas.
            return null;
        }

        /// <summary>
        /// The task ID is appended with no separator. For example, task 12 gives
        /// "entitymanage_tsk_period12", while the data-area section below gives
        /// "entitymanage_tsk_dataarea_12".
        /// </summary>
        public static string GetDefaultPeriodProfileSection(int taskId)
        {
            return string.Concat("entitymanage_tsk_period", taskId);
        }

        public static string GetDefaultDataAreaProfileSection(int taskId)
        {
            return "entitymanage_tsk_dataarea_" + taskId;
        }

        /// <summary>
        /// Stores the ID per user as unserialized contents. `GetTaskFromProfile` reads it back as a
        /// string and parses it.
        /// </summary>
        public static void SaveTaskToProfile(IContext context, int taskId)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<int>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = DefaultTaskProfileSection,
                IsSerialize = false,
                Contents = taskId
            };

            pservice.SaveProfile(profileDef);
        }

        /// <summary>
        /// Per user and per task. The key written here is what `_GetDefaultPeriod` looks up in
        /// "RememberLast" mode.
        /// </summary>
        public static void SavePeriodToProfile(IContext context, int taskId, string periodKeyData)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<string>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = GetDefaultPeriodProfileSection(taskId),
                IsSerialize = false,
                Contents = periodKeyData
            };

            pservice.SaveProfile(profileDef);
        }

        /// <summary>
        /// Per user and per task. The code written here is what `getDefaultDataAreaDefine` looks up
        /// after the provider value.
        /// </summary>
        public static void SaveDataAreaToProfile(IContext context, int taskId, string dataAreaCode)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<string>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = GetDefaultDataAreaProfileSection(taskId),
                IsSerialize = false,
                Contents = dataAreaCode
            };

            pservice.SaveProfile(profileDef);
        }

        /// <summary>
        /// Returns -1 when the user has no stored record. `int.Parse` throws if the stored contents
        /// are not an integer, and this method does not catch it.
        /// </summary>
        public static int GetTaskFromProfile(IContext context)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<string>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = DefaultTaskProfileSection,
                IsSerialize = false
            };
            profileDef = pservice.QueryProfile(profileDef);
            if (profileDef != null)
            {
                return int.Parse(profileDef.Contents);
            }
            return -1;
        }

        /// <summary>
        /// Returns null when nothing is stored, and `_GetDefaultPeriod` treats that as "no
        /// remembered period".
        /// </summary>
        public static string GetPeriodFromProfile(IContext context, int taskId)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<string>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = GetDefaultPeriodProfileSection(taskId),
                IsSerialize = false
            };
            profileDef = pservice.QueryProfile(profileDef);
            if (profileDef != null)
            {
                return profileDef.Contents;
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no record, and "" when the record's contents are null. An
        /// empty code matches only a data area whose code is itself empty.
        /// </summary>
        public static string GetDataAreaFromProfile(IContext context, int taskId)
        {
            IProfileServices pservice = new ProfileServices();
            var profileDef = new ProfileDef<string>
            {
                UserID = CaltaFen.Nep.Context.GetRolContext(context).UserID,
                Section = GetDefaultDataAreaProfileSection(taskId),
                IsSerialize = false
            };
            profileDef = pservice.QueryProfile(profileDef);
            if (profileDef != null)
            {
                return profileDef.Contents ?? "";
            }
            return null;
        }
    }
}

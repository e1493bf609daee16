/*
 * Backs two linked drop-down lists: one of task groups and one of the tasks (时期, periods) in a
 * group. On the first, non-postback request each list fills itself and picks a default. The
 * default comes first from the TaskSelectClient provider's TaskId, then from the task saved in the
 * profile, then from the first entry. Each list then sends an MSGTaskDDChanged carrying the chosen
 * task and its period entity view. Picking a group refills the TaskModel list found in the same
 * Domain and sends the message again; picking a task only sends it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Profile;
using System.Web;

namespace CaltaFen.ROL.UI.EntityTree
{
    #region 任务分组模型
    /// <summary>
    /// 任务分组数据模型
    /// </summary>
    [ModelAttribute]
    public class TaskGroupModel : WebList, ISelect
    {
        public TaskGroupModel(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
            // Only the first request fills the list; on a postback it is left as is and changes
            // arrive through Select.
            if (IsPostBack) return;
            // Marks the selection set below as coming from the server, so Select ignores one call
            // and clears the mark.
            Provider.Tag = "load";
            IList<TaskDefine> tasks = EntityUtil.GetAllTasksWithoutProfile(Context);

            {
                if (tasks.Count == 0)
                    return;

                // Keeps the first task met for each distinct GroupName, in list order, so each
                // item stands for one group. For example, A(g1), B(g2), C(g1) keep A and B. A null
                // and an empty GroupName differ under string ==, so each can keep its own item.
                IList<TaskDefine> taskTmp = new List<TaskDefine>();
                if (tasks != null && tasks.Count > 0)
                {
                    bool flag = false;
                    foreach (TaskDefine task in tasks)
                    {
                        if (taskTmp != null && taskTmp.Count > 0)
                        {
                            flag = false;
                            foreach (TaskDefine taskt in taskTmp)
                            {
                                if (task.GroupName == taskt.GroupName)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            if (flag == false)
                            {
                                taskTmp.Add(task);
                            }
                        }
                        else
                        {
                            taskTmp.Add(task);

                        }
                    }
                }

                // The default is taken from the kept tasks, so its ID is always one of the item
                // keys built below.
                TaskDefine defaultTask = getDefaultTaskGroupDefine(taskTmp);
                // The key is the ID of the group's kept task while the text is the group name;
                // Select reads the text, not the key.
                WebListItem[] items = new WebListItem[taskTmp.Count];
                for (int i = 0; i < taskTmp.Count; i++)
                {
                    TaskDefine task = taskTmp[i];
                    if (string.IsNullOrEmpty(task.GroupName))
                    {
                        items[i] = new WebListItem(task.ID.ToString(), "无分组");
                    }
                    else
                    {
                        items[i] = new WebListItem(task.ID.ToString(), task.GroupName);
                    }
                }
                Provider.Items = items;
                Provider.SelectedKeys = new string[] { defaultTask.ID.ToString() }; // 选择默认
                defaultTask = EntityUtil.QueryTaskDefine(Context, defaultTask.ID); // 重新取一遍，保证有最新的引用

                EntityViewDefine entityView = EntityUtil.GetPeriodEntityView(Context, defaultTask);
                // Sends the default task and its period entity view in MSGTaskDDChanged.
                SendMessage(new MSGTaskDDChanged(defaultTask, entityView));
            }
        }

        public void Select()
        {
            try
            {
                // While Tag still holds "load" from OnLoad, this call is skipped and Tag is
                // cleared, so the next choice is handled normally.
                if (Provider.Tag != null)
                {
                    Provider.Tag = null; // 排除后台设值时导致前台OnSelece事件的触发
                    return;
                }

                if (Provider.SelectedItems != null && Provider.SelectedItems.Length > 0)
                {
                    IList<TaskDefine> tasks = EntityUtil.GetAllTasksWithoutProfile(Context);
                    if (tasks.Count == 0)
                        return;
                    IList<TaskDefine> taskTmp = new List<TaskDefine>();
                    // The group is matched by the item's display text, not its key, because the
                    // key holds the ID of one task in the group. The "无分组" label is mapped back to
                    // an empty group name, which also matches a task whose GroupName is null.
                    string taskGroupCode = Provider.SelectedItems[0].Html;
                    if (taskGroupCode == "无分组")
                    {
                        taskGroupCode = "";
                    }
                    foreach (TaskDefine task in tasks)
                    {
                        if (task.GroupName == taskGroupCode || (taskGroupCode == "" && string.IsNullOrEmpty(task.GroupName)))
                        {
                            taskTmp.Add(task);
                        }
                    }

                    // Every candidate already shares the group, so the default is matched by exact
                    // task ID here, not by group.
                    TaskDefine defaultTask = getDefaultTaskGroupDefineSelect(taskTmp);
                    WebListItem[] items = new WebListItem[taskTmp.Count];
                    for (int i = 0; i < taskTmp.Count; i++)
                    {
                        TaskDefine task = taskTmp[i];
                        items[i] = new WebListItem(task.ID.ToString(), task.Title);
                    }

                    // Replaces the items of the TaskModel list in the same Domain with this
                    // group's task titles and selects the default there.
                    TaskModel ddl2Model = Domain.FindModel<TaskModel>();
                    IWebListProvider deleContrl = ddl2Model.Provider;
                    deleContrl.Items = items;
                    deleContrl.SelectedKeys = new string[] { defaultTask.ID.ToString() };
                    defaultTask = EntityUtil.QueryTaskDefine(Context, defaultTask.ID); // 重新取一遍，保证有最新的引用
                    EntityViewDefine entityView = EntityUtil.GetPeriodEntityView(Context, defaultTask);
                    SendMessage(new MSGTaskDDChanged(defaultTask, entityView));
                }
            }
            catch (Exception)
            {
                // Any exception in the block above, from a lookup or from building the period
                // view, ends here as an alert on this list.
                Provider.AlertMessage = "读取时期视图失败！";
            }
        }

        /// <summary>
        /// 确定默认选择的项
        /// </summary>
        private TaskDefine getDefaultTaskGroupDefine(IList<TaskDefine> tasks)
        {
            // An empty list gives null; both callers return earlier when no tasks exist.
            if (tasks.Count == 0) return null;
            // The provider of the TaskSelectClient model supplies the preferred task ID as a
            // string.
            ITaskSelectProvider providr = ((ITaskSelectProvider)(Domain["TaskSelectClient"].Provider));
            if (!string.IsNullOrEmpty(providr.TaskId))
            {
                // The task is looked up by ID rather than found in the list, because the list
                // keeps one task per group. Any task of that group picks the group's kept task.
                // For example, TaskId 7 in group g1 returns the kept g1 task, which may have ID 3.
                TaskDefine task = EntityUtil.QueryTaskDefine(Context, int.Parse(providr.TaskId));
                if (task != null)
                {
                    for (int i = 0; i < tasks.Count; i++)
                    {
                        TaskDefine f = tasks[i];
                        if (f.GroupName == task.GroupName) return f;
                    }
                }
            }

            // A negative value means no task is saved in the profile. The saved task also counts
            // by its group, so any representative of that group is returned.
            int taskId = TaskSelect.CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context);
            // A negative value means no task is saved in the profile.
            TaskDefine saved = taskId >= 0 ? EntityUtil.QueryTaskDefine(Context, taskId) : null;
            if (saved != null)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine task = tasks[i];
                    if (task.GroupName == saved.GroupName)
                    {
                        return task;
                    }
                }
            }

            // Falls back to the first group when neither the provider nor the profile yields a
            // match.
            return tasks[0];
        }

        private TaskDefine getDefaultTaskGroupDefineSelect(IList<TaskDefine> tasks)
        {
            if (tasks.Count == 0) return null;
            ITaskSelectProvider providr = ((ITaskSelectProvider)(Domain["TaskSelectClient"].Provider));
            // TaskId counts only if it equals the ID of a task in this group; otherwise the
            // profile is tried next.
            if (!string.IsNullOrEmpty(providr.TaskId) && providr != null)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine f = tasks[i];
                    if (f.ID.ToString() == providr.TaskId) return f;
                }
            }

            // Same rule for the saved task: it must be in this group, and a negative value means
            // none is saved.
            int taskId = TaskSelect.CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context);
            if (taskId >= 0)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine task = tasks[i];
                    if (task.ID == taskId)
                    {
                        return task;
                    }
                }
            }

            // Falls back to the group's first task.
            return tasks[0];
        }
    }
    #endregion
    #region 时期模型
    /// <summary>
    /// 时期数据模型
    /// </summary>
    [ModelAttribute]
    public class TaskModel : WebList, ISelect
    {
        public TaskModel(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
            // Same first-load guard and "load" mark as TaskGroupModel, though Select in this class
            // does not read Tag.
            if (IsPostBack) return;
            Provider.Tag = "load";
            IList<TaskDefine> tasks = EntityUtil.GetAllTasksWithoutProfile(Context);
            if (tasks.Count == 0) return;
            TaskDefine defaultTask = getDefaultTaskDefine(tasks);

            // Lists every task by Title, ungrouped; a later group choice replaces these items with
            // that group's tasks.
            WebListItem[] items = new WebListItem[tasks.Count];
            for (int i = 0; i < tasks.Count; i++)
            {
                TaskDefine task = tasks[i];
                items[i] = new WebListItem(task.ID.ToString(), task.Title);
            }
            Provider.Items = items;
            Provider.SelectedKeys = new string[] { defaultTask.ID.ToString() }; // 选择默认
            defaultTask = EntityUtil.QueryTaskDefine(Context, defaultTask.ID); // 重新取一遍，保证有最新的引用
            EntityViewDefine entityView = EntityUtil.GetPeriodEntityView(Context, defaultTask);
            SendMessage(new MSGTaskDDChanged(defaultTask, entityView));
        }

        public void Select()
        {
            try
            {
                if (Provider.SelectedItems != null && Provider.SelectedItems.Length > 0)
                {
                    // The item key is the task ID as text; a key that does not parse as an int, or
                    // a failed lookup, ends in the catch below.
                    int taskId = int.Parse(Provider.SelectedItems[0].Name);
                    TaskDefine task = EntityUtil.QueryTaskDefine(Context, taskId);
                    EntityViewDefine entityView = EntityUtil.GetPeriodEntityView(Context, task);
                    SendMessage(new MSGTaskDDChanged(task, entityView));
                }
            }
            catch (Exception)
            {
                Provider.AlertMessage = "读取时期视图失败！";
            }
        }

        /// <summary>
        /// 确定默认选择的项
        /// </summary>
        private TaskDefine getDefaultTaskDefine(IList<TaskDefine> tasks)
        {
            if (tasks.Count == 0) return null;
            // Precedence: the TaskSelectClient provider's TaskId, then the task saved in the
            // profile, then the first task. Both are matched against task IDs as they appear in
            // the list.
            ITaskSelectProvider providr = ((ITaskSelectProvider)(Domain["TaskSelectClient"].Provider));
            if (!string.IsNullOrEmpty(providr.TaskId))
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine f = tasks[i];
                    if (f.ID.ToString() == providr.TaskId) return f;
                }
            }

            int taskId = TaskSelect.CurrentTaskOperatorAtProfile.GetTaskFromProfile(Context);
            if (taskId >= 0)
            {
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine task = tasks[i];
                    if (task.ID == taskId)
                    {
                        return task;
                    }
                }
            }

            // Neither the provider nor the profile named a listed task, so the first one is
            // selected.
            return tasks[0];
        }
    }
    #endregion
}

/*
 * Backs a task selector through named Provider slots, whose key names TaskSelectConst collects.
 * Action dispatches "InitItems", "TaskChanged", "TaskGroupChanged" and "Submit". InitItems picks
 * the default task, builds the group and task lists, and calls TaskChanged. TaskChanged records
 * the task's period view in static fields and fills the period and data-area lists with
 * preselected defaults. Submit reads the user's choices back from the Provider, builds a TaskInfo
 * and the period start definition, and sends "TaskSelectSubmit". It then saves task, period and
 * data area to the user's profile. Those saved entries become the defaults the next time InitItems
 * and TaskChanged run.
 */
using com.miletra.authority.users;
using com.miletra.bi.util;
using com.miletra.period;
using CaltaFen.JavaLib;
using CaltaFen.Nep;
using static CaltaFen.Nep.Session;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Core;
using static CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI2.TypeConvert;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    #region 属性、方法名称常量

  
    

    /// <summary>
    /// 数据录入任务树的一些字段、方法等参数
    /// </summary>
    public class TaskSelectConst
    {
        //名称
        /// <summary>
        /// 模型名称
        /// </summary>
        public const string ModelName = "ModelNTaskSelect";
        //类型
        /// <summary>
        /// 模型类型
        /// </summary>
        public const string ModelType = "ModelTTaskSelect";

        /// <summary>
        /// 录入任务变动对象
        /// </summary>
        public const string Taskchange = "TaskChange";

        /// <summary>
        /// 任务列表对象
        /// </summary>
        public const string TaskItems = "TaskItems";

        /// <summary>
        /// 时间列表对象
        /// </summary>
        public const string PeriodItems = "PeriodItems";

        /// <summary>
        /// 数据范围对象
        /// </summary>
        public const string DataAreaItems = "DataAreaItems";

        /// <summary>
        /// 数据范围标题
        /// </summary>
        public const string DataAreaTitle = "DataAreaTitle";

        /// <summary>
        /// 时间段标题
        /// </summary>
        public const string PeriodTitle = "PeriodTitle";

        /// <summary>
        /// 当前任务ID
        /// </summary>
        public const string TaskId = "TaskId";

        /// <summary>
        /// 时间段keyData
        /// </summary>
        public const string PeriodKeyData = "PeriodKeyData";

        /// <summary>
        /// 数据范围编码
        /// </summary>
        public const string DataAreaCode = "DataAreaCode";

        /// <summary>
        /// 时间段SelectInfo
        /// </summary>
        public const string PeriodEntitySelectInfo = "PeriodEntitySelectInfo";

        /// <summary>
        /// 任务选择条件
        /// </summary>
        public const string TaskSelectInfo = "TaskSelectInfo";

        /// <summary>
        /// 任务的时间段起始定义
        /// </summary>
        public const string PeriodDurDefine = "PeriodDurDefine";
        //分组名称
        /// <summary>
        /// 任务分组列表对象
        /// </summary>
        public const string TaskGroupItems = "TaskGroupItems";

    }

    #region 模型名字类型规定的常量
    public class ModelConst
    {
        #region 模型名称常量
        public class ModelNameConst
        {
        };
        #endregion
        #region 模型类型常量
        public class ModelTypeConst
        {
        };
        #endregion
    }
    #endregion
    #endregion
    #region 任务下拉框的model
    /// <summary>
    /// The Provider is the only channel between this model and its view: inputs such as
    /// "TaskChange", "DataAreaCode" and "PeriodKeyData" are read from it, and the generated lists
    /// are written back to it.
    /// </summary>
    public class ModelTaskSelect : Model
    {
        #region 静态字段

        /// <summary>
        /// These three are static, so every instance in the process shares them. Submit reads
        /// the period view of the submitted task itself.
        /// </summary>
        static public bool HasPeriodTable;

        /// <summary>
        /// Holds the period view ID as text, set by TaskChanged; it is null when the task has no
        /// period view.
        /// </summary>
        static public string PeriodViewId;

        /// <summary>
        /// Holds the period table ID as text, set alongside PeriodViewId and null in the same case.
        /// </summary>
        static public string PeriodTableId;

        #endregion //静态字段

        #region 根据profile的用户配置查找默认的时间段

        /// <summary>
        /// 查找指定任务的默认的时间段，查找顺序如下：
        /// 1. 在当前用户的profile的时间段用户profile中查找
        /// 2. 在时间段的配置里面查找，例如：指定的固定时间，固定时间的偏移量等。
        /// 3. 都没找到，那么从给定时间段列表中的第一行。
        /// </summary>
        /// <param name="task"></param>
        /// <param name="allRows"></param>
        /// <returns></returns>
        public IDataRow GetDefaultPeriod(TaskDefine task, IEnumerable<IDataRow> allRows)
        {
            #region 如果列表里面为空，则返回空引用

            // An empty list yields null. TaskChanged only calls this method with at least one row,
            // so its .EntityKeyData access has a row to read.
            if (allRows.Count() == 0)
            {
                return null;
            }

            #endregion //如果列表里面为空，则返回空引用

            #region 根据profile中的时间段获得

            // The profile step runs only when the period view mode option is "RememberLast"; in
            // any other mode the system default comes first.
            if (SystemOption.EntityTreeSystemOption.PeriodViewMode == "RememberLast")
            {
                string periodEntityKeyDataInProfile = TaskSelect.CurrentTaskOperatorAtProfile.GetPeriodFromProfile(Context, task.ID);

                if (periodEntityKeyDataInProfile != null)
                {
                    // Rows are matched by exact key equality, and the first match in the given
                    // order is returned.
                    IEnumerable<IDataRow> queryResult = allRows.Where(aRow => aRow.EntityKeyData == periodEntityKeyDataInProfile);

                    if (queryResult.Count() > 0)
                    {
                        return queryResult.ElementAt(0);
                    }
                }
            }

            #endregion //根据profile中的时间段获得

            #region 根据系统配置的时间段获得

            // Asks the system option for a default period key, computed from the period type of
            // the task's FromPeriod, the task ID as text and the current time.
            string defaultPeriodDate = SystemOption.EntityTreeSystemOption.GetDefaultPeriod(new PeriodWrapper(task.FromPeriod).Type, task.ID.ToString(), DateTime.Now);

            IEnumerable<IDataRow> careInDefaultPeriod = allRows.Where(c => c.EntityKeyData == defaultPeriodDate);

            if (careInDefaultPeriod.Count() > 0)
            {
                return careInDefaultPeriod.ElementAt(0);
            }

            #endregion //根据系统配置的时间段获得


            #region 从给定的时间段列表中选择第一个时间段

            // This is the final fallback. TaskChanged passes rows sorted by key descending, so
            // this picks the row with the greatest key.
            return allRows.ElementAt(0);

            #endregion //从给定的时间段列表中选择第一个时间段
        }

        #endregion //根据profile的用户配置查找默认的时间段

        #region 根据profile配置查找默认数据范围

        /// <summary>
        /// Chooses the preselected data area in this order: an explicit code in the "DataAreaCode"
        /// slot, then the code saved in the user's profile for this task, then the first area. It
        /// returns null only when the list is empty.
        /// </summary>
        private DataAreaDefine getDefaultDataAreaDefine(TaskDefine curTask, IEnumerable<DataAreaDefine> dataAreaDefines)
        {
            #region 首先判断外部传入的数据范围参数

            // The "DataAreaCode" slot must hold a non-null value, since ToString is called on it
            // directly. An empty code skips to the profile step.
            if (!string.IsNullOrEmpty(Provider["DataAreaCode"].ToString()))
            {
                IEnumerable<DataAreaDefine> queryResult = dataAreaDefines.Where(curDataArea => curDataArea.Code == Provider["DataAreaCode"].ToString());

                if (queryResult.Count() > 0)
                {
                    return queryResult.ElementAt(0);
                }
            }

            #endregion //首先判断外部传入的数据范围参数

            #region 根据Profile的设置获得数据范围

            // The profile returns "" for an entry with null contents, and that only matches an
            // area whose code is "".
            string dataAreaCodeInProfile = TaskProfile.GetDataAreaFromProfile(Nep.Context.GetRolContext(Context).UserID, curTask.ID);

            if (dataAreaCodeInProfile != null)
            {
                IEnumerable<DataAreaDefine> queryResult = dataAreaDefines.Where(aArea => aArea.Code == dataAreaCodeInProfile);

                if (queryResult.Count() > 0)
                {
                    return queryResult.ElementAt(0);
                }
            }

            #endregion //根据Profile的设置获得数据范围

            #region 最后从传入的列表中获得一个

            if (dataAreaDefines.Count() > 0)
            {
                return dataAreaDefines.ElementAt(0);
            }
            else
            {
                return null;
            }
            #endregion //最后从传入的列表中获得一个
        }

        #endregion //根据profile配置查找默认数据范围

        #region 在任务发生变化之后的处理事件

        /// <summary>
        /// 在任务发生变化之后的处理事件
        /// </summary>
        public void TaskChanged(int taskId)
        {
            // Both the task and its period view are looked up from the given ID before any list is
            // built.
            TaskDefine task = EntityUtil.QueryTaskDefine(Context, taskId);
            EntityViewDefine periodViewDef = EntityUtil.GetPeriodEntityView(Context, task);

            // The static fields are overwritten on each call, so they reflect whichever task was
            // changed last anywhere in the process.
            HasPeriodTable = periodViewDef != null;

            PeriodViewId = periodViewDef == null ? null : periodViewDef.ID.ToString();
            PeriodTableId = periodViewDef == null ? null : periodViewDef.TableID.ToString();

            // Without a period view, "PeriodItems" is not written at all and keeps whatever an
            // earlier call stored.
            if (periodViewDef != null)
            {
                #region 读取时间段数据

                //读取视图的日期
                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodViewDef, DateTime.Now);

                // The table is disposed once the period list has been built.
                using (IEntityTable table = entityQuery.ExecuteReader(Context))
                {

                    ListItems periodItems = new ListItems();

                    periodItems.Items = new List<string>();

                    periodItems.KeyData = new List<string>();
                    periodItems.EntitySelectInfo = new List<string>();

                    ICollection<IDataRow> allRows = table.GetAllRows();

                    // With no rows, an empty list is stored and no default is looked up.
                    if (allRows.Count == 0)
                    {
                        Provider["PeriodItems"] = periodItems;
                    }
                    else
                    {
                        //按照时间段倒排序
                        IOrderedEnumerable<IDataRow> orderedIterator = allRows.OrderByDescending(c => c.EntityKeyData);

                        // The default is chosen from all rows, before the FromPeriod to ToPeriod
                        // filter below. If it falls outside that range, IndexOf later gives -1 and
                        // no period is selected.
                        string defaultPeriodKeyData = GetDefaultPeriod(task, orderedIterator).EntityKeyData;

                        for (int i = 0; i < orderedIterator.Count(); i++)
                        {
                            IDataRow period = orderedIterator.ElementAt(i);
                            string keyData = period.EntityKeyData;

                            //筛选出符合指定范围的时间段
                            if (keyData.CompareTo(task.FromPeriod) >= 0 && keyData.CompareTo(task.ToPeriod) <= 0)
                            {

                                // Items, KeyData and EntitySelectInfo are added together, so one
                                // index addresses the caption, key and select info of the same
                                // period.
                                periodItems.Items.Add(period.RowCaption);
                                periodItems.KeyData.Add(period.EntityKeyData);
                                periodItems.EntitySelectInfo.Add(period.EntitySelectInfo);

                            }

                        }

                        // For example, with filtered keys [K3, K2] and default K2, SelectedIndex
                        // becomes 1.
                        periodItems.SelectedIndex = periodItems.KeyData.IndexOf(defaultPeriodKeyData);

                        Provider["PeriodItems"] = periodItems;
                    }

                }

                #endregion //读取时间段数据
            }
            #region 读取数据范围

            // 读取数据范围
            IList<DataAreaDefine> allDataAreas = EntityUtil.GetAllActiveDataAreas(Context);

            // Every active data area is listed regardless of task; only the preselected one
            // depends on the task and profile.
            DataAreaDefine defautDataArea = getDefaultDataAreaDefine(task, allDataAreas);

            ListItems dataAreaItems = new ListItems();
            dataAreaItems.Items = new List<string>();
            dataAreaItems.Code = new List<string>();

            foreach (DataAreaDefine eachDataArea in allDataAreas)
            {
                dataAreaItems.Items.Add(eachDataArea.Title);
                dataAreaItems.Code.Add(eachDataArea.Code);
            }

            // The selection is found by title, so if two areas share a title the first one is
            // selected. It is -1 when there is no default.
            dataAreaItems.SelectedIndex = defautDataArea == null ? -1 : dataAreaItems.Items.IndexOf(defautDataArea.Title);

            Provider["DataAreaItems"] = dataAreaItems;
            #endregion
        }

        #endregion

        #region 从时间段的配置文件加载用户配置

        /// <summary>
        /// Does the same lookup as TaskProfile.GetPeriodFromProfile, but takes the user ID from the
        /// given context.
        /// </summary>
        private string GetPeriodFormProfile(IContext context, int taskId)
        {
            IProfileServices services = new ProfileServices();

            ProfileDef<string> profileDef = new ProfileDef<string>();

            profileDef.UserID = Nep.Context.GetRolContext(context).UserID;

            profileDef.Section = GetDefaultPeriodProfileSection(taskId);

            profileDef.IsSerialize = false;

            profileDef = services.QueryProfile(profileDef);

            if (profileDef != null)
            {
                return profileDef.Contents;
            }

            return null;
        }

        #endregion //从时间段的配置文件加载用户配置

        #region 获得当前用户最近访问时间段的Section

        /// <summary>
        /// Must produce the same text as TaskProfile.GetDefaultPeriodProfileSection, or reads here
        /// would miss entries saved there.
        /// </summary>
        private string GetDefaultPeriodProfileSection(int taskId)
        {
            return "entitymanage_tsk_period" + taskId;
        }

        #endregion //获得当前用户最近访问时间段的Section

        #region 填充控件的初始值
        public void InitItems()
        {
            //列出任务清单
            IList<TaskDefine> allTasks = EntityUtil.GetAllTasks(Context);

            // With no tasks, nothing is written to the Provider.
            if (allTasks.Count == 0)
            {
                return;
            }

            // 默认录入任务
            string defaultTaskId = (Provider["TaskId"] ?? "").ToString();

            TaskDefine currenTask = TaskSelUtil.GetDefaultTaskDefine(Nep.Context.GetRolContext(Context).UserID, allTasks, defaultTaskId);

            // Tasks with a null or empty group name are shown under the no-group label, and the
            // same label is used for comparison below.
            string curGroupName = String.IsNullOrEmpty(currenTask.GroupName) ? "无分组" : currenTask.GroupName;

            ListItems taskGroupItems = new ListItems();
            taskGroupItems.Items = new List<string>();

            ListItems taskItems = new ListItems();
            taskItems.Id = new List<int>();
            taskItems.Items = new List<string>();

            // Maps each group name to its first-seen position, so the group list follows the order
            // in which groups first appear among the tasks.
            Dictionary<string, int> groupNames = new Dictionary<string, int>();
            int taskGroupCount = 0;
            int currentCount = 0;
            foreach (TaskDefine c in allTasks)
            {
                string groupName = !String.IsNullOrEmpty(c.GroupName) ? c.GroupName : "无分组";
                if (!groupNames.ContainsKey(groupName))
                {
                    groupNames.Add(groupName, taskGroupCount++);
                    taskGroupItems.Items.Add(groupName);
                }
                // Only tasks in the current task's group enter the task list, so SelectedIndex is
                // a position in that filtered list. For example, with tasks A(g1), B(g2), C(g1)
                // and C current, the list is [A, C] and SelectedIndex is 1.
                if (groupName.Equals(curGroupName))
                {
                    taskItems.Id.Add(c.ID);
                    taskItems.Items.Add(c.Title);
                    if (c.ID == currenTask.ID)
                    {
                        taskItems.SelectedIndex = currentCount;
                    }
                    currentCount++;
                }
            }
            // Finds the current group's position in the group list to preselect it.
            for (int i = 0; i < taskGroupItems.Items.Count; ++i)
            {
                string groupName = (string)taskGroupItems.Items[i];
                if (groupName.Equals(curGroupName))
                {
                    taskGroupItems.SelectedIndex = i;
                    break;
                }
            }
            // TaskChanged runs before the task and group lists are stored, so the period and
            // data-area slots are filled first.
            TaskChanged(currenTask.ID);
            Provider["TaskItems"] = taskItems;
            Provider["TaskGroupItems"] = taskGroupItems;
        }
        #endregion

        #region 确定按钮
        public void Submit()
        {
            // An exception at any step ends Submit quietly, and every later step is skipped,
            // including the message and the profile saves.
            try
            {
                ListItems taskChange = (ListItems)Provider["TaskChange"];

                // The SelectedIndex of the "TaskChange" slot is used as the task ID itself, not as
                // a list position; Action's "TaskChanged" case reads it the same way.
                int currentTaskId = taskChange.SelectedIndex;

                // The chosen ID is written back as text, so a later InitItems takes it as the
                // explicit default task.
                Provider["TaskId"] = currentTaskId.ToString();

                // The Value of the "TaskChange" slot serves as the task title in both the TaskInfo
                // and the message.
                string currentTaskTitle = taskChange.Value;

                #region 是否是时间段片，读取对应的数据

                // The period view is read from the submitted task.
                EntityViewDefine periodViewDef = EntityUtil.GetPeriodEntityView(Context, EntityUtil.QueryTaskDefine(Context, currentTaskId));

                // The period view is looked up again for this task here rather than read from the
                // static fields.
                bool hasPeriodTable = periodViewDef != null;

                int? periodViewId = hasPeriodTable ? periodViewDef.ID : (int?)null;

                int? periodTableId = hasPeriodTable ? periodViewDef.TableID : (int?)null;

                string periodKeyData = null;

                string periodEntitySelectInfo = null;

                string periodTitle = null;

                #endregion //是否是时间段片，读取对应的数据

                // Both data-area slots must be non-null, since ToString is called on them
                // directly.
                string dataAreaCode = Provider["DataAreaCode"].ToString();

                string dataAreaTitle = Provider["DataAreaTitle"].ToString();

                #region 生成任务选择信息对象

                // The period slots are read only when the task has a period table; otherwise the
                // key, select info and title stay null.
                if (hasPeriodTable)
                {
                    periodKeyData = Provider["PeriodKeyData"].ToString();
                    periodEntitySelectInfo = Provider["PeriodEntitySelectInfo"].ToString();
                    periodTitle = Provider["PeriodTitle"].ToString();
                }

                // Without a period table, both period IDs are passed as their default value.
                TaskInfo curTaskSelectInfo = new TaskInfo(
                    currentTaskId,
                    currentTaskTitle,
                    hasPeriodTable,
                    periodViewId.GetValueOrDefault(),
                    periodTableId.GetValueOrDefault(),
                    periodKeyData,
                    periodEntitySelectInfo,
                    periodTitle,
                    dataAreaCode,
                    dataAreaTitle,
                    EntityUtil.GetDefaultEntityView(Context, currentTaskId).ID
                    );
                #endregion //生成任务选择信息对象

                #region 获取任务的默认时间段起始定义

                // Asks the view runtime for the task's period start definition for the chosen key.
                // Without a period table, the key passed is null.
                TaskPeriodDurDefine periodDurDefine
                    = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(currentTaskId, periodKeyData);


                #endregion //获取任务的默认时间段起始定义

                #region 发送任务选择事件的消息

                // The message carries the period view and table IDs as nullable values, whereas
                // the stored TaskInfo holds their defaults.
                this.Provider["PeriodDurDefine"] = periodDurDefine;
                this.Provider["TaskSelectInfo"] = curTaskSelectInfo;
                SendMessage("TaskSelectSubmit", new MSGTaskSelect(
                    currentTaskId,
                    currentTaskTitle,
                    hasPeriodTable,
                    periodViewId,
                    periodTableId,
                    periodKeyData,
                    periodEntitySelectInfo,
                    periodTitle,
                    dataAreaCode,
                    dataAreaTitle
                    ));

                #endregion  //发送任务选择事件的消息

                #region 保存任务配置到profile

                // The task is saved for every submit, and the data area is saved too.
                TaskProfile.SaveTaskToProfile(Nep.Context.GetRolContext(Context).UserID, currentTaskId);
                // The period is saved only when the task has a period table, so a task without one
                // leaves any earlier period entry in place.
                if (hasPeriodTable)
                {
                    TaskProfile.SavePeriodToProfile(Nep.Context.GetRolContext(Context).UserID, currentTaskId, periodKeyData);
                }
                TaskProfile.SaveDataAreaToProfile(Nep.Context.GetRolContext(Context).UserID, currentTaskId, dataAreaCode);

                #endregion //保存任务配置到profile

            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region 模型运行入口
        /// <summary>
        /// Action names that match no case do nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "TaskChanged":
                    {
                        ListItems taskChange = (ListItems)Provider["TaskChange"];

                        // Here too SelectedIndex is taken as the task ID.
                        int taskId = taskChange.SelectedIndex;

                        TaskChanged(taskId);
                        break;
                    }
                case "InitItems":
                    {
                        InitItems();
                        break;
                    }
                case "Submit":
                    {
                        Submit();
                        break;
                    }
                default:
                    break;
                // A C# switch does not depend on case order, so this case is still reached even
                // though it follows default.
                case "TaskGroupChanged":
                    {
                        TaskGroupChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// Rebuilds the task list for the group named in the "TaskGroupMember" slot, then refreshes
        /// the period and data-area lists for the group's first task.
        /// </summary>
        private void TaskGroupChanged()
        {
            // Nothing happens when no group has been chosen.
            if (Provider["TaskGroupMember"] != null)
            {
                IList<TaskDefine> allTasks = EntityUtil.GetAllTasksGroup(Context);
                if (allTasks.Count == 0)
                {
                    return;
                }
                string taskGroup = Provider["TaskGroupMember"].ToString();
                // The no-group label from InitItems maps back to "", so ungrouped tasks are
                // matched by an empty group name.
                if (taskGroup == "无分组") taskGroup = "";
                ListItems taskItems = new ListItems();
                taskItems.Items = new List<string>();
                taskItems.Id = new List<int>();
                int count = 0;
                foreach (TaskDefine c in allTasks)
                {
                    if (c.GroupName == taskGroup)
                    {
                        taskItems.Items.Add(c.Title);
                        taskItems.Id.Add(c.ID);
                        count++;
                    }
                }
                // SelectedIndex is set after the list is stored, but the slot holds this same
                // object, so it still sees index 0.
                Provider["TaskItems"] = taskItems;
                taskItems.SelectedIndex = 0;
                // The first task of the group becomes current, which matches SelectedIndex 0.
                TaskChanged(taskItems.Id[0]);
            }
        }

        #endregion
    }

    #endregion
}

/*
 * Backs a page for reviewing upload states and rejecting uploaded tasks, and Action chooses the
 * work by name. "Init" builds a grid of upload states for every task definition against the
 * current entity and its child rows, then stores the grid, titles and counts in Provider.
 * "InitReject" loads the uploaded tasks and records in the cache controller whether they belong to
 * a parent or a child entity. "RejectSubmit" reads those items back and sends their comments in a
 * MSGComment message, so it depends on an earlier InitReject having set TaskItem and IsParent.
 * State flows through the Provider dictionary, the RecordInfor counters and the static
 * _taskUploadStates.
 */
using CaltaFen.ROL.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Definitions;
using Intelligent.UploadPlugin.DataState;
using System.Web.UI.WebControls;
using System.Collections;
using CaltaFen.ROL.DataState;
using com.miletra.authority.entity;
using com.miletra.authority.resources;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    public class ModelTUploadPluginRejectComment : Model
    {
        #region 类定义

        [Serializable]
        public class CSTaskUploadStateListItem
        {
            public string Gid { get; set; }

            public string TaskTitle { get; set; }

            public string UploadState { get; set; }

            public string ViewPostil { get; set; }
        }

        /// <summary>
        /// One grid cell filled by Init; Init sets only State and Comment, leaving Gid empty.
        /// </summary>
        [Serializable]
        public class CSTaskArray
        {
            public string Gid { get; set; }

            public string State { get; set; }

            public string Comment { get; set; }
        }

        #endregion

        #region 记录信息统计

        /// <summary>
        /// Three counters: index 0 counts not uploaded, 1 counts uploaded directly or by a
        /// superior, 2 counts rejected.
        /// </summary>
        private int[] RecordInfor { get; set; }

        public override void Action(string name)
        {
            // Recreated on every action so that an action which never counts still leaves a valid
            // zeroed array.
            RecordInfor = new int[3];

            switch (name)
            {
                case "Init":
                    this.Init();
                    break;
                case "InitReject":
                    this.InitReject();
                    break;
                case "RejectSubmit":
                    // The outer key tells the receiver which side the tasks belong to: IsParent
                    // true gives key 0, false gives key 1.
                    int HasChild = ParamCacheController.IsParent ? 0 : 1;
                    IList<CommonWebTableItem> items = (IList<CommonWebTableItem>)this.Provider["TaskItem"];
                    IDictionary<int, string> taskgri = new Dictionary<int, string>();
                    foreach (CommonWebTableItem item in items)
                    {
                        // Code holds the task ID string written by ConvertToItem; two items with
                        // the same code make Dictionary.Add throw.
                        taskgri.Add(Convert.ToInt32(item.Code), item.Comment);
                    }
                    Dictionary<int, IDictionary<int, string>> tagetgri = new Dictionary<int, IDictionary<int, string>>();
                    tagetgri.Add(HasChild, taskgri);
                    this.SendMessage(typeof(MSGComment).FullName, new MSGComment("DataUpLoadPlugin_Reject", tagetgri, false));
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 退回处理
        /// <summary>
        /// Reads the uploaded tasks for the current task, period, data area and entity; the
        /// ifLimitOrg output is not used afterwards.
        /// </summary>
        private void InitReject()
        {
            IUploadPlugin plugin = UploadPluginManager.NewInstance(Context);
            bool ifLimitOrg;
            IList<CommonWebTableItem> items = ConvertToItem(
                plugin.GetAllUploadedTasks(
                Convert.ToInt32(Provider["PluginTask"]),
                Provider["Period"].ToString(),
                Provider["DataAreaCode"].ToString(),
                Provider["EntityKey"].ToString(),
                out ifLimitOrg)
                );


            // With no items, TaskItem is left unset and only the message is shown, so a later
            // RejectSubmit has nothing to read.
            if (items.Count <= 0)
            {
                this.Provider["ShowMessage"] = "暂无" + StaticName.Upload + "任务！";
                return;
            }

            // A result of 2 is handled as a child entity and 1 as a parent; IsChildEntity may run
            // twice with the same arguments to reach the second test.
            if (plugin.IsChildEntity(Convert.ToInt32(Provider["PluginTask"]),
                Provider["Period"].ToString(),
                Provider["DataAreaCode"].ToString(),
                Provider["EntityKey"].ToString(), null) == 2)
            {
                ParamCacheController.IsParent = false;
                ParamCacheController.SetSelectedChildTask(items);
                Provider["TaskItem"] = items;
            }
            else if (plugin.IsChildEntity(Convert.ToInt32(Provider["PluginTask"]),
                Provider["Period"].ToString(),
                Provider["DataAreaCode"].ToString(),
                Provider["EntityKey"].ToString(), null) == 1)
            {
                ParamCacheController.SetSelectedParentTask(items);
                ParamCacheController.IsParent = true;
                Provider["TaskItem"] = items;
            }
            else
            {
                // Any other result also leaves TaskItem unset.
                this.Provider["ShowMessage"] = "只允许" + StaticName.Return + "非直接下级与本单位任务，请与管理员联系！";
            }
        }

        /// <summary>
        /// Each access fetches the controller from ParamCacheManager; IsParent stored here in
        /// InitReject is read back by RejectSubmit in a later Action call.
        /// </summary>
        public RejectCommentCache ParamCacheController
        {
            get { return ParamCacheManager.GetCacheController(); }
        }

        /// <summary>
        /// 将任务定义转换成展现对象
        /// </summary>
        /// <param name="taskDefines"></param>
        /// <returns></returns>
        private IList<CommonWebTableItem> ConvertToItem(IList<TaskDefine> taskDefines)
        {
            // Gid and Code both carry the task ID as a string, and Comment is left unset here.
            List<CommonWebTableItem> lists = new List<CommonWebTableItem>();
            CommonWebTableItem item;
            foreach (TaskDefine td in taskDefines)
            {
                item = new CommonWebTableItem();
                item.Gid = td.ID.ToString();
                item.Title = td.Title;
                item.Code = td.ID.ToString();
                lists.Add(item);
            }
            return lists;
        }
        #endregion

        #region 初始化上报任务
        private void Init()
        {
            string period = Provider["Period"].ToString();
            string dataAreaCode = Provider["DataAreaCode"].ToString();
            string entityKey = Provider["EntityKey"].ToString();
            int currentTaskId = Convert.ToInt32(Provider["PluginTask"]);

            IUploadPlugin plugin = UploadPluginManager.NewInstance(Context);

            List<String> TaskTitles = new List<String>();
            Dictionary<String, String> DirectChilds = new Dictionary<String, String>();

            // When upload control is off, only the statistics are produced and no grid is stored.
            if (plugin.CanUploadControl)
            {
                IList<TaskDefine> taskDefines = plugin.GetAllTaskDefines();
                TaskDefine currentTask = new TaskDefine();
                // Picks the definition whose ID matches PluginTask; if several match, the last one
                // wins.
                foreach (TaskDefine td in taskDefines)
                {
                    if (td.ID == currentTaskId)
                    {
                        currentTask = td;
                    }
                }

                int MasterEntityViewId = 0;
                // Keeps the last master entity view whose table is not a period entity; 0 means
                // none qualified, which aborts with an exception.
                foreach (var viewID in currentTask.MasterEntitiesID)
                {
                    EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(viewID);
                    if (!DefaultDataAccessProvider.NewSimpleAccess(Context).IsPeriodEntity(entityViewDefine.TableID))
                    {
                        MasterEntityViewId = viewID;
                    }
                }
                if (MasterEntityViewId == 0)
                {
                    throw new Exception("获取主控实体的实体视图出错");
                }
                IEntityTable entityTable = GetEntityTable(MasterEntityViewId);
                IList<IDataRow> childRows = new List<IDataRow>();
                // The table is disposed once the child rows and the current entity row have been
                // read.
                using (entityTable)
                {
                    childRows = entityTable.GetChildRows(entityKey) ?? new List<IDataRow>();
                    IDataRow entityDataRow = entityTable.FindByEntityKey(entityKey);
                    // The current entity goes in first, and children are added only if their key
                    // is not already present.
                    DirectChilds.Add(entityDataRow.EntityKey.ToString(), entityDataRow.Title);
                    if (childRows != null && childRows.Count > 0)
                    {
                        foreach (IDataRow dataRow in childRows)
                        {
                            if (!DirectChilds.ContainsKey(dataRow.EntityKey.ToString()))
                            {
                                DirectChilds.Add(dataRow.EntityKey.ToString(), dataRow.Title);
                            }
                        }
                    }
                }
                string outInfo = string.Empty;

                // Jagged grid with one row per task; column 0 is the current entity and columns
                // 1..n follow childRows order. For example, 3 tasks and 2 children give 3 rows of
                // 3 cells.
                CSTaskArray[][] taskArray = new CSTaskArray[taskDefines.Count][];

                int iTask = 0;
                foreach (TaskDefine taskDefine in taskDefines)
                {
                    TaskTitles.Add(taskDefine.Title);
                    taskArray[iTask] = new CSTaskArray[childRows.Count + 1];
                    // outInfo is reused as the out parameter for each cell, so every Comment holds
                    // the text returned for that cell's call.
                    RolDataState state = DataUploadManager.Instance.GetCurrentState(taskDefine.ID, period, dataAreaCode, entityKey, out outInfo);

                    taskArray[iTask][0] = new CSTaskArray();
                    taskArray[iTask][0].State = state.ToString();
                    taskArray[iTask][0].Comment = outInfo;

                    int iChild = 1;
                    foreach (IDataRow childRow in childRows)
                    {
                        RolDataState childState = DataUploadManager.Instance.GetCurrentState(taskDefine.ID, period, dataAreaCode, childRow.EntityKey.ToString(), out outInfo);

                        taskArray[iTask][iChild] = new CSTaskArray();
                        taskArray[iTask][iChild].State = childState.ToString();
                        taskArray[iTask][iChild].Comment = outInfo;

                        iChild += 1;
                    }

                    iTask += 1;
                }
                Provider["TaskArray"] = taskArray;
                Provider["TaskTitles"] = TaskTitles;
                Provider["DirectChilds"] = DirectChilds;
            }
            // Computed whether or not upload control is on.
            this.Provider["Statistics"] = GetRecordInfor(currentTaskId, entityKey, period, dataAreaCode);
        }

        /// <summary>
        /// For counts [2,5,1] this builds "统计：未 " + Upload + "2 个 已 " + Upload + "5 个 被 " + Return
        /// + "1 个 ".
        /// </summary>
        private string GetRecordInfor(int currentTaskId, string entityKey, string period, string dataAreaCode)
        {
            GetTotalInfo(currentTaskId, entityKey, period, dataAreaCode);
            return (("统计：未 " + StaticName.Upload + RecordInfor[0] + " 个 已 " + StaticName.Upload + RecordInfor[1] + " 个 被 " + StaticName.Return + RecordInfor[2] + " 个 "));
        }

        /// <summary>
        /// Replaces the static _taskUploadStates and counts only the status list of its first
        /// entry; an empty result makes ToList()[0] throw.
        /// </summary>
        private void GetTotalInfo(int currentTaskId, string entityKey, string period, string dataAreaCode)
        {
            IUploadPlugin plugin = UploadPluginManager.NewInstance(Context);
            bool ifLimitOrg = false;
            _taskUploadStates = plugin.GetTaskStatus(currentTaskId, period, dataAreaCode, entityKey, ref ifLimitOrg);
            RefreshItemCount(_taskUploadStates.ToList()[0].Value);
        }

        /// <summary>
        /// 统计各状态的数量
        /// </summary>
        /// <param name="uploadStatuses"></param>
        private void RefreshItemCount(IList<TaskUploadStatus> uploadStatuses)
        {
            // Reset so the totals reflect only this list.
            RecordInfor = new int[3];
            foreach (TaskUploadStatus uploadStatus in uploadStatuses)
            {
                SetRecordInfor(uploadStatus.Status);
            }
        }
        /// <summary>
        /// Other states are ignored. For example, [NonUploaded, Rejected, UploadedByDirectly] gives
        /// [1,1,1].
        /// </summary>
        private void SetRecordInfor(RolDataState state)
        {
            RolDataState reportState = state;
            switch (reportState)
            {
                case RolDataState.NonUploaded:
                    RecordInfor[0]++;
                    break;
                case RolDataState.UploadedBySuperior:
                case RolDataState.UploadedByDirectly:
                    RecordInfor[1]++;
                    break;
                case RolDataState.Rejected:
                    RecordInfor[2]++;
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// Static, so every instance shares it and each GetTotalInfo call overwrites it; string[]
        /// keys compare by reference, so lookups by a new array would not match.
        /// </summary>
        private static IDictionary<string[], IList<TaskUploadStatus>> _taskUploadStates = new Dictionary<string[], IList<TaskUploadStatus>>();
        /// <summary>
        /// Runs an entity query for the view at the task period's version date; the caller owns the
        /// returned table and must dispose it, as Init does with using.
        /// </summary>
        private IEntityTable GetEntityTable(int EntityViewId)
        {
            EntityViewDefine Ent = EntityUtil.GetEntityViewDefine(EntityViewId);
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, Ent, GetQueryVersionDate());
            IEntityTable table = query.ExecuteReader(this.Context);

            return table;
        }

        /// <summary>
        /// 取得查询所使用的时间切面
        /// </summary>
        /// <returns></returns>
        private DateTime GetQueryVersionDate()
        {
            try
            {
                string period = Provider["Period"].ToString();
                int taskId = Convert.ToInt32(Provider["PluginTask"]);
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            }
            catch (Exception)
            {
            }
            return TableDefine.DateVersionForAll;
        }

        #endregion
    }
}

/*
 * Serves the upload tab window. Action dispatches on the request name to tab captions, to a
 * server-paged list of units not yet uploaded, or to a list filtered by state that is paged here.
 * Both lists first read the task and the selected unit from the entity tree model found in the
 * same Domain. All rows pass through SetRows, which writes GridData and PageCount to Provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.DataState.CSModel
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    using TaskInfo = CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo;

    /// <summary>
    /// 数据上报页签的服务端模型（043 DataUploadTab 的 ModelNDataUploadTab）：Tab 给出页签，Un 给出当前单位下
    /// 未上报的单位（按页），Uploaded、PartialReject、All 给出 State 状态下的单位及其上报、确认、退回的统计。
    /// 任务、时期、数据区和当前单位取自同一窗口的录入树模型（ModelNDataInputEntityTree）。
    /// </summary>
    public class DataUploadTabModel : Model
    {
        /// <summary>每页的单位数</summary>
        public const int PageSize = 20;

        private static readonly string[] TabTexts = { "未上报(不包含退回)", "已上报(不包含确认)", "已退回", "已确认", "上报统计" };

        public override void Action(string name)
        {
            // Unknown names fall through and change nothing.
            switch (name)
            {
                case "Tab":
                    // The items are named TabItem1 to TabItem5 in the order of TabTexts.
                    Provider["Items"] = TabTexts.Select((t, i) => new TabItem { Name = "TabItem" + (i + 1), Text = t }).ToArray();
                    break;
                case "Un":
                    LoadUnUploaded();
                    break;
                case "Uploaded":
                case "PartialReject":
                case "All":
                    // All ignores Provider "State"; the other two names cast State to
                    // RolDataState, so the client must send a numeric state.
                    LoadByState(name == "All" ? RolDataState.ALL : (RolDataState)Convert.ToInt32(Provider["State"]));
                    break;
            }
        }

        private void LoadUnUploaded()
        {
            TaskInfo task;
            string parentKey;
            if (!GetTreeState(out task, out parentKey))
            {
                return;
            }
            // Pages here count from 1; values below 1 become page 1, including a missing index,
            // which converts to 0.
            int pageIndex = Math.Max(1, Convert.ToInt32(Provider["PageIndex"]));
            int total;
            List<StatisticRecord> records = DataUploadManager.Instance.GetUnUploadEntitys(task.TaskId, task.PeriodKeyData,
                task.DataAreaCode, Context, parentKey, Convert.ToBoolean(Provider["ViewAllChildren"]), pageIndex, PageSize, out total);
            // GetUnUploadEntitys does the paging and reports the total, so page 3 starts at Index
            // 41.
            SetRows(records, (pageIndex - 1) * PageSize, total);
        }

        private void LoadByState(RolDataState state)
        {
            TaskInfo task;
            string parentKey;
            if (!GetTreeState(out task, out parentKey))
            {
                return;
            }
            // The full list for the state is fetched and then sliced here, so the page count comes
            // from records.Count.
            List<StatisticRecord> records = DataUploadManager.Instance.GetStatisticsByState(task.TaskId, task.PeriodKeyData,
                task.DataAreaCode, state, Context, parentKey, Convert.ToBoolean(Provider["ViewAllChildren"]));
            int pageIndex = Math.Max(1, Convert.ToInt32(Provider["PageIndex"]));
            int first = (pageIndex - 1) * PageSize;
            SetRows(records.Skip(first).Take(PageSize).ToList(), first, records.Count);
        }

        /// <summary>
        /// The task chosen in the window's entity tree and its selected unit; without a chosen task
        /// the grid is empty and ErrorInfo says so.
        /// </summary>
        private bool GetTreeState(out TaskInfo task, out string parentKey)
        {
            var tree = Domain.FindModel(DataInputEntityTreeModelConst.ModelName) as Model;
            task = tree == null ? null : tree.Provider[DataInputEntityTreeModelConst.TaskInfo] as TaskInfo;
            var entity = tree == null ? null : tree.Provider[DataInputEntityTreeModelConst.CurrentEntity] as EntityData;
            // Without a selected entity, parentKey stays null and is passed on as null.
            parentKey = entity == null ? null : entity.EntityId;
            if (task == null)
            {
                Provider["ErrorInfo"] = "请先选择任务。";
                // GridData and PageCount are still written when no task is chosen: an empty list
                // and 1 page.
                SetRows(new List<StatisticRecord>(), 0, 0);
                return false;
            }
            return true;
        }

        private void SetRows(List<StatisticRecord> records, int first, int total)
        {
            // Index continues across pages from first + 1. RejectFormsTotal joins RejectFormCount
            // and CurrentRejectFormCount with a slash, as in "3/1". CheckState Error shows 不通过
            // with a 查看 button, UnKnow shows 未校核, and any other state shows 通过.
            Provider["GridData"] = records.Select((r, i) => new MyTableItem
            {
                Index = first + i + 1,
                Gid = r.EntityKey,
                EntityCode = r.EntityKey,
                EntityName = r.EntityTitle,
                DataState = r.DataState.ToString(),
                UploadTime = r.UploadTimes.ToString(),
                ConfirmTime = r.ConfirmTimes.ToString(),
                RejectTime = r.RejectTimes.ToString(),
                RejectFormsTotal = r.RejectFormCount + "/" + r.CurrentRejectFormCount,
                FirstUploadTime = TimeText(r.FirstUploadTime),
                LastUploadTime = TimeText(r.LastUploadTime),
                CheckStateButton = r.CheckState == CheckState.Error ? "不通过" : r.CheckState == CheckState.UnKnow ? "未校核" : "通过",
                CheckResultButton = r.CheckState == CheckState.Error ? "查看" : "——"
            }).ToList();
            Provider["PageCount"] = Math.Max(1, (total + PageSize - 1) / PageSize);
        }

        private static string TimeText(DateTime time)
        {
            // DateTime.MinValue is shown as a dash instead of a date; other times use a 24-hour,
            // year-first format.
            return time == DateTime.MinValue ? "——" : time.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}

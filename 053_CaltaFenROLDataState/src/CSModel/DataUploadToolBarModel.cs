/*
 * Drives the batch upload toolbar; Action dispatches Init, NeedSelectForm, Command, Upload and
 * CheckZhuJi. Every path first reads the task and the current unit from the entity tree model
 * through GetTreeState. Operations on checked units read SelectedKeys from the tab model and call
 * DataUploadManager. They then publish EntityTreeChangeState and rerun Init, so the counts follow
 * the new states. Init always resets Items, VisibleDic, EnableDic and ItemDataSet before counting,
 * so the button list exists even without a task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataState.Type;
using CaltaFen.ROL.DataState.UploadFlowJudger;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree.New;

namespace CaltaFen.ROL.DataState.CSModel
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    using TaskInfo = CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo;

    /// <summary>
    /// 批量上报窗口工具栏的服务端模型（043 DataUploadToolBar 的 ModelNDataUploadToolBar）。Init 给出按钮（各状态的单位数，
    /// 上报、确认、退回一组（窗口以组按钮 UploadAll 上报勾选的单位），确认所有下级、退回所有下级、关闭）、当前单位下各状态的单位数与按钮的显隐、可用；Command 按
    /// CommandName（NowCommentState 为意见的类型）对页签中勾选的单位上报、确认、退回，或对当前单位的所有下级确认、退回；
    /// NeedSelectForm 看任务是否按表上报（须先选表单），Upload 按所选表单（FormList）上报；CheckZhuJi 在退回所有下级前
    /// 看有没有已上报的下级。任务、时期、数据区和当前单位取自同一窗口的录入树模型，勾选的单位取自页签模型。
    /// </summary>
    public class DataUploadToolBarModel : Model
    {
        /// <summary>
        /// Item names of the four count buttons, in the same order as the counts and titles built
        /// in Init.
        /// </summary>
        private static readonly string[] CountNames = { "UnUploadCount", "UploadCount", "RejectCount", "ConfirmCount" };

        public override void Action(string name)
        {
            switch (name)
            {
                case "Init":
                    Init();
                    break;
                case "NeedSelectForm":
                    Provider["NeedSelectForm"] = ByForm();
                    break;
                case "Command":
                    Command();
                    break;
                case "Upload":
                    // The second step of a per-form upload: FormList must hold the form ids chosen
                    // on the client and Comment the remark; a missing FormList reaches UploadBatch
                    // as null.
                    Operate(RolDataState.Uploaded, (task, keys) => DataUploadManager.Instance.UploadBatch(Context, task.TaskId,
                        (List<int>)Provider["FormList"], task.PeriodKeyData, task.DataAreaCode, keys, (string)Provider["Comment"]));
                    break;
                case "CheckZhuJi":
                    TaskInfo info;
                    string parent;
                    if (!GetTreeState(out info, out parent)) return;
                    // CheckPassed is set only when at least one child, with all children included,
                    // is Uploaded or Confirmed; otherwise the message is shown instead.
                    Provider["AlertMessage"] = Children(info, parent).Any(r => r.DataState == RolDataState.Uploaded || r.DataState == RolDataState.Confirmed)
                        ? "CheckPassed" : "当前单位没有已上报的下级单位。";
                    break;
            }
        }

        private void Init()
        {
            Provider["Items"] = new[]
            {
                new ToolItem { Name = "UnUploadCount", Code = "UnUploadCount", Title = "未上报", Group = "", Style = "text", Order = "1" },
                new ToolItem { Name = "UploadCount", Code = "UploadCount", Title = "已上报", Group = "", Style = "text", Order = "2" },
                new ToolItem { Name = "RejectCount", Code = "RejectCount", Title = "已退回", Group = "", Style = "text", Order = "3" },
                new ToolItem { Name = "ConfirmCount", Code = "ConfirmCount", Title = "已确认", Group = "", Style = "text", Order = "4" },
                new ToolItem { Name = "Upload", Code = "Upload", Title = "上报", Group = "Upload", Style = "grouptext", Order = "5", ImageCssClass = "datainput datainput-upload" },
                new ToolItem { Name = "Confirm", Code = "Confirm", Title = "确认", Group = "Upload", Order = "6", ImageCssClass = "datainput datainput-confirm" },
                new ToolItem { Name = "Reject", Code = "Reject", Title = "退回", Group = "Upload", Order = "7", ImageCssClass = "datainput datainput-reject" },
                new ToolItem { Name = "ConfirmAll", Code = "ConfirmAll", Title = "确认所有下级", Group = "", Order = "8" },
                new ToolItem { Name = "RejectAll", Code = "RejectAll", Title = "退回所有下级", Group = "", Order = "9" },
                new ToolItem { Name = "Close", Code = "Close", Title = "关闭", Group = "", Order = "99999", ImageCssClass = "dataupload dataupload_closeButton" }
            };
            // The dictionaries are reset first, so a call without a task still leaves empty,
            // non-null collections; UploadAll is the only button enabled explicitly.
            Provider["VisibleDic"] = new Dictionary<string, bool>();
            Provider["EnableDic"] = new Dictionary<string, bool> { { "UploadAll", true } };
            Provider["ItemDataSet"] = new Dictionary<string, object>();
            TaskInfo task;
            string parentKey;
            if (!GetTreeState(out task, out parentKey))
            {
                // 打开窗口时还没有选定任务：按钮不计数，也不提示
                Provider["AlertMessage"] = null;
                return;
            }
            StatisticSummary summary = DataUploadManager.Instance.GetStatisticsSummary(task.TaskId, task.PeriodKeyData, task.DataAreaCode, Context, parentKey, false);
            // Counts line up with CountNames and titles by position, so an OriginalCount of 5
            // shows 未上报：5 on UnUploadCount.
            int[] counts = { summary.OriginalCount, summary.UploadCount, summary.RejectCount, summary.ConfirmCount };
            string[] titles = { "未上报", "已上报", "已退回", "已确认" };
            Provider["ItemDataSet"] = Enumerable.Range(0, counts.Length).ToDictionary(i => CountNames[i], i => (object)(titles[i] + "：" + counts[i]));
        }

        private void Command()
        {
            string comment = (string)Provider["Comment"];
            // FormList is optional here: a null or empty list selects the whole-unit overloads of
            // ConfirmBatch and RejectBatch, and a non-empty list selects the per-form overloads.
            var forms = Provider["FormList"] as List<int>;
            bool byForms = forms != null && forms.Count > 0;
            IDataUpload manager = DataUploadManager.Instance;
            switch ((string)Provider["CommandName"])
            {
                case "Upload":
                    // 按表上报时客户端先选表单，再以 Upload 上报
                    if ((bool)(Provider["NeedSelectForm"] = ByForm())) return;
                    Operate(RolDataState.Uploaded, (t, keys) => manager.UploadBatch(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode, keys, comment, false));
                    break;
                case "Confirm":
                    Operate(RolDataState.Confirmed, (t, keys) => byForms ? manager.ConfirmBatch(Context, t.TaskId, forms, t.PeriodKeyData, t.DataAreaCode, keys, comment)
                        : manager.ConfirmBatch(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode, keys, comment));
                    break;
                case "Reject":
                    Operate(RolDataState.Rejected, (t, keys) => byForms ? manager.RejectBatch(Context, t.TaskId, forms, t.PeriodKeyData, t.DataAreaCode, keys, comment)
                        : manager.RejectBatch(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode, keys, comment, false));
                    break;
                case "ConfirmAll":
                    OperateChildren(RolDataState.Confirmed, (t, parent, children) => manager.ConfirmBatch(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode,
                        new[] { parent }.Concat(children.Select(r => r.EntityKey)).Where(k => k != null).ToList(), comment));
                    break;
                case "RejectAll":
                    // The children must have distinct, non-null EntityKeys, since ToDictionary
                    // rejects duplicates and null keys.
                    OperateChildren(RolDataState.Rejected, (t, parent, children) => manager.OperateAll(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode, parent,
                        children.ToDictionary(r => r.EntityKey, r => r.DataState), comment, EntityOperateType.RejectAll, children.Select(r => r.EntityKey).ToList(), true));
                    break;
                default:
                    // 上报组按钮：上报勾选的单位（按顺序上报时只报可报的）
                    Operate(RolDataState.Uploaded, (t, keys) => manager.OperateAll(Context, t.TaskId, t.PeriodKeyData, t.DataAreaCode, null,
                        new Dictionary<string, RolDataState>(), comment, EntityOperateType.UploadAll, keys, false));
                    break;
            }
        }

        /// <summary>对页签中勾选的单位执行操作；没有勾选时提示。操作过的单位以其新状态交给窗口的单位树。</summary>
        private void Operate(RolDataState state, Func<TaskInfo, List<string>, string[]> operate)
        {
            TaskInfo task;
            string parentKey;
            // GetTreeState has already set AlertMessage when no task is chosen, so returning here
            // leaves that message for the client.
            if (!GetTreeState(out task, out parentKey)) return;
            var tab = Domain.FindModel("ModelNDataUploadTab") as Model;
            var selected = tab == null ? null : tab.Provider["SelectedKeys"] as List<WebTableKey>;
            if (selected == null || selected.Count == 0)
            {
                Provider["AlertMessage"] = "请至少选择一个单位";
                return;
            }
            // Each checked row's Gid is used as the unit key; the tab model's SetRows fills Gid
            // with the EntityKey.
            List<string> keys = selected.Select(k => k.Gid).ToList();
            operate(task, keys);
            // Maps the numeric state to the affected keys for the window's unit tree, so a Confirm
            // maps Confirmed to every checked Gid.
            Provider["EntityTreeChangeState"] = new Dictionary<int, string[]> { { (int)state, keys.ToArray() } };
            // Rerunning Init refreshes the counts and resets the button dictionaries.
            Init();
        }

        private void OperateChildren(RolDataState state, Func<TaskInfo, string, List<StatisticRecord>, string[]> operate)
        {
            TaskInfo task;
            string parentKey;
            if (!GetTreeState(out task, out parentKey)) return;
            // The children are read once, before the operation, and the same list serves both the
            // operation and EntityTreeChangeState.
            List<StatisticRecord> children = Children(task, parentKey);
            operate(task, parentKey, children);
            Provider["EntityTreeChangeState"] = new Dictionary<int, string[]> { { (int)state, children.Select(r => r.EntityKey).ToArray() } };
            Init();
        }

        private List<StatisticRecord> Children(TaskInfo task, string parentKey)
        {
            // ALL with the final true returns units in every state under parentKey; CheckZhuJi and
            // both all-children commands use this list.
            return DataUploadManager.Instance.GetStatisticsByState(task.TaskId, task.PeriodKeyData, task.DataAreaCode, RolDataState.ALL, Context, parentKey, true);
        }

        /// <summary>任务按表上报（或整体、按表均可）时须先选表单。</summary>
        private bool ByForm()
        {
            TaskInfo task;
            string parentKey;
            if (!GetTreeState(out task, out parentKey)) return false;
            // The upload flow is judged for the current unit; without a chosen task this returns
            // false, and GetTreeState sets the alert.
            UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(task.TaskId, task.PeriodKeyData, parentKey);
            // Only UploadEachForm and UploadBothByEntityAndForm require a form choice; any other
            // flow uploads whole units.
            return type == UploadFlowType.UploadEachForm || type == UploadFlowType.UploadBothByEntityAndForm;
        }

        /// <summary>窗口的录入树中选定的任务与单位；没有选定任务时提示。</summary>
        private bool GetTreeState(out TaskInfo task, out string parentKey)
        {
            var tree = Domain.FindModel(DataInputEntityTreeModelConst.ModelName) as Model;
            task = tree == null ? null : tree.Provider[DataInputEntityTreeModelConst.TaskInfo] as TaskInfo;
            var entity = tree == null ? null : tree.Provider[DataInputEntityTreeModelConst.CurrentEntity] as EntityData;
            parentKey = entity == null ? null : entity.EntityId;
            if (task == null)
            {
                // Unlike the tab model's version, this sets AlertMessage rather than ErrorInfo and
                // clears no grid.
                Provider["AlertMessage"] = "请先选择任务。";
                return false;
            }
            return true;
        }
    }
}

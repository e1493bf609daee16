using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 选定了任务、期间与组织机构
    /// </summary>
    public delegate void EventTaskSelect(int taskId, string period, string dataAreaCode, DataInputEntityTreeModel.TaskInfo taskInfo);
}

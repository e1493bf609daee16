/*
 * Holds the task selector's state as plain settable properties with no logic of their own. The
 * values pass between the model and the client through the provider. Selections and offered lists
 * are kept as strings, while TaskType and the period and memory flags are typed.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 任务选择模型的提供者：任务组、任务、期间与数据区的选择值，以及送往客户端的列表
    /// </summary>
    public class TaskSelectProvider : WebFromProvider, ITaskSelectProvider
    {
        public string AlertMessage { get; set; }
        public string TaskGroupName { get; set; }
        public string TaskId { get; set; }
        public string PeriodKeyData { get; set; }
        public string DataAreaCode { get; set; }
        public TaskType TaskType { get; set; }
        public bool HasPeriodTable { get; set; }
        public string PeriodViewId { get; set; }
        public string PeriodTableId { get; set; }
        public bool IsMemory { get; set; }
        public string IsOnLoad { get; set; }
        public string AllSelectInfo { get; set; }
        public string TaskList { get; set; }
        public string TaskGroupList { get; set; }
        public string PeriodList { get; set; }
        public string DataAreaList { get; set; }
        public string AllPeriodsOfTask { get; set; }
        public int BeforeTask { get; set; }
    }
}

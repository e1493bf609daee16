/*
 * Holds the data-input page's state that GlobalBase reads and writes through its Provider: task
 * location, client switches, workflow flags, current work, export text and user data. GlobalBase
 * keeps local copies of some values, and PushTask and PopTask change only those copies.
 */
using System.Collections.Generic;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Workflow.Report.ToDo;


namespace CaltaFen.ROL.UI.DataInput.Global
{
    public class GlobalProvider : StudioProvider, IGlobalProvider
    {
        /// <summary>
        /// 状态提示信息
        /// </summary>
        public string StatusText { get; set; }

        /// <summary>
        /// 开放给第三方的数据存储容器
        /// </summary>
        public Dictionary<string, object> UserData { get; set; }

        /// <summary>
        /// 任务定位信息
        /// </summary>
        public int WorkingTaskId { get; set; }
        /// <summary>
        /// Together with WorkingTaskId, these locate the current work. Init sets all three.
        /// </summary>
        public string WorkPeriod { get; set; }
        public string DataAreaCode { get; set; }
        /// <summary>
        /// 客户端初始化信息
        /// </summary>
        public bool AllowPeriodSwitch { get; set; }
        public bool AllowEntityManage { get; set; }
        public bool IsReadOnlyMode { get; set; }
        public string ModuleTabRef { get; set; }
        public string ModuleRef { get; set; }

        /// <summary>
        /// 导出的校验公式结果
        /// </summary>
        public string ExportHtml { get; set; }

        /// <summary>
        /// Set by Init from the unit's task config. RefreshCurrentWork queries work only when this
        /// is true.
        /// </summary>
        public bool IsSupportWorkflow { get; set; }

        public bool IsUnitWorkFlow { get; set; }

        /// <summary>
        /// When not empty, RefreshCurrentWork decodes this value with WaitingWorksInfoDecoder to
        /// pick a specific work.
        /// </summary>
        public string OriginalWork { get; set; }

        /// <summary>
        /// Replaced by each RefreshCurrentWork call, and null when no work was found.
        /// </summary>
        public WorkItemsInfo CurrentWork { get; set; }

        public bool IsDataAdmin { get; set; }

        public int CurrentDataVerNo { get; set; }
    }
}

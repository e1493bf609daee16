using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.MultiDimInput;

namespace CaltaFen.ROL.BLL.ExportManager.DataType
{
    /// <summary>
    /// 导出数据的通用参数
    /// </summary>
    public class DataParameter
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }
        /// <summary>
        /// 报表时期
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 报表类型(表类别)
        /// </summary>
        public string DataArea { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 执行Excel导出附加条件
        /// </summary>
        public ExportCondition ExportCondition { get; set; }

        /// <summary>
        /// 操作上下文信息
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        /// 导出时，报表中的单元格数据是否是为打印职能
        /// 比如对于区域数据，选中数据不显示，交互单元格不显示，纸浆格不显示。
        /// </summary>
        public bool IsForPrint { get; set; }

        /// <summary>
        /// 导出时是否导出空表
        /// </summary>
        public bool ExportEmptyDimForm { get; set; }

        /// <summary>
        /// 多维自定义分组Id
        /// </summary>
        public int PrintTempletGroupId { get; set; }

        /// <summary>
        /// Dimension items chosen for multi-dimension export; starts empty.
        /// </summary>
        public IList<MultiDimItem> MultiDimItems { get; set; }

        /// <summary>
        /// 隐藏没有数据的单元格
        /// </summary>
        public bool RemoveHiddenCell { get; set; }

        /// <summary>
        /// Defaults: no context, empty strings, zero IDs, not for print, no empty forms, and hidden
        /// cells removed.
        /// </summary>
        public DataParameter()
        {
            Context = null;
            // Empty strings, not null, so string fields can be used without null checks.
            DataArea = EntityKey = Period = "";
            TaskId = PrintTempletGroupId = 0;
            IsForPrint = ExportEmptyDimForm = false;
            // Always a non-null condition object, so callers can set its fields directly.
            ExportCondition = new ExportCondition();
            MultiDimItems = new List<MultiDimItem>();
            // On by default, unlike the other flags.
            RemoveHiddenCell = true;
        }
    }
}

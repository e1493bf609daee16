using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 汇总明细的单位与表间数据条件
    /// </summary>
    [Serializable]
    public class GatherEntityClass
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 会计期
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 数据域
        /// </summary>
        public string DataArea { get; set; }

        /// <summary>
        /// 表单ID
        /// </summary>
        public int FormID { get; set; }

        /// <summary>
        /// 单位视图ID
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 汇总的基准单位
        /// </summary>
        public string BaseEntity { get; set; }

        /// <summary>
        /// 当前选中的单位
        /// </summary>
        public string SelectedEntity { get; set; }

        /// <summary>
        /// 选中的时期（时期实体的键）
        /// </summary>
        public List<string> SelectedPeriod { get; set; }

        /// <summary>
        /// 选中单元格的查询项，按数据关联ID分组
        /// </summary>
        public Dictionary<string, List<ShowItem>> SamePeriodLinks { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 汇总明细表格中一个数据列（转置时为一行）的字段定义
    /// </summary>
    [Serializable]
    public class FieldItemDefine
    {
        /// <summary>
        /// 字段编码
        /// </summary>
        public string FiledCode { get; set; }

        /// <summary>
        /// 字段表达式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 字段描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 字段所属数据关联ID
        /// </summary>
        public int DataLinkId { get; set; }

        /// <summary>
        /// 点击该字段后二级查询要读取的数据关联
        /// </summary>
        public List<int> ReadDataLinks { get; set; }

        /// <summary>
        /// 是否财务取数字段（可穿透）
        /// </summary>
        public bool IsFinancial { get; set; }

        /// <summary>
        /// 是否固定字段；非固定字段双击时按维度值穿透
        /// </summary>
        public bool IsFixed { get; set; }

        /// <summary>
        /// 维度字段对应的视图ID，大于0时单元格文字可换回维度键值
        /// </summary>
        public int ViewId { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions.View
{
    /// <summary>
    /// 浮动表的属性
    /// </summary>
    public class FloatingRowListProp
    {
        /// <summary>
        /// 所属分组
        /// </summary>
        public int GroupID { get; set; }

        /// <summary>
        /// 汇总加行
        /// </summary>
        public bool NeedPlusRow { get; set; }

        /// <summary>
        /// 表号
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 数据范围
        /// </summary>
        public String ListCondition { get; set; }

        /// <summary>
        /// 数据过滤
        /// </summary>
        public String ListFilter { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public String SortFields { get; set; }

        /// <summary>
        /// 排序方式
        /// </summary>
        public String SortFlags { get; set; }

        /// <summary>
        /// 最大行数
        /// </summary>
        public int MaxRowCount { get; set; }

        /// <summary>
        /// 分类列名
        /// </summary>
        public String ClassifyFields { get; set; }

        /// <summary>
        /// 层次缩进
        /// </summary>
        public String ClassifyWidths { get; set; }

        /// <summary>
        /// 分类汇总
        /// </summary>
        public bool ClassifySumOnly { get; set; }

        /// <summary>
        /// 标识段
        /// </summary>
        public List<String> SharedFields { get; set; }
        public FloatingRowListProp()
        {
            SharedFields = new List<string>();
        }
    }
}

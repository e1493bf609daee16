using System.Collections.Generic;

using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// 指标过滤界面数据类
    /// </summary>
    public class FieldFilterProvider : WebFromProvider, IFieldFilterProvider
    {
        /// <summary>
        /// 与“过滤范围”展示框相关联的任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 与“过滤范围”展示框相关联的时期
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 与“过滤范围”展示框相关联的数据分区编码
        /// </summary>
        public string DataArea { get; set; }

        /// <summary>
        /// 与“录入表”展示框相关联的Form ID
        /// </summary>
        public string FormKey { get; set; }

        /// <summary>
        /// “过滤范围”展示框的绑定内容
        /// </summary>
        public string TaskOption { get; set; }

        /// <summary>
        /// “时期”展示框的绑定内容
        /// </summary>
        public string PeriodOption { get; set; }

        /// <summary>
        /// 过滤指标的ID列表
        /// </summary>
        public IList<string> FilterFields { get; set; }

        /// <summary>
        /// 该界面的数据是否经过修改
        /// </summary>
        public bool DataModified { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string AlertInfo { get; set; }
    }
}

using System;

namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 汇总明细表格的显示条件
    /// </summary>
    [Serializable]
    public class GatherGridClass
    {
        /// <summary>
        /// 是否行列转置
        /// </summary>
        public bool IsTranspose { get; set; }

        /// <summary>
        /// 是否显示零值
        /// </summary>
        public bool IsShowZero { get; set; }

        /// <summary>
        /// 汇总类型："gather"（节点汇总）或 "history"（期初）
        /// </summary>
        public string GatherType { get; set; }

        /// <summary>
        /// 取数参照
        /// </summary>
        public Global.RefType ReferenceType { get; set; }

        /// <summary>
        /// 显示哪些单位（同级、直接下级或全部下级）
        /// </summary>
        public ShowEntityEnum ShowDirectChildOnly { get; set; }
    }
}

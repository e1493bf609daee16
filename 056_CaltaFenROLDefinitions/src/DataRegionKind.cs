using CaltaFen.Library.Basic;
using System;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区域类型
    /// </summary>
    [Serializable]
    public enum DataRegionKind : byte
    {
        /// <summary>
        /// 简单区域
        /// </summary>
        dr_Simple,
        /// <summary>
        /// 滚动区域
        /// </summary>
        dr_Scroll,
        /// <summary>
        /// 列队列
        /// </summary>
        dr_ColList,
        /// <summary>
        /// 行队列
        /// </summary>
        dr_RowList
    }
}

/*
 * One selected cell's item for the summary-detail query. It carries the data link, floating-row
 * key, value, unit and summary settings. Equality and hashing use only DataLinkId and FloatKey,
 * with a null key treated as empty. A list's Contains therefore matches an item whatever its
 * value, unit, level or amount field.
 */
using System;

namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 选中单元格的汇总明细查询项：一个数据关联（浮动区时带浮动行主键）及其值、单位
    /// </summary>
    [Serializable]
    public class ShowItem
    {
        /// <summary>
        /// 数据关联ID
        /// </summary>
        public int DataLinkId { get; set; }

        /// <summary>
        /// 浮动行主键，固定区或空浮动区为空串
        /// </summary>
        public string FloatKey { get; set; }

        /// <summary>
        /// 单元格的值
        /// </summary>
        public string FieldValue { get; set; }

        /// <summary>
        /// 金额单位
        /// </summary>
        public double Unit { get; set; }

        /// <summary>
        /// 浮动行的汇总级次（TotalGrade）
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 汇总金额字段的数据关联ID（TotalLinkId）
        /// </summary>
        public int AmountField { get; set; }

        /// <summary>
        /// 同一数据关联、同一浮动行为同一项（列表用 Contains 去重）
        /// </summary>
        public override bool Equals(object obj)
        {
            ShowItem other = obj as ShowItem;
            if (other == null)
            {
                return false;
            }
            // A null FloatKey counts as empty. Items 5/null and 5/"" are equal, while 5/"A" and
            // 6/"A" are not.
            return this.DataLinkId == other.DataLinkId && string.Equals(this.FloatKey ?? string.Empty, other.FloatKey ?? string.Empty);
        }

        public override int GetHashCode()
        {
            // Uses the same null-as-empty rule as Equals, so items that are equal also hash
            // equally.
            return this.DataLinkId ^ (this.FloatKey ?? string.Empty).GetHashCode();
        }
    }
}

/*
 * This serializable message carries a floating-area total request: which fields to total, at which
 * grades, and whether only the sums show. A cancel request instead sets IsCancel and leaves the
 * other properties empty.
 */
using System;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 数据录入浮动区域的汇总设置消息：汇总的字段（FloadTotal）、汇总级次（FloadGrade）、
    /// 是否只显示合计（FloadOnlySum）；IsCancel 为 true 时取消汇总。
    /// </summary>
    [Serializable]
    public class DataInuptTotalMSG
    {
        /// <summary>
        /// Used for cancel messages, where only IsCancel is set afterwards.
        /// </summary>
        public DataInuptTotalMSG()
        {
        }

        /// <summary>
        /// IsCancel stays false, so a message built this way always asks for a total.
        /// </summary>
        public DataInuptTotalMSG(string floadTotal, string floadGrade, bool floadOnlySum)
        {
            FloadTotal = floadTotal;
            FloadGrade = floadGrade;
            FloadOnlySum = floadOnlySum;
        }

        /// <summary>汇总的字段</summary>
        public string FloadTotal { get; set; }

        /// <summary>汇总级次</summary>
        public string FloadGrade { get; set; }

        /// <summary>是否只显示合计数</summary>
        public bool FloadOnlySum { get; set; }

        /// <summary>取消汇总</summary>
        public bool IsCancel { get; set; }
    }
}

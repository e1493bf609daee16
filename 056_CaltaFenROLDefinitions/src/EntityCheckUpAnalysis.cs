using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 单位核查结果的分析：按原因代码分组的调入、调出记录和本年、上年单位数
    /// </summary>
    [Serializable]
    public class EntityCheckUpAnalysis
    {
        /// <summary>
        /// 调入记录，键为增加原因代码，"-1"为原因未知
        /// </summary>
        public Dictionary<string, List<EntityCheckUpRecord>> Increase { get; set; }

        /// <summary>
        /// 调出记录，键为减少原因代码，"-1"为原因未知
        /// </summary>
        public Dictionary<string, List<EntityCheckUpRecord>> Decrease { get; set; }

        /// <summary>
        /// 调入单位数
        /// </summary>
        public int IncreaseCount { get; set; }

        /// <summary>
        /// 调出单位数
        /// </summary>
        public int DecreaseCount { get; set; }

        /// <summary>
        /// 本年度单位数
        /// </summary>
        public int CurrentYCount { get; set; }

        /// <summary>
        /// 上年度单位数
        /// </summary>
        public int LastYCount { get; set; }
    }
}

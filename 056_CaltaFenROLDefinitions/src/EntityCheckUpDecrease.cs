using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表数据校核设置的系数（减少单位的减少原因），保存在<code>EntityCheckUpDecrease</code>表中
    /// </summary>
    [Serializable]
    public class EntityCheckUpDecrease
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 时期
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 单位主代码
        /// </summary>
        public string DWZDM { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string DWMC { get; set; }

        /// <summary>
        /// 减少原因
        /// </summary>
        public string JSYS { get; set; }
    }
}

/*
 * Holds one entity check record with its key, check values and the previous and current entity
 * counts, and can make an independent copy.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表数据校核检查值，保存在<code>EntityCheckUpRecord</code>表中
    /// </summary>
    [Serializable]
    public class EntityCheckUpRecord
    {
        /// <summary>
        /// 记录的主键
        /// </summary>
        public EntityCheckUpKey Key { get; set; }

        /// <summary>
        /// 检查值
        /// </summary>
        public EntityCheckUpData CheckUpData { get; set; }

        /// <summary>
        /// 上一年度的单位数
        /// </summary>
        public int LastEntityCount { get; set; }

        /// <summary>
        /// 本年度的单位数
        /// </summary>
        public int CurrentEntityCount { get; set; }

        /// <summary>
        /// 复制一条记录，主键和检查值也一起复制，改动副本不影响原记录
        /// </summary>
        public EntityCheckUpRecord Clone()
        {
            // MemberwiseClone already copies both counts. Key and CheckUpData are then replaced by
            // their own clones, and a null member stays null.
            EntityCheckUpRecord record = (EntityCheckUpRecord)MemberwiseClone();
            record.Key = Key == null ? null : Key.Clone();
            record.CheckUpData = CheckUpData == null ? null : CheckUpData.Clone();
            return record;
        }
    }
}

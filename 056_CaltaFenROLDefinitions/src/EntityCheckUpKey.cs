using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表数据校核检查值的主键：任务、时期、单位主代码和校核类型
    /// </summary>
    [Serializable]
    public class EntityCheckUpKey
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
        /// 校核类型
        /// </summary>
        public EntityCheckUpType CheckType { get; set; }

        /// <summary>
        /// 复制一个主键
        /// </summary>
        public EntityCheckUpKey Clone()
        {
            return (EntityCheckUpKey)MemberwiseClone();
        }
    }
}

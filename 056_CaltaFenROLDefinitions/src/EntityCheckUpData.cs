using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体表数据校核检查值：单位的名称、代码、上年代码和增减原因
    /// </summary>
    [Serializable]
    public class EntityCheckUpData
    {
        /// <summary>
        /// 单位名称
        /// </summary>
        public string DWMC { get; set; }

        /// <summary>
        /// 单位代码
        /// </summary>
        public string DWDM { get; set; }

        /// <summary>
        /// 上年代码
        /// </summary>
        public string SNDM { get; set; }

        /// <summary>
        /// 增减原因
        /// </summary>
        public string ZJYS { get; set; }

        /// <summary>
        /// 校核错误说明
        /// </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// 复制一个检查值
        /// </summary>
        public EntityCheckUpData Clone()
        {
            return (EntityCheckUpData)MemberwiseClone();
        }
    }
}

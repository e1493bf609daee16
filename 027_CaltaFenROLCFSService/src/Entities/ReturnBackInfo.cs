using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 返回
    /// </summary>
    [System.Serializable]
    public class ReturnBackInfo
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 详细信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 异常
        /// </summary>
        public Exception Exception { get; set; }
    }
}

using System;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 服务端信息
    /// </summary>
    [Serializable]
    public class ServerInfo
    {
        /// <summary>
        /// 服务端定义ID
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 服务端定义Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 编号方案
        /// </summary>
        public string FormulaCode { get; set; }
    }
}

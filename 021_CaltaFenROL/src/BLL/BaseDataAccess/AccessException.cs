using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    /// <summary>
    /// 数据接入异常类
    /// </summary>
    public class AccessException : Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="accessService">数据接入服务名称</param>
        public AccessException(AccessService accessService)
            : this(accessService, string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="accessService">数据接入服务名称</param>
        /// <param name="message">异常信息</param>
        public AccessException(AccessService accessService, string message)
            : base(accessService.Name + "数据接入异常：" + message)
        {
        }
    }
}

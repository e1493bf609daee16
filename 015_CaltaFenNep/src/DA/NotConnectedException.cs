using System;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 未能连接数据库异常：打开数据库连接或开始事务失败时抛出，原因放在内部异常中。
    /// </summary>
    /// <remarks>
    /// 记录日志时据此判断是否为连接失败，从而等待后重试。
    /// </remarks>
    [Serializable]
    public class NotConnectedException : DaException
    {
        #region Constructors

        /// <summary>
        /// 未能连接数据库异常构造函数
        /// </summary>
        /// <param name="innerException">打开连接或开始事务时出现的异常</param>
        public NotConnectedException(Exception innerException)
            : base(innerException == null ? "未能连接数据库。" : "未能连接数据库：" + innerException.Message, innerException)
        {
        }

        /// <summary>
        /// 未能连接数据库异常构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected NotConnectedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}

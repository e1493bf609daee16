using System;
using System.Data;
using System.Runtime.Serialization;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据访问异常类
    /// </summary>
    [Serializable]
    public class DaException : DataException
    {
        #region Constructors

        /// <summary>
        /// 数据异常构造函数
        /// </summary>
        /// <param name="innerException"></param>
        public DaException(Exception innerException)
            : base(innerException == null ? "数据访问错误。" : "数据访问错误：" + innerException.Message, innerException)
        {
        }

        /// <summary>
        /// 数据异常构造函数
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public DaException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// 数据异常构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}

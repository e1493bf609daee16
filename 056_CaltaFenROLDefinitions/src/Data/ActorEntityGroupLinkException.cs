/*
 * Exception for failures in actor-to-entity-group link handling. Subclasses pass their own
 * message, while code in this assembly wraps a causing exception and appends its message to a
 * fixed prefix.
 */
using System;

namespace CaltaFen.ROL.Definitions.Data
{
    /// <summary>
    /// 表示参与者与实体分组关联处理中可能出现的异常
    /// </summary>
    public class ActorEntityGroupLinkException : Exception
    {
        /// <summary>
        /// 使用指定的错误消息初始化<see cref="ActorEntityGroupLinkException"/>类的新实例
        /// </summary>
        /// <param name="message">指定错误消息</param>
        protected ActorEntityGroupLinkException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 使用指定的异常信息初始化<see cref="ActorEntityGroupLinkException"/>类的新实例
        /// </summary>
        /// <param name="exception">导致当前异常的异常</param>
        internal ActorEntityGroupLinkException(Exception exception)
            : base("参与者与实体分组关联关系出现了错误，错误信息是：" + (exception == null ? string.Empty : exception.Message), exception)
        {
            // The base constructor has already run by this point, which is why the message
            // expression tolerates null. The null cause is then rejected here with
            // ArgumentNullException.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
        }
    }
}

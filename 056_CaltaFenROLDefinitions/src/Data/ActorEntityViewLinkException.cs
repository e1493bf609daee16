/*
 * Exception for failures in actor-to-entity-view link handling. Subclasses supply a message, and
 * code inside this assembly wraps a causing exception, whose message follows a fixed prefix.
 */
using System;

namespace CaltaFen.ROL.Definitions.Data
{
    /// <summary>
    /// 表示参与者与实体视图关联处理中可能出现的异常
    /// </summary>
    public class ActorEntityViewLinkException : Exception
    {
        /// <summary>
        /// 使用指定的错误消息初始化<see cref="ActorEntityViewLinkException"/>类的新实例
        /// </summary>
        /// <param name="message">指定错误消息</param>
        protected ActorEntityViewLinkException(string message)
            : base(message)
        {}

        /// <summary>
        /// 使用指定的异常信息初始化<see cref="ActorEntityViewLinkException"/>类的新实例
        /// </summary>
        /// <param name="exception">导致当前异常的异常</param>
        internal ActorEntityViewLinkException(Exception exception)
            : base("参与者与实体视图关联关系出现了错误，错误信息是：" + (exception == null ? string.Empty : exception.Message), exception)
        {
            // The message is built in the base call before this check runs, so that expression
            // must handle null. Only afterwards is a missing cause rejected with
            // ArgumentNullException.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
        }
    }
}

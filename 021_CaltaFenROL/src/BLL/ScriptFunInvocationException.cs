/*
 * Wraps an error from a task script function. It keeps the user-facing message, the script's
 * exception as InnerException, and the function name and task ID.
 */
using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 调用任务脚本函数时出现的异常：Message 是给用户看的提示，InnerException 是脚本抛出的原异常。
    /// </summary>
    [Serializable]
    public class ScriptFunInvocationException : Exception
    {
        public ScriptFunInvocationException(string message, Exception innerException, string methodName, int taskId)
            : base(message, innerException)
        {
            // Both values are fixed at construction, since the setters are private.
            MethodName = methodName;
            TaskId = taskId;
        }

        /// <summary>
        /// 调用的脚本函数名
        /// </summary>
        public string MethodName { get; private set; }

        /// <summary>
        /// 脚本所属任务ID
        /// </summary>
        public int TaskId { get; private set; }
    }
}

using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 调用任务脚本函数时出现的异常；消息是给用户看的说明，InnerException 是脚本抛出的原始异常。
    /// </summary>
    [Serializable]
    public class ScriptFunInvocationException : Exception
    {
        public ScriptFunInvocationException(string message, Exception innerException, string methodName, int taskId)
            : base(message, innerException)
        {
            this.MethodName = methodName;
            this.TaskId = taskId;
        }

        /// <summary>出错的脚本函数名</summary>
        public string MethodName { get; private set; }

        /// <summary>脚本所属的任务</summary>
        public int TaskId { get; private set; }
    }
}

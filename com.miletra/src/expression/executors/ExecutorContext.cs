/*
 * Holds the variables and the optional exception handler shared by executors; handleException
 * passes a failure to the handler when one is set and rethrows it otherwise, so callers keep
 * running only when a handler exists.
 */
using System;
using com.miletra.expression.var;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 执行器共用的环境：变量与异常处理。
    /// </summary>
    public class ExecutorContext
    {
        public ExecutorContext()
        {
            Variables = new VariableManager();
        }

        /// <summary>执行时可用的变量</summary>
        public VariableManager Variables { get; protected set; }

        /// <summary>执行中异常的处理者；没有时异常照常抛出</summary>
        public ExceptionHandler HandleException { get; set; }

        /// <summary>交给异常处理者；没有处理者时再抛出</summary>
        public void handleException(object cause, Exception exception)
        {
            if (HandleException == null)
                throw exception;
            HandleException(cause, exception);
        }
    }
}

/*
 * Base for executors that run inside a region: it passes the global context to ExecutorBase and
 * keeps the region's ExecContext, so all sub-executors of one region see the same current row.
 */
namespace com.miletra.expression.executors
{
    /// <summary>
    /// 区域执行器内的执行器：在区域的每一行，用区域的执行环境（当前行的维度值）执行一次。
    /// </summary>
    public abstract class SubExecutor : ExecutorBase
    {
        protected SubExecutor(ExprExecContext execContext)
            : base(execContext.GlobalContext)
        {
            ExecContext = execContext;
        }

        /// <summary>所在区域的执行环境</summary>
        public ExprExecContext ExecContext { get; private set; }

        /// <summary>执行的项数</summary>
        public abstract int Count { get; }
    }
}

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 表达式执行的全局环境，由使用者派生以提供取数所需的对象。
    /// </summary>
    public class ExprGlobalContext
    {
        /// <summary>
        /// 建立使用本全局环境的执行环境
        /// </summary>
        public ExprExecContext CreateExecContext()
        {
            return new ExprExecContext(this);
        }
    }
}

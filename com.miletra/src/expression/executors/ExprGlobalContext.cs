/*
 * Global context that derived classes extend with data-access objects; on top of the variables and
 * exception handling of ExecutorContext it adds a lazily created statistic cache, the
 * check-failure handler and the formatting used for check error text.
 */
using com.miletra.expression.data;
using com.miletra.expression.var;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 表达式执行的全局环境，由使用者派生以提供取数所需的对象。
    /// </summary>
    public class ExprGlobalContext : ExecutorContext
    {
        public ExprGlobalContext()
        {
        }

        /// <summary>
        /// 以环境变量建立：各环境变量在本环境的变量表中可用（变量表是本环境自己的）。
        /// </summary>
        public ExprGlobalContext(VariableManager environmentVariables)
        {
            if (environmentVariables != null)
            {
                // The base constructor has already created Variables, so the environment's
                // variables are added into this context's own list; a null manager leaves it
                // empty.
                foreach (Variable variable in environmentVariables.Variables)
                    Variables.add(variable);
            }
        }

        /// <summary>按批值缓存的统计结果（批处理执行时使用）</summary>
        public StatItemReaders StatItemReaders
        {
            // Created on first access, so contexts that never read statistics never build the
            // cache.
            get { return _statItemReaders ?? (_statItemReaders = new StatItemReaders()); }
        }

        private StatItemReaders _statItemReaders;

        /// <summary>审核不通过时的处理者（审核执行时使用）</summary>
        public CheckErrorHandler HandleCheckError { get; set; }

        /// <summary>
        /// 建立使用本全局环境的执行环境
        /// </summary>
        public ExprExecContext CreateExecContext()
        {
            return new ExprExecContext(this);
        }

        /// <summary>把数据格式化为显示的文字（如审核出错的数据说明）</summary>
        public virtual string FormatExprData(AbstractData data)
        {
            // A null value formats as an empty string; derived contexts can override this to
            // change how data appears in check error text.
            return data == null ? string.Empty : data.AsString;
        }
    }
}

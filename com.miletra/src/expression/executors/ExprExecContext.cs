/*
 * Carries one evaluation's state: the global context, a local object and the current dimension
 * values. A child context shares the parent's global and local objects but gets its own
 * NameValueSet built from the parent's dimension values, so replacing the child's CurrentDimValues
 * leaves the parent's untouched.
 */
using com.miletra.expression.common;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 一次表达式计算的执行环境：全局环境、当前的局部对象（如所在的表）与当前维度值。
    /// </summary>
    public class ExprExecContext
    {
        public ExprExecContext(ExprGlobalContext globalContext)
        {
            GlobalContext = globalContext;
        }

        /// <summary>
        /// 以另一个执行环境为基础：共用全局环境、局部对象，复制当前维度值。
        /// </summary>
        public ExprExecContext(ExprExecContext parent)
        {
            GlobalContext = parent.GlobalContext;
            LocalContext = parent.LocalContext;
            if (parent.CurrentDimValues != null)
                CurrentDimValues = new NameValueSet(parent.CurrentDimValues);
        }

        public ExprGlobalContext GlobalContext { get; private set; }

        /// <summary>局部对象，如正在计算的表</summary>
        public object LocalContext { get; set; }

        /// <summary>当前各维度的值</summary>
        public INameValueProvider CurrentDimValues { get; set; }
    }
}

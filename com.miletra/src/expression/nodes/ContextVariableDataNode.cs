/*
 * A variable node that looks up a same-named variable in the execution context's global variables
 * each time it is read or written. It falls back to the variable bound at parse time when no
 * context, variable set or match exists.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.var;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 执行时读写执行环境中同名变量的变量节点（环境中没有该变量时读写解析时的变量）。
    /// </summary>
    public class ContextVariableDataNode : VariableDataNode
    {
        public ContextVariableDataNode(Variable variable)
            : base(variable)
        {
        }

        private Variable Resolve(ExprExecContext context)
        {
            // Any missing link in the context chain, including a null context, leads to the
            // parse-time variable, not an exception.
            if (context != null && context.GlobalContext != null && context.GlobalContext.Variables != null)
            {
                Variable v = context.GlobalContext.Variables.find(_variable.VarName);
                if (v != null)
                    return v;
            }
            return _variable;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return Resolve(exprExecContext).VarValue;
        }

        public override void assignData(ExprExecContext context, AbstractData newValue)
        {
            Variable v = Resolve(context);
            // An assignment is refused when either the resolved variable or the parse-time
            // variable is read-only. The error message always names the parse-time variable.
            if (v.IsReadOnly || _variable.IsReadOnly)
                throw new ExpressionException("只读变量【" + _variable.VarName + "】不允许赋值");
            v.VarValue = newValue;
        }
    }
}

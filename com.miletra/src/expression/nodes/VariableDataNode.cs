/*
 * Data node bound to a Variable. Its type, value, writability and display text are all read live
 * from that variable, so changes to the variable show up at once. Assignment writes back into the
 * variable unless the variable is read-only.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.var;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 引用变量的节点。
    /// </summary>
    public class VariableDataNode : DynamicDataNode
    {
        protected Variable _variable;

        public VariableDataNode(Variable variable)
        {
            // The variable is not checked for null here. Every member below dereferences it.
            _variable = variable;
        }

        public Variable Variable
        {
            get { return _variable; }
        }

        public string VarCode
        {
            get { return _variable.VarName; }
        }

        public override int GetResultType()
        {
            return _variable.DataType;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // The execution context is ignored. The value comes only from the variable, so every
            // evaluation of the tree shares the same storage.
            return _variable.VarValue;
        }

        public override bool assignTest()
        {
            // Lets the caller learn ahead of time what assignData would reject.
            return !_variable.IsReadOnly;
        }

        public override void assignData(ExprExecContext context, AbstractData newValue)
        {
            // The check is repeated here, so a write to a read-only variable throws even if
            // assignTest was never called.
            if (_variable.IsReadOnly)
                throw new ExpressionException("只读变量【" + _variable.VarName + "】不允许赋值");
            _variable.VarValue = newValue;
        }

        public override string GetDescription(object getAider)
        {
            // Shows the title when one is set. A null or empty title falls back to the variable
            // name.
            return string.IsNullOrEmpty(_variable.Title) ? _variable.VarName : _variable.Title;
        }
    }
}

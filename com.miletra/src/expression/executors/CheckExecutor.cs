/*
 * Evaluates check expressions for each task and reports every one whose result is a BoolData false
 * to the global HandleCheckError, together with the current dimension values and a text of the
 * compared operands. Results of any other type are never reported. Exceptions go to the global
 * exception handler, so one failing check does not stop the rest while a handler is set.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.operators;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 审核执行器：在每一行计算各审核表达式，结果为假（逻辑值 false）时交给全局环境的 HandleCheckError，
    /// 并给出比较两边的数据作为出错数据；结果不是逻辑值（如分级预警等过程）时不算出错。
    /// </summary>
    public class CheckExecutor : SubExecutor
    {
        private readonly List<CheckExpression> _expressions = new List<CheckExpression>();

        public CheckExecutor(ExprExecContext execContext)
            : base(execContext)
        {
            Priority = 140;
        }

        public override int Count
        {
            get { return _expressions.Count; }
        }

        public CheckExpression this[int index]
        {
            get { return _expressions[index]; }
        }

        public void add(CheckExpression expression)
        {
            if (!_expressions.Contains(expression))
                _expressions.Add(expression);
        }

        public void addAll(CheckExecutor other)
        {
            foreach (CheckExpression expression in other._expressions)
                add(expression);
        }

        protected override bool doExecution(object taskInfo)
        {
            foreach (CheckExpression expression in _expressions)
            {
                try
                {
                    AbstractData result = expression.GetResult(ExecContext);
                    // Nothing is reported when no HandleCheckError is set, and the error text is
                    // built only for a false result, since building it evaluates the operands
                    // again.
                    if (result is BoolData && !result.AsBool && Context.HandleCheckError != null)
                        Context.HandleCheckError(ExecContext.CurrentDimValues, expression, GetErrorData(expression));
                }
                catch (System.Exception e)
                {
                    Context.handleException(expression.ExtraInfo ?? expression, e);
                }
            }
            return true;
        }

        /// <summary>比较式两边的值，如“120 &lt;&gt; 100”；不是比较式时为空</summary>
        private string GetErrorData(CheckExpression expression)
        {
            // Only a top-level binary comparison yields error data: both operands are evaluated
            // again and formatted by FormatExprData, with the operator's text between single
            // spaces; any other main node gives an empty string.
            BinaryOperatorNode compare = expression.MainNode as BinaryOperatorNode;
            if (compare == null || !BinaryOperatorNode.IsCompare(compare.Operator))
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            sb.Append(Context.FormatExprData(compare.Left.GetResult(ExecContext)));
            sb.Append(' ').Append(compare.Operator).Append(' ');
            sb.Append(Context.FormatExprData(compare.Right.GetResult(ExecContext)));
            return sb.ToString();
        }
    }
}

/*
 * Runs a list of assignment expressions in insertion order for each task, all against the shared
 * ExecContext. A task that supplies dimension values first becomes the current dimension values,
 * so the expressions read that row. A failing expression does not stop the others when the global
 * context has an exception handler; without one the exception propagates and the remaining
 * expressions are not run.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 运算执行器：依次执行各运算表达式（赋值）。出错的表达式交给全局环境的异常处理者，以表达式的附加信息为出错对象。
    /// runTask/checkRunTask 的任务是当前行的维度值（INameValueProvider）时，先以它为当前维度值。
    /// </summary>
    public class CalcExecutor : SubExecutor
    {
        private readonly List<Expression> _expressions = new List<Expression>();

        public CalcExecutor(ExprExecContext execContext)
            : base(execContext)
        {
            Priority = 120;
        }

        public override int Count
        {
            get { return _expressions.Count; }
        }

        public Expression this[int index]
        {
            get { return _expressions[index]; }
        }

        public void add(Expression expression)
        {
            // Duplicates are ignored, so addAll from an overlapping executor keeps each expression
            // once.
            if (!_expressions.Contains(expression))
                _expressions.Add(expression);
        }

        public void addAll(CalcExecutor other)
        {
            foreach (Expression expression in other._expressions)
                add(expression);
        }

        protected override void doPreparation(object taskInfo)
        {
            INameValueProvider dimValues = taskInfo as INameValueProvider;
            // Only an INameValueProvider task changes the current row, and the same object is not
            // installed twice; a NameValueSet is used as is, and any other provider is wrapped in
            // a new NameValueSet.
            if (dimValues != null && ExecContext.CurrentDimValues != taskInfo)
                ExecContext.CurrentDimValues = dimValues as NameValueSet ?? new NameValueSet(dimValues);
        }

        protected override bool doExecution(object taskInfo)
        {
            foreach (Expression expression in _expressions)
            {
                try
                {
                    expression.GetResult(ExecContext);
                }
                catch (System.Exception e)
                {
                    // The expression's ExtraInfo is reported as the cause when it has one,
                    // otherwise the expression itself.
                    Context.handleException(expression.ExtraInfo ?? expression, e);
                }
            }
            return true;
        }
    }
}

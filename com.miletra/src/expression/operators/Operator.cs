/*
 * Base for the pluggable operators that OperatorNode delegates to. Each operator has a spelling
 * and an optional display title, reports whether it assigns, and supplies its own result typing
 * and evaluation over the two operand nodes.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.operators
{
    /// <summary>
    /// 运算符：OperatorNode 的计算交给它，运算数是节点的 Operand1、Operand2（一元运算的 Operand2 为 VOID）。
    /// </summary>
    public abstract class Operator
    {
        protected Operator(string name)
            : this(name, null)
        {
        }

        protected Operator(string name, string title)
        {
            Name = name;
            Title = title;
        }

        /// <summary>运算符的写法</summary>
        public string Name { get; private set; }

        /// <summary>运算符的中文说明（公式构建界面上显示）</summary>
        public string Title { get; private set; }

        /// <summary>运算符的写法（同 Name）</summary>
        public string Sign
        {
            // Sign and sign both return Name, and title returns Title. They are extra names for
            // existing properties and hold no state of their own.
            get { return Name; }
        }

        /// <summary>同 Sign</summary>
        public string sign
        {
            get { return Name; }
        }

        /// <summary>同 Title</summary>
        public string title
        {
            get { return Title; }
        }

        /// <summary>是否是赋值运算</summary>
        public virtual bool isAssign()
        {
            // Only assignment operators override this to return true.
            return false;
        }

        /// <summary>结果类型</summary>
        public abstract int judgeResultType(Node operand1, Node operand2);

        /// <summary>计算</summary>
        public abstract AbstractData calculate(ExprExecContext context, Node operand1, Node operand2);

        public override string ToString()
        {
            // Gives the spelling, so an operator prints as it is written in an expression.
            return Name;
        }
    }
}

using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 解析得到的一个完整表达式，MainNode 是语法树的根。
    /// </summary>
    public class Expression : Node
    {
        public Expression(Node mainNode, string text)
            : base(mainNode == null ? null : mainNode.Token)
        {
            MainNode = mainNode;
            Text = text;
        }

        /// <summary>语法树的根</summary>
        public Node MainNode { get; private set; }

        /// <summary>表达式原文</summary>
        public string Text { get; private set; }

        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        {
            if (index != 0)
                throw new System.ArgumentOutOfRangeException("index");
            return MainNode;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return MainNode.GetResult(exprExecContext);
        }

        public override int GetResultType()
        {
            return MainNode.GetResultType();
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            MainNode.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
        }

        public override string GetDescription(object getAider)
        {
            return MainNode.GetDescription(getAider);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}

/*
 * Represents a function call whose arguments are child nodes. Evaluation, result type, SQL
 * convertibility and SQL generation are all handed to the Function along with the full parameter
 * list, so the function decides what to do with each argument. The static helpers give nodes their
 * global context before execution.
 */
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 函数调用节点：参数是子节点，计算交给函数。
    /// </summary>
    public class FunctionNode : Node
    {
        /// <summary>参数（子节点）</summary>
        protected NodeList parameters = new NodeList();

        public FunctionNode(Token token, Function function)
            : base(token)
        {
            Function = function;
        }

        public FunctionNode(Token token, Function function, NodeList parameters)
            : this(token, function)
        {
            // Goes through the setter, so a null list is replaced with an empty one.
            Parameters = parameters;
        }

        public Function Function { get; private set; }

        /// <summary>用全局环境初始化 container 所包含的全部节点（函数节点由此取得执行时的环境）</summary>
        public static void InitNodeContext(NodeContainer container, ExprGlobalContext context)
        {
            container.InitContext(context);
        }

        /// <summary>同上，container 的各直接子节点以 owner 为其所在的容器</summary>
        public static void InitNodeContext(NodeContainer owner, NodeContainer container, ExprGlobalContext context)
        {
            // Each direct child of container is first given owner as its container and then
            // initialised with the global context; null children are skipped.
            for (int i = 0, n = container.ChildCount; i < n; i++)
            {
                Node child = container.GetChild(i);
                if (child != null)
                {
                    child.InitContext(owner, context);
                    child.InitContext(context);
                }
            }
        }

        public NodeList Parameters
        {
            get { return parameters; }
            // Null becomes an empty list, so ChildCount and GetChild never see a null list.
            set { parameters = value ?? new NodeList(); }
        }

        public override int ChildCount
        {
            get { return parameters.Count; }
        }

        public override Node GetChild(int index)
        {
            return parameters[index];
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // Arguments are handed over as nodes, not values, so any evaluation of them happens
            // inside the function.
            return Function.callFunction(exprExecContext, Parameters);
        }

        public override int GetResultType()
        {
            return Function.judgeResultType(Parameters);
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return Function.canConvertToSQL(databaseType, Parameters);
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            Function.generateSQLExpression(databaseType, Parameters, sqlBuffer, useNvlCalc, isAssign);
        }
    }
}

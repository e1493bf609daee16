/*
 * Implements the EVAL function, and through the protected constructor lets subclasses register the
 * same behaviour under another name. Parse-time validation happens in createFunctionNode. It
 * allocates the query fields of the value expression with the shared QueryAllocator and checks the
 * expression's data region before creating an EvalNode. The Function-level evaluation entry points
 * throw, so values come only from that node.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>求值函数</summary>
    public class Eval : Function, FunctionNodeCreator
    {
        #region 成员属性

        /// <summary>
        /// Shared by every node this instance creates, and used only during createFunctionNode.
        /// </summary>
        private readonly QueryAllocator _queryAllocator;

        #endregion

        #region 构造函数

        /// <summary>构造函数</summary>
        /// <param name="queryAllocator">查询信息</param>
        protected Eval(QueryAllocator queryAllocator, string name)
            : base(name, "求表达式的值", "其它函数")
        {
            _queryAllocator = queryAllocator;
            Init();
        }

        /// <summary>构造函数</summary>
        /// <param name="queryAllocator">查询信息</param>
        public Eval(QueryAllocator queryAllocator) : base("EVAL", "求表达式的值", "其它函数")
        {
            _queryAllocator = queryAllocator;
            Init();
        }

        private void Init()
        {

            Description = "取指定值的含义";
            appendParameter("KeyData", "键表达式", 0);
            appendParameter("ValueExpression", "值表达式", 0);
        }

        #endregion

        #region 废弃？

        /// <summary>废弃方法</summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override int judgeResultType(NodeList parameters)
        {
            // Throws for any call, so the result type has to come from the node created below.
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>废弃方法</summary>
        /// <param name="context"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override AbstractData callFunction(ExprExecContext context, com.miletra.expression.nodes.NodeList parameters)
        {
            throw new System.InvalidOperationException("函数不被支持，或者使用方式不正确");
        }

        /// <summary>是否被SQL支持</summary>
        /// <param name="databaseType"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override bool canConvertToSQL(int databaseType, com.miletra.expression.nodes.NodeList parameters)
        {
            return false;
        }

        #endregion

        #region FunctionNodeCreator 成员

        /// <summary>创建表达式节点</summary>
        /// <param name="token">节点起始符</param>
        /// <param name="function">函数信息</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            // Only the second argument, ValueExpression, is validated; KeyData is passed through
            // unchanged.
            Node node = parameters[1];
            node.AllocAllQueryFields(_queryAllocator);
            var dims = node.QueryFields.GetDataRegion().Dimensions;
            var tmpCount = 1;
            // The region may have exactly one dimension, or two when one of them is 时期. For
            // example, a unit-only region passes, and unit plus 时期 gives tmpCount 2 and passes.
            // Unit plus account, or an empty region, throws.
            if (dims.Contains("时期"))
            {
                tmpCount++;
            }
            if ((dims.Count != tmpCount))
            {
                throw new com.miletra.expression.ExpressionException("求值函数值表达式数据范围无效");
            }
            return new EvalNode(token, function) {Parameters = parameters};
        }

        #endregion
    }
}

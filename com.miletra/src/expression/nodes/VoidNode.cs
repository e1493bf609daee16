using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 空参数（如 F(a,,b) 中间省略的参数），值为 VOID。
    /// </summary>
    public class VoidNode : Node
    {
        /// <summary>共用的空节点</summary>
        public static readonly VoidNode VOID = new VoidNode(null);

        public VoidNode(Token token)
            : base(token)
        {
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            return VoidData.VOID;
        }

        public override int GetResultType()
        {
            return DataType.VOID;
        }
    }
}

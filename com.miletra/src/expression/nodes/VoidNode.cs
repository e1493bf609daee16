/*
 * Placeholder node for an absent value. It always evaluates to VoidData.VOID with type VOID. There
 * are two shared instances, VOID for a missing operand and Omitted for a skipped argument. Both
 * are built with a null token.
 */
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
        /// <summary>共用的空节点（如没有值的运算数）</summary>
        public static readonly VoidNode VOID = new VoidNode(null);

        /// <summary>省略的参数：解析器以这个共用的节点填在省略参数的位置上</summary>
        public static readonly VoidNode Omitted = new VoidNode(null);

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

/*
 * Parse-time node for DefineFloatCopy. It captures FCID (through the base), Src and Dest from the
 * arguments. The engine builds the FloatCopyDefine from this node, and when the definition already
 * exists the node is visited as OnDefineFloatCopy.
 */
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    /// <summary>定义浮动行拷贝的函数节点。</summary>
    internal sealed class DefineFloatCopyNode : FC_DefiningFunctionNode
    {
        private readonly string _src;
        private readonly string _dest;

        internal DefineFloatCopyNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // An empty Src argument (a VoidNode) is kept as null rather than read as text.
            _src = parameters[1] is VoidNode ? null : GetArgumentX(1);
            _dest = GetArgumentX(2);
        }


        internal string Src { get { return _src; } }

        internal string Dest { get { return _dest; } }


        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            // Used only when the engine already holds a definition for this FCID.
            visitor.OnDefineFloatCopy(this);
        }
    }
}

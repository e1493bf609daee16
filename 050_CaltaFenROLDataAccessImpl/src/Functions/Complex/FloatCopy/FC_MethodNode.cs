/*
 * Parse-time node that turns the method name of one FC_Method call into a Method singleton.
 */
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_MethodNode : FC_DefiningFunctionNode
    {
        private readonly Method _method;

        internal FC_MethodNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // Matching ignores case, so "replace" gives Method.Replace. An unknown name fails
            // parsing with an ExpressionException that points at the argument's own token and
            // quotes the given text.
            if (!Method.TryValueOf(GetArgumentX(1), out _method))
            {
                throw new ExpressionException(parameters[1].Token, "无法识别的目标数据处理方法：" + GetArgumentX(1));
            }
        }

        internal Method Method
        {
            get { return _method; }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnMethod(this);
        }
    }
}

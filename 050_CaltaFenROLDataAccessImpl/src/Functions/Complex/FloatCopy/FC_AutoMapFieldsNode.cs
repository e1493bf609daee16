/*
 * Parse-time node that holds the automatic-matching flag of one FC_AutoMapFields call and passes
 * it to a definition visitor through OnAutoMapFields.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_AutoMapFieldsNode : FC_DefiningFunctionNode
    {
        private readonly Boolean _auto;

        internal FC_AutoMapFieldsNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // The second argument is required and must be exactly "TRUE" or "FALSE" as returned by
            // GetArgumentX. Any other value fails parsing with an ExpressionException at the call
            // token.
            String literal = GetArgumentX(1);
            if (System.String.Equals(literal, "TRUE")) { _auto = true; return; }
            if (System.String.Equals(literal, "FALSE")) { _auto = false; return; }
            throw new ExpressionException(token, "为第二个参数“AUTO”指定的值既不是“true”也不是“false”（不区分大小写）");
        }

        internal Boolean IsAuto
        {
            get { return _auto; }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnAutoMapFields(this);
        }
    }
}

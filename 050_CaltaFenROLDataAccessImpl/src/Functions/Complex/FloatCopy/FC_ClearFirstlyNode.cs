/*
 * Parse-time node for one FC_ClearFirstly call, holding the clear flag and the optional clear
 * condition for a definition visitor.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_ClearFirstlyNode : FC_DefiningFunctionNode
    {
        private readonly Boolean _clearFirstly;
        private readonly String _clearCondition;

        internal FC_ClearFirstlyNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // The flag must be exactly "TRUE" or "FALSE"; any other value fails parsing before the
            // condition is looked at.
            String literal = GetArgumentX(1);
            if (System.String.Equals(literal, "TRUE")) { _clearFirstly = true; }
            else if (System.String.Equals(literal, "FALSE")) { _clearFirstly = false; }
            else { throw new ExpressionException(token, "为第二个参数“ClearFirstly”指定的值既不是“true”也不是“false”（不区分大小写）"); }
            // ClearCondition stays null when the third argument is missing or empty. Otherwise it
            // keeps the expression's literal text rather than an evaluated value.
            if (parameters.Count > 2)
            {
                _clearCondition = (parameters[2] is VoidNode) ? null : GetArgumentLiteral(2);
            }
        }

        internal Boolean IsClearFirstly
        {
            get { return _clearFirstly; }
        }

        internal String ClearCondition
        {
            get { return _clearCondition; }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnClearFirstly(this);
        }
    }
}

/*
 * Parse-time node for one FC_Condition call.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_ConditionNode : FC_DefiningFunctionNode
    {
        private readonly String _filterExpression;

        internal FC_ConditionNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters) 
            : base(token, definingFunction, parameters)
        {
            // Keeps the filter argument's literal expression text instead of evaluating it here. A
            // visitor receives it through OnCondition.
            _filterExpression = GetArgumentLiteral(1);
        }

        internal String FilterExpression
        {
            get { return _filterExpression; }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnCondition(this);
        }
    }
}

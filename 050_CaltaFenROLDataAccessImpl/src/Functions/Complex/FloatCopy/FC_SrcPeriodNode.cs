/*
 * Parse-time node holding the period parts of one FC_SrcPeriod call.
 */
using System;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_SrcPeriodNode : FC_DefiningFunctionNode
    {
       private readonly String[] _periodParts;

        internal FC_SrcPeriodNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters) : base(token, definingFunction, parameters) {
            // Each argument after the identifier becomes one part, in order, so the array has one
            // entry fewer than the argument count.
            int c = parameters.Count - 1;
            String[] dp = new String[c];
            for (int i = 0; i < c; i++) {
                dp[i] = GetArgumentX(i + 1);
            }
            _periodParts = dp;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller's change to it is seen by later
        /// readers.
        /// </summary>
        internal String[] PeriodParts
        {
            get { return _periodParts; }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnSrcPeriod(this);
        }
    }
}

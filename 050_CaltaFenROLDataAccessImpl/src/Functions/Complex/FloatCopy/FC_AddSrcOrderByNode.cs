/*
 * Parse-time node for one FC_AddSrcOrderBy call. It validates and stores the order field and
 * direction, and passes itself to a definition visitor as an IOrderBy.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_AddSrcOrderByNode : FC_DefiningFunctionNode, IOrderBy
    {
        private readonly String _srcFieldName;
        private readonly Boolean _isDescending;

        public FC_AddSrcOrderByNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            _srcFieldName = GetArgumentX(1);
            // With fewer than three arguments, or an empty third one, the order is ascending.
            // Otherwise the literal from GetArgumentX must equal "TRUE" or "FALSE" exactly. Any
            // other value raises an ExpressionException at the call's token.
            if (parameters.Count > 2)
            {
                if (parameters[2] is VoidNode) { _isDescending = false; return; }
                String literal = GetArgumentX(2);
                if (System.String.Equals(literal, "TRUE")) { _isDescending = true; return; }
                if (System.String.Equals(literal, "FALSE")) { _isDescending = false; return; }
                throw new ExpressionException(token, "为第三个参数“IsDescending”指定的值既不是“true”也不是“false”（不区分大小写）");
            }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnAddSrcOrderBy(this);
        }

        public String FieldName
        {
            get { return _srcFieldName; }
        }

        public Boolean IsDescending
        {
            get { return _isDescending; }
        }
    }
}

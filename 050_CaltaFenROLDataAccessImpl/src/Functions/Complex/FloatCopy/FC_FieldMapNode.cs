/*
 * Parse-time node for one FC_FieldMap call. It stores the source and target field names and
 * exposes them through IFieldMap.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_FieldMapNode : FC_DefiningFunctionNode, IFieldMap
    {
        private readonly String _srcFieldName;
        private readonly String _destFieldName;

        internal FC_FieldMapNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters) : base(token, definingFunction, parameters)
        {
            // An empty second argument gives a null source name; GetArgumentX is called only when
            // that argument is present.
            _srcFieldName = (parameters[1] is VoidNode) ? null : GetArgumentX(1);
            _destFieldName = GetArgumentX(2);
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnFieldMap(this);
        }

        public String SrcFieldName
        {
            get { return _srcFieldName; }
        }

        public String DestFieldName
        {
            get { return _destFieldName; }
        }
    }
}

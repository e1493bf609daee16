/*
 * Parse-time node that collects the key field names of one FC_KeyFields call.
 */
using System;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_KeyFieldsNode : FC_DefiningFunctionNode {
        private readonly String[] _keyFields;

        internal FC_KeyFieldsNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters) : base(token, definingFunction, parameters) {
            // Every argument after the identifier becomes one key. For example, FC_KeyFields(id,
            // "A", "B") gives the array {"A", "B"}.
            int c = parameters.Count - 1;
            String[] keyFields = new String[c];
            for (int i = 0; i < c; i++) {
                keyFields[i] = GetArgumentX(i + 1);
            }
            _keyFields = keyFields;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the node's stored keys.
        /// </summary>
        internal String[] KeyFields
        {
            get { return (String[])_keyFields.Clone(); }
        }

        internal override void DoVisit(IFCDefiningFuncVisitor visitor)
        {
            visitor.OnKeyFields(this);
        }
    }
}

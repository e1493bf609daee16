/*
 * Defines the expression function that sets a query field's gather type, and the parse-tree node
 * each call produces. The function registers three parameters: query name, field name and gather
 * type. Its CreateDefiningFunctionNode builds a DQ_SetFieldGatherTypeNode. The node reads the
 * field name and parses the gather-type text in its constructor, so an unknown type fails while
 * the expression is being built rather than when a visitor runs. Visitors reach the node through
 * DoVisit and read FieldName and GatherType.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
    /// <summary>
    /// 设置查询的列的聚集类型的函数
    /// </summary>
    internal sealed class DQ_SetFieldGatherType : EBDQ_DefiningFunction
    {
        internal DQ_SetFieldGatherType()
            : base("DQ_SetFieldGatherType", "设置查询列的聚集类型")
        {
            Description = "设置查询列的聚集类型";
            appendParameter("QueryName", "查询的名称", isNotRecordWrite: true);
            appendParameter("FieldName", "列的名称", isNotRecordWrite: true);
            appendParameter("GatherType", "聚集类型", isNotRecordWrite: true);
        }

        protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new DQ_SetFieldGatherTypeNode(token, this, parameters);
        }
    }

    /// <summary>
    /// 设置查询的列的聚集类型的函数节点
    /// </summary>
    internal sealed class DQ_SetFieldGatherTypeNode : EBDQ_DefiningFunctionNode
    {
        private readonly string _fieldName;
        private readonly GatherType _gatherType;

        internal DQ_SetFieldGatherTypeNode(Token token, EBDQ_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            _fieldName = GetArgumentX(1);
            // GatherType.TryValueOf matches the English name case-insensitively or the Chinese
            // title exactly, so "sum" and "求和" both yield GatherType.Sum. On no match, the error
            // is reported at the third argument's token.
            if (!GatherType.TryValueOf(GetArgumentX(2), out _gatherType))
            {
                throw new ExpressionException(parameters[2].Token, "无法识别的聚集类型：" + GetArgumentX(2));
            }
        }

        internal string FieldName
        {
            get
            {
                return _fieldName;
            }
        }

        internal GatherType GatherType
        {
            get
            {
                return _gatherType;
            }
        }

        internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
        {
            visitor.OnSetFieldGatherType(this);
        }

        public override bool Equals(object obj)
        {
            //是否引用同一个对象
            if (obj == this) return true;
            DQ_SetFieldGatherTypeNode func = obj as DQ_SetFieldGatherTypeNode;
            // Equality ignores the query name and the gather type, so two nodes are equal whenever
            // their field names match.
            return func != null && string.Equals(_fieldName, func._fieldName);
        }

        public override int GetHashCode()
        {
            // Hashes the same field name that Equals compares, which keeps hash-based collections
            // consistent with Equals.
            return _fieldName.GetHashCode();
        }
    }

}

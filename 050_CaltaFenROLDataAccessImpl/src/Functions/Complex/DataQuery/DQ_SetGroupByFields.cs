/*
 * Defines a variadic expression function that names a query's grouping fields, and the node that
 * captures them. The function lets calls pass any number of field names after the query name. The
 * node copies those names into an array in its constructor, and DoVisit hands the node to the
 * visitor's OnSetGroupByFields.
 */
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
    /// <summary>
    /// 设置查询分组列的函数
    /// </summary>
    internal sealed class DQ_SetGroupByFields : EBDQ_DefiningFunction
    {
        internal DQ_SetGroupByFields()
            : base("DQ_SetGroupByFields", "设置查询的分组列")
        {
            Description = "设置查询的分组列";
            appendParameter("QueryName", "查询的名称", isNotRecordWrite: true);
            appendParameter("FieldNames", "列的名称", isNotRecordWrite: true);

            // Allows arguments beyond the declared FieldNames parameter, so one call can list
            // several grouping fields.
            IsInfiniteParameter = true;
        }

        protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new DQ_SetGroupByFieldsNode(token, this, parameters);
        }
    }

    /// <summary>
    /// 设置查询分组列的函数节点
    /// </summary>
    internal sealed class DQ_SetGroupByFieldsNode : EBDQ_DefiningFunctionNode
    {
        private readonly string[] _fieldNames;

        internal DQ_SetGroupByFieldsNode(Token token, EBDQ_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // Argument 0 is the query name, so the array takes every argument after it. For ("Q",
            // "A", "B"), Count is 3, the array has length 2 and receives arguments 1 and 2 in
            // order.
            string[] fieldNames = new string[parameters.Count - 1];
            for (int i = 0, j = fieldNames.Length; i < j; i++)
            {
                fieldNames[i] = GetArgumentX(i + 1);
            }
            _fieldNames = fieldNames;
        }

        internal string[] FieldNames
        {
            get
            {
                // Returns the node's own array rather than a copy, so a caller that writes into it
                // changes what later readers see.
                return _fieldNames;
            }
        }

        internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
        {
            visitor.OnSetGroupByFields(this);
        }
    }

}

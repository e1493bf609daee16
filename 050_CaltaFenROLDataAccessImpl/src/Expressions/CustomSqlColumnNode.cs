/*
 * Defines an expression node whose value is a custom SQL fragment evaluated on the table of
 * another field node. The constructor checks that field. After SqlExpr and DataType are set,
 * CollectQueryDetails turns them into a QuerySqlExpr once and adds it to each query region.
 * GetResult then reads back the value the region's data provider fetched under that expression's
 * UID.
 */
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 实现自定义SQL列功能
    /// </summary>
    internal class CustomSqlColumnNode : DynamicDataNode
    {
        /// <summary>
        /// 以自己的SQL片段读出来的列所依托的列，这个列必需来自指标节点（实体引用指标）
        /// </summary>
        internal FieldDataNode _belongColumn;

        /// <summary>
        /// 使用_belongColumn的SQLEXPR表达式，但拥有不同的SQL片段
        /// </summary>
        internal QuerySqlExpr _customSqlExpr;

        public CustomSqlColumnNode(Node belongColumn)
        {
            // An Expression wrapper is unwrapped to its main node before the field check.
            if (belongColumn is Expression)
            {
                belongColumn = ((Expression)belongColumn).MainNode;
            }
            _belongColumn = belongColumn as FieldDataNode;
            // A non-field node, a field with statistic info, or a field with a related node is
            // rejected.
            if (_belongColumn == null || _belongColumn.StatisticInfo != null || _belongColumn.RelatedNode != null)
            {
                throw new ExpressionException("自定义SQL列附属列无效");
            }
        }

        public string SqlExpr 
        {
            get;
            set;
        }

        public int DataType 
        {
            get;
            set;
        }

        public override int GetResultType()
        {
            return this.DataType;
        }

        public override AbstractData GetResult(ExprExecContext context)
        {
            IRegionDataProvider dataProvider = (IRegionDataProvider)context.LocalContext;
            ROLExecContext roleContext = (ROLExecContext)context.GlobalContext;

            // Needs CollectQueryDetails to have run first, since _customSqlExpr is only assigned
            // there.
            return dataProvider.ReadFieldData(roleContext, this.DataType, _customSqlExpr, _customSqlExpr.UID);
        }

        public override void CollectQueryDetails(QueryAllocator allocator, QueryRegion queryRegion)
        {
            base.CollectQueryDetails(allocator, queryRegion);

            // Allocated on the first call only; later changes to SqlExpr or DataType are then
            // ignored.
            if (_customSqlExpr == null)
            {
                QueryField dependField = this._belongColumn.QueryField;
                _customSqlExpr = allocator.AllocSqlExpr(dependField.Table, this.SqlExpr, this.DataType);
            }

            queryRegion.AddQuerySqlExpr(_customSqlExpr);
        }

        protected override void AllocQueryFields(QueryAllocator allocator)
        {
            // 不分配，在属性ListDynamicFields中列出已分配的字段
        }

        /// <summary>
        /// AllocQueryFields allocates nothing, so the depended-on field is listed here to keep its
        /// table in the query.
        /// </summary>
        protected override void ListDynamicFields(QueryFields fields)
        {
            fields.Add(this._belongColumn.QueryField);
        }

        public override void applySpecification(NodeList specifications)
        {
            throw new ExpressionException(Token, "不支持限定属性");
        }

        public override bool assignTest()
        {
            return false;
        }
    }
}

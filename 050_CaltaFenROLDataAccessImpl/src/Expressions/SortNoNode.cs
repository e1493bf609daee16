/*
 * Defines an expression node that yields a rank number for a field by adding a SQL window function
 * over that field's table to the query. The constructor allocates the base field. SortNoInfo must
 * be set before CollectQueryDetails, which builds the rank expression once; GetResult reads the
 * fetched value by the expression's UID.
 */
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    /// <summary>
    /// 实现排序功能
    /// </summary>
    internal class SortNoNode : DynamicDataNode
    {
        /// <summary>
        /// 为防止与DynamicDataNode.TYPE_SQLEXPR冲突
        /// </summary>
        public const int TypeSqlExpr = 1;

        /// <summary>
        /// 排序所依托的字段
        /// </summary>
        internal QueryField _baseField;

        /// <summary>
        /// 使用rank() Over实现排序
        /// </summary>
        internal QuerySqlExpr _orderExpr;

        public SortNoNode(DefinitionsCache definitionsCache, FieldDefine fieldDefine)
        {
            FieldDefineNodeBuilder builder = new FieldDefineNodeBuilder(definitionsCache, fieldDefine);
            _baseField = definitionsCache.QueryAllocator.AllocField(builder);
        }

        public SortNoInfo SortNoInfo 
        { 
            get;
            set;
        }

        public override int GetResultType()
        {
            // Matches the data type passed to AllocSqlExpr for the rank expression below.
            return 3;
        }

        public override AbstractData GetResult(ExprExecContext context)
        {
            IRegionDataProvider dataProvider = (IRegionDataProvider)context.LocalContext;
            ROLExecContext roleContext = (ROLExecContext)context.GlobalContext;

            return dataProvider.ReadFieldData(roleContext, _orderExpr.DataType, _orderExpr, _orderExpr.UID);
        }

        public override void CollectQueryDetails(QueryAllocator allocator, QueryRegion queryRegion)
        {
            base.CollectQueryDetails(allocator, queryRegion);

            if (_orderExpr == null)
            {
                // SortType 2 selects dense_rank, 3 selects row_number, and any other value selects
                // rank.
                string orderFunction = this.SortNoInfo.SortType == 2 ? "dense_rank"
                    : this.SortNoInfo.SortType == 3 ? "row_number" : "rank";
                string orderSort = this.SortNoInfo.Descending ? "desc nulls last" : "nulls first";

                // Example: SortType 2, Descending, table alias T1 and field F give "dense_rank()
                // Over(order by T1.F desc nulls last)"; with Descending false the order part ends
                // "T1.F nulls first)".
                string sqlExpr = string.Format("{0}() Over(order by {1}.{2} {3})",
                    orderFunction, _baseField.Table.Alias, _baseField.FieldName, orderSort);

                // Built once and reused for every region it is added to.
                _orderExpr = allocator.AllocSqlExpr(_baseField.Table, sqlExpr, 3);
            }

            queryRegion.AddQuerySqlExpr(_orderExpr);
        }

        /// <summary>
        /// Listing the base field keeps its table in the query so the window function can use its
        /// alias.
        /// </summary>
        protected override void ListDynamicFields(QueryFields fields)
        {
            fields.Add(_baseField);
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

/*
 * The base for nodes whose value is read at run time. These nodes always report dynamic data and
 * never convert to SQL. The optional related node and the statistic restriction are carried along:
 * the related node joins query collection, and a restriction makes the node count as statistic
 * data. By default, finding related items, applying specifications and assignment all throw an
 * ExpressionException, and assignTest is false. Subclasses that support these must override them.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 运行时取值的数据节点（指标、变量、参数等），由 DynamicDataFinder 在解析时给出。
    /// </summary>
    public abstract class DynamicDataNode : Node
    {
        /// <summary>
        /// Set only by markMightBeWrite and never cleared.
        /// </summary>
        private bool _mightBeWrite;

        /// <summary>写入的字段标识，不写字段时为 0</summary>
        public int WriteUID { get; set; }

        /// <summary>关联值节点（以本节点的值为键，查找所引用表中的另一项）</summary>
        public DynamicDataNode RelatedNode { get; set; }

        /// <summary>统计限定（统计的值与条件），没有时为 null</summary>
        public StatisticInfo StatisticInfo { get; set; }

        /// <summary>有统计限定的数据节点是统计数据</summary>
        public override bool ContainsStatisticData
        {
            get { return StatisticInfo != null || base.ContainsStatisticData; }
        }

        /// <summary>本节点可能被写入（作为赋值目标出现过）</summary>
        public virtual bool MightBeWrite
        {
            get { return _mightBeWrite; }
        }

        /// <summary>记下本节点作为赋值目标出现</summary>
        public void markMightBeWrite()
        {
            // Called from the AssignNode constructor for the assignment target.
            _mightBeWrite = true;
        }

        /// <summary>在本节点所引用的表中查找关联项（如 单位.名称）；缺省不支持</summary>
        public virtual DynamicDataNode findRelated(string itemName)
        {
            // The error is tied to this node's Token so that the message can point at its place in
            // the text.
            throw new ExpressionException(Token, "<" + GetDescription(null) + ">不支持关联值查找");
        }

        /// <summary>应用限定（如统计方式、条件）；缺省不支持</summary>
        public virtual void applySpecification(NodeList specifications)
        {
            throw new ExpressionException(Token, "<" + GetDescription(null) + ">不支持限定属性");
        }

        /// <summary>收集查询细节：包含的节点与关联值节点的</summary>
        public override void CollectQueryDetails(QueryAllocator allocator, QueryRegion queryRegion)
        {
            base.CollectQueryDetails(allocator, queryRegion);
            // The related node's query details are gathered in the same region as this node's, so
            // its lookup data is fetched together with this node's.
            if (RelatedNode != null)
                RelatedNode.CollectQueryDetails(allocator, queryRegion);
        }

        /// <summary>读取的查询字段；不对应数据库字段的节点（变量、参数等）为 null</summary>
        public virtual QueryField QueryField
        {
            // Null by default. ListDynamicFields adds it anyway, so the field list can contain
            // nulls. Expression.ExpandReadFieldUIDs skips null entries.
            get { return null; }
        }

        /// <summary>列出读取的查询字段及所包含节点的字段</summary>
        protected override void ListDynamicFields(QueryFields fields)
        {
            // This node's own field goes first, ahead of the fields of any nodes it contains.
            fields.Add(QueryField);
            base.ListDynamicFields(fields);
        }

        public override bool ContainsDynamicData
        {
            get { return true; }
        }

        /// <summary>能否被赋值</summary>
        public virtual bool assignTest()
        {
            // The default false matches assignData, which throws unless it is overridden.
            return false;
        }

        /// <summary>赋值</summary>
        public virtual void assignData(ExprExecContext context, AbstractData newValue)
        {
            throw new ExpressionException("<" + GetDescription(null) + ">不能被赋值");
        }

        public override bool canConvertToSQL(int databaseType)
        {
            return false;
        }
    }
}

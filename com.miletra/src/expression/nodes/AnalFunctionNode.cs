/*
 * Wraps source data nodes, held as its parameters, so that their values can be either read
 * directly or taken from statistics gathered elsewhere. Until SetEnable gives a type other than
 * NONE, the node behaves like its first parameter. Once enabled, it reads from the first of its
 * lazily built SUM stat items. It never converts to SQL, and its description is its first source's
 * description.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.executors;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 分析节点：包装不以分析主体为键的数据引用（参数即源节点）。启用（FIXED 或 MULTI）后，
    /// 每个源节点对应一个合计的统计项，由分析执行网络在满足分析条件的行上统计，节点的值即统计结果；
    /// 未启用时节点的值就是第一个源节点的值。
    /// </summary>
    public class AnalFunctionNode : FunctionNode
    {
        /// <summary>
        /// Null until StatItems is first read. After that it is built once and reused, so later
        /// changes to Parameters are not reflected.
        /// </summary>
        private List<StatItem> _statItems;

        public AnalFunctionNode()
            : base(null, null)
        {
            AnalType = AnalType.NONE;
        }

        /// <summary>取值方式</summary>
        public AnalType AnalType { get; private set; }

        /// <summary>是否已启用（按分析条件统计）</summary>
        public bool IsEnable
        {
            get { return AnalType != AnalType.NONE; }
        }

        /// <summary>启用并设定取值方式</summary>
        public void SetEnable(AnalType analType)
        {
            // Passing AnalType.NONE switches the node back to reading its first parameter.
            AnalType = analType;
        }

        /// <summary>源节点（参数）</summary>
        public List<Node> GetAnalSourceNodes()
        {
            // Returns a new list, so callers can change it without altering the node's parameters.
            return new List<Node>(Parameters);
        }

        /// <summary>各源节点的统计项（合计，类型同源节点），第一次取得时建立</summary>
        public List<StatItem> StatItems
        {
            get
            {
                // One SUM item is built per source node, in parameter order and with that source's
                // result type at the moment of first access.
                if (_statItems == null)
                {
                    _statItems = new List<StatItem>(Parameters.Count);
                    foreach (Node source in Parameters)
                        _statItems.Add(new StatItem(StatItem.SUM, source.GetResultType()));
                }
                return _statItems;
            }
        }

        public override int GetResultType()
        {
            return Parameters.Count == 0 ? DataType.UNKNOWN : Parameters[0].GetResultType();
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // When enabled, only the first stat item supplies the value. The items for the other
            // sources are read through StatItems by whoever fills them.
            if (IsEnable && StatItems.Count > 0)
                return StatItems[0].readData();
            return Parameters[0].GetResult(exprExecContext);
        }

        public override bool canConvertToSQL(int databaseType)
        {
            // Always false, because the enabled value comes from gathered statistics, not from a
            // column.
            return false;
        }

        public override string GetDescription(object getAider)
        {
            return Parameters.Count == 0 ? base.GetDescription(getAider) : Parameters[0].GetDescription(getAider);
        }
    }
}

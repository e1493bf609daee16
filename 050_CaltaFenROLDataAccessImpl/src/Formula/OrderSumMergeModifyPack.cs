/*
 * Walks a formula expression tree and looks at field nodes whose query opens the "KMDM" dimension.
 * It decides whether the fields come from different query tables and need merging on the "序号"
 * dimension. CheckModify resets the state and walks the tree depth first. Fields on the first
 * table are collected. When a different table is met and either table opens "序号", that dimension
 * is set on the collected builders and on every later qualifying field. IsOrderSumMerge reports
 * the outcome afterwards.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 对账类型的金额合并进行语义修改的打包类
    /// </summary>
    public class OrderSumMergeModifyPack
    {
        private QueryAllocator _allocator;
        private bool _isCalc;

        private QueryTable _firstTable;//第一个维度不为空的查询表
        private bool _isOrderSumMerge;
        private List<QueryFieldBuilder> _fieldBuilders;
        private List<bool> _fieldWritable;
        /// <summary>
        /// Three states: 0 means the setting is not read yet, 1 means enabled and -1 means
        /// disabled.
        /// </summary>
        private static int _isFinalAccountBusiness;

        public OrderSumMergeModifyPack(QueryAllocator allocator, bool isCalc)
        {
            _allocator = allocator;
            _isCalc = isCalc;
            _fieldBuilders = new List<QueryFieldBuilder>();
            _fieldWritable = new List<bool>();
        }
        public static bool IsFinalAccountBusiness()
        {
            // The app setting is read once per process. Only "true", after trimming and
            // lower-casing, enables it, so " True " counts and a missing key does not.
            if (_isFinalAccountBusiness == 0)
            {
                String b = ConfigurationManager.AppSettings["IsFinalAccountBusiness"];
                if (b != null)
                    b = b.Trim().ToLower();
                _isFinalAccountBusiness = (b != null && "true".Equals(b)) ? 1 : -1;
            }
            return _isFinalAccountBusiness > 0;
        }
        public void CheckModify(Expression fmlExpr)
        {
            // All state is per expression, so the same instance can be reused for the next
            // formula.
            _firstTable = null;
            _isOrderSumMerge = false;
            _fieldBuilders.Clear();
            _fieldWritable.Clear();
            SearchAndModify(fmlExpr.MainNode);
        }

        public bool IsOrderSumMerge() { return _isOrderSumMerge; }

        internal void SearchAndModify(Node node)
        {
            if (node is FieldDataNode)
                DealWithDataNode((FieldDataNode)node);

            for (int i = 0, childCount = node.ChildCount; i < childCount; i++)
            {
                SearchAndModify(node.GetChild(i));
            }
        }

        private void DealWithDataNode(FieldDataNode node)
        {
            // Nodes that carry statistic info are left as they are.
            if (node.StatisticInfo != null)
                return;
            QueryFieldBuilder qf = node.FieldQueryInfo as QueryFieldBuilder;
            if (qf == null || !qf.OpenDimensions.Contains("KMDM"))
                return;
            // Once the merge is decided, every later qualifying field is marked straight away,
            // without any table comparison.
            if (_isOrderSumMerge)
            {
                qf.SetMergeDimension("序号");
                return;
            }

            QueryTable table = _allocator.AllocField(qf).Table;
            // Fields on the first table seen, or on a table equal to it, are only collected while
            // the decision is still open.
            if (_firstTable == null || _firstTable.Equals(table))
            {
                _firstTable = table;
                _fieldBuilders.Add(qf);
                _fieldWritable.Add(node.MightBeWrite);
                return;
            }

            // For example, a first table without "序号" and a second table with it switches on the
            // merge.
            _isOrderSumMerge = _firstTable.OpenDimensions.Contains("序号") ||
                table.OpenDimensions.Contains("序号");
            if (_isOrderSumMerge)
            {
                qf.SetMergeDimension("序号");
                for (int i = 0, le = _fieldBuilders.Count; i < le; i++)
                {
                    _fieldBuilders[i].SetMergeDimension("序号");
                }
            }
            else
            {
                // When neither table opens "序号", the field is kept, and later fields are still
                // compared against the first table.
                _fieldBuilders.Add(qf);
                _fieldWritable.Add(node.MightBeWrite);
            }
        }
    }
}

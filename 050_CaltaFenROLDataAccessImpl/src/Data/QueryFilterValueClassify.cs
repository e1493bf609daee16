/*
 * Collects the filter values extracted before a RowKeys-based data query, sorted by kind: SQL
 * column filters grouped per query-table alias, formula filters, dimension filters, row key data,
 * and lookup filters held either as value lists or as CodeUIDs. When filters are added more than
 * once for the same dimension, they are combined through SortList.ListIntersectWith rather than
 * kept side by side.
 */
using System.Collections;
using System.Collections.Generic;
using com.miletra.lists;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// 在一次通过RowKeys进行数据查询封装前提取出的各种过滤条件
    /// </summary>
    public class QueryFilterValueClassify
    {
        /// <summary>
        /// SQL过滤条件
        /// </summary>
        private Dictionary<string, QueryTableColFilterValues> _sqlFilters = new Dictionary<string, QueryTableColFilterValues>();

        /// <summary>
        /// 公式过滤条件
        /// </summary>
        public EvalColFilterValues EvalColFilterValues = new EvalColFilterValues();

        /// <summary>
        /// 维度过滤条件
        /// </summary>
        public List<string> RowKeyDataList;

        /// <summary>
        /// 维度过滤条件
        /// </summary>
        public Dictionary<string, IList> DimensionFilterValues;

        /// <summary>
        /// 查找类型的过滤条件
        /// </summary>
        public Dictionary<com.miletra.expression.query.QueryField, IList> LookupColFilterValues = new Dictionary<com.miletra.expression.query.QueryField, IList>();

        /// <summary>
        /// 查找类型的过滤条件，以CodeUID形式
        /// </summary>
        public Dictionary<com.miletra.expression.query.QueryField, int> LookupColFilterCodeUIDs = new Dictionary<com.miletra.expression.query.QueryField, int>();

        /// <summary>
        /// 克隆一份
        /// </summary>
        /// <returns></returns>
        public QueryFilterValueClassify Clone()
        {
            // MemberwiseClone is shallow, so the clone shares _sqlFilters, EvalColFilterValues,
            // RowKeyDataList and both lookup dictionaries with the original. Only
            // DimensionFilterValues gets its own dictionary, and the lists inside it are still
            // shared.
            var newobj = (QueryFilterValueClassify)this.MemberwiseClone();
            if (this.DimensionFilterValues != null)
            {
                newobj.DimensionFilterValues = new Dictionary<string, IList>(this.DimensionFilterValues);
            }
            return newobj;
        }

        public QueryTableColFilterValues GetSqlColFilterValues(com.miletra.expression.query.QueryTable queryTable)
        {
            QueryTableColFilterValues ret;
            // TryGetValue leaves ret null when no filter was added for this table's alias.
            _sqlFilters.TryGetValue(queryTable.Alias, out ret);
            return ret;
        }

        public void AddSqlColFilterValues(com.miletra.expression.query.QueryField queryField, IList filterValues)
        {
            QueryTableColFilterValues list;
            // The per-alias container is created on first use, so all fields of tables with the
            // same alias land in one QueryTableColFilterValues.
            if (!_sqlFilters.TryGetValue(queryField.Table.Alias, out list))
            {
                list = new QueryTableColFilterValues();
                _sqlFilters.Add(queryField.Table.Alias, list);
            }
            list.AddColFilterValues(queryField, filterValues);
        }

        public void AddDimensionFilterValues(string dimension, IList filterValues)
        {
            // A null list is ignored and adds no entry.
            if (filterValues == null)
            {
                return;
            }
            if (this.DimensionFilterValues == null)
            {
                // The dictionary is created lazily, so DimensionFilterValues stays null until a
                // non-null list is added.
                this.DimensionFilterValues = new Dictionary<string, IList>(1);
            }
            IList temp;
            if (!this.DimensionFilterValues.TryGetValue(dimension, out temp))
            {
                // The first list for a dimension is stored as given, not copied.
                this.DimensionFilterValues.Add(dimension, filterValues);
                return;
            }
            // A later list for the same dimension is combined with the stored one by
            // SortList.ListIntersectWith, and the result replaces the entry.
            this.DimensionFilterValues[dimension] = SortList.ListIntersectWith(temp, filterValues);
        }
    }
}

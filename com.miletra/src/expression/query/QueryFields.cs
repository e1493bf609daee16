/*
 * Ordered, duplicate-free list of allocated fields for an expression or query, deduplicated by UID
 * through a parallel hash set. It derives regions from the tables' open dimensions: GetDataRegion
 * joins them, GetExecRegion removes the master dimensions, and CheckConsistency throws when two
 * tables' remaining dimensions cannot be nested. SingleTableAlias and AliasSuffix are plain values
 * set by callers.
 */
using System.Collections;
using System.Collections.Generic;

using com.miletra.expression.common;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 表达式或查询读取的查询字段，按加入的先后排列，同一字段（同一 UID）只出现一次。
    /// </summary>
    public class QueryFields : IEnumerable<QueryField>
    {
        /// <summary>
        /// Holds insertion order, while _uids mirrors it so Add can reject a repeat without
        /// scanning the list.
        /// </summary>
        private readonly List<QueryField> _fields = new List<QueryField>();
        private readonly HashSet<int> _uids = new HashSet<int>();

        public int Count
        {
            get { return _fields.Count; }
        }

        public QueryField this[int index]
        {
            get { return _fields[index]; }
        }

        /// <summary>加入字段；null 和已有的字段不再加入</summary>
        public void Add(QueryField field)
        {
            // HashSet.Add returns false for a UID already present, so the list grows only on new
            // UIDs. Two different QueryField objects with equal UIDs count as one.
            if (field != null && _uids.Add(field.UID))
                _fields.Add(field);
        }

        public void AddRange(IEnumerable<QueryField> fields)
        {
            foreach (QueryField field in fields)
                Add(field);
        }

        /// <summary>各字段都在一张表中时是该表的别名（由 SQL 生成判断后设置），否则为 null</summary>
        public string SingleTableAlias { get; set; }

        /// <summary>生成 SQL 时加在这些字段的表别名后的后缀（如嵌套查询中区分同名别名）</summary>
        public string AliasSuffix { get; set; }

        /// <summary>字段名（不区分大小写）为 fieldName 的第一个字段的序号，没有时为 -1</summary>
        public int IndexOfFieldName(string fieldName)
        {
            // Linear scan, so the earliest added field wins when two tables have a field of the
            // same name.
            for (int i = 0; i < _fields.Count; i++)
            {
                if (string.Equals(_fields[i].FieldName, fieldName, System.StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>是否有带时期修正或维度限定的字段</summary>
        public bool HasSpecifiedField()
        {
            foreach (QueryField field in _fields)
            {
                // Relies on QueryTable storing null for empty modifiers and restrictions; an empty
                // one would otherwise count as specified.
                if (field.PeriodModifier != null || field.DimensionRestriction != null)
                    return true;
            }
            return false;
        }

        /// <summary>数据所在的区域：各字段所在表中没有被限定的维度之和</summary>
        public DataRegion GetDataRegion()
        {
            // Dimensions from every table are concatenated, repeats included, and handed to
            // DimensionSet.ValueOf. With no fields, the region is built from an empty list.
            List<string> dims = new List<string>();
            NameSet aliases = new NameSet();
            foreach (QueryField field in _fields)
            {
                dims.AddRange(field.Table.OpenDimensions);
                // Aliases are collected for the caller but play no part in DataRegion equality.
                aliases.Add(field.Table.Alias);
            }
            return new DataRegion(DimensionSet.ValueOf(dims), aliases);
        }

        /// <summary>
        /// 执行的区域：数据区域中去掉主维度（由行定位给出值的维度）后的维度；masterDimensions 为 null 时即数据区域。
        /// </summary>
        public DataRegion GetExecRegion(DimensionSet masterDimensions)
        {
            DataRegion region = GetDataRegion();
            // Null or empty masters return the data region itself, aliases included.
            if (masterDimensions == null || masterDimensions.Count == 0)
                return region;
            // For example, data region {ORG, PROD, CUR} with masters {ORG} gives {PROD, CUR}. The
            // region built here carries no table aliases.
            List<string> dims = new List<string>();
            foreach (string dim in region.Dimensions)
            {
                if (!masterDimensions.Contains(dim))
                    dims.Add(dim);
            }
            return new DataRegion(DimensionSet.ValueOf(dims));
        }

        /// <summary>
        /// 检查各表的维度（去掉主维度后）能否在一个区域中执行：任意两张表的维度须有包含关系，
        /// 否则两表的行无法对应。
        /// </summary>
        public void CheckConsistency(DimensionSet masterDimensions)
        {
            // Tables are compared by reference through List.Contains, so each QueryTable is
            // checked once even when many fields use it.
            List<QueryTable> tables = new List<QueryTable>();
            List<DimensionSet> tableDims = new List<DimensionSet>();
            foreach (QueryField field in _fields)
            {
                if (tables.Contains(field.Table))
                    continue;
                List<string> dims = new List<string>();
                foreach (string dim in field.Table.OpenDimensions)
                {
                    if (masterDimensions == null || !masterDimensions.Contains(dim))
                        dims.Add(dim);
                }
                DimensionSet set = DimensionSet.ValueOf(dims);
                // Each new table must be a superset or subset of every table seen before. For
                // example, {ORG} and {ORG, PROD} pass, while {ORG} and {PROD} throw, naming both
                // tables.
                for (int i = 0; i < tables.Count; i++)
                {
                    if (!set.ContainsAll(tableDims[i]) && !tableDims[i].ContainsAll(set))
                        throw new ExpressionException("表<" + tables[i].TableName + ">与表<" + field.Table.TableName
                            + ">的维度不一致：" + tableDims[i] + "，" + set);
                }
                tables.Add(field.Table);
                tableDims.Add(set);
            }
        }

        public IEnumerator<QueryField> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        public override string ToString()
        {
            return string.Join(",", _fields);
        }
    }
}

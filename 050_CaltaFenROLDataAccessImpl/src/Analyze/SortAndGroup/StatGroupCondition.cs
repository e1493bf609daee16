/*
 * Splits a DataTable into groups with a DataSheetGroupCondition and handles each group in turn.
 * For each group it computes the configured column aggregates with DataTable.Compute and passes
 * them to the caller's CreateTotleRow delegate, which builds a total row. The group and that row
 * are then wrapped in a GroupedTableWithStat. When an outer grouped table is passed in, its group
 * tag is put in front of each inner tag, so nested groupings get joined tags. TitleColName is
 * copied onto every result, so it must be set before GroupFunction is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    /// <summary>
    /// 统计分组条件
    /// </summary>
    internal class StatGroupCondition
    {
        private readonly DataSheetGroupCondition _groupCondition;
        /// <summary>
        /// Maps a column index to the aggregate computed for that column. When it is null, no
        /// aggregates are computed and the total row is built from an empty dictionary.
        /// </summary>
        private readonly Dictionary<int, FieldGatherType> _statCondition;
        private readonly bool _retainTotleRowOnly;
        private readonly int _retentionRowNumber;
        internal string TitleColName { get; set; }

        public StatGroupCondition(DataSheetGroupCondition condition, Dictionary<int, FieldGatherType> statCondition, bool retainTotleRowOnly, int retentionRowNumber)
        {
            _retainTotleRowOnly = retainTotleRowOnly;
            // A zero or negative count is ignored, so _retentionRowNumber keeps its default of 0.
            if (retentionRowNumber > 0)
            {
                _retentionRowNumber = retentionRowNumber;
            }
            _groupCondition = condition;
            _statCondition = statCondition;
        }

        /// <summary>
        /// Returns an empty list when dataTable is null. Otherwise it returns one
        /// GroupedTableWithStat per group, in the order the group condition yields them.
        /// </summary>
        internal IList<CustomTable> GroupFunction(IContext context, DataTable dataTable,
                                                  CreateTotleRow totleRowCreator, CustomTable preGroupedTable)
        {
            if (dataTable != null)
            {
                var list = _groupCondition.GroupFunction(dataTable).ToList();
                var result = new List<CustomTable>();
                foreach (var groupTable in list)
                {
                    Dictionary<int, object> dictionary = new Dictionary<int, object>();
                    if (_statCondition != null)
                    {
                        foreach (KeyValuePair<int,FieldGatherType> pair in _statCondition)
                        {
                            string statFunction = GetStatWay(pair.Value);
                            try
                            {
                                // For example, key 3 with ftSum on a column named Amount gives
                                // "SUM(Amount)". A gather type that GetStatWay does not map gives
                                // an empty function name, so the expression is just the column in
                                // parentheses.
                                var expression = string.Format("{0}({1})", statFunction, groupTable.GetData().Columns[pair.Key]);
                                // The filter "true" selects every row of the group. Any failure in
                                // Compute is rethrown as a plain Exception whose message names
                                // only the function.
                                var value = groupTable.GetData().Compute(expression, "true");
                                dictionary[pair.Key] = value;
                            }
                            catch (Exception)
                            {
                                throw new Exception(string.Format("该列不能进行{0}运算", statFunction));
                            }
                        }
                    }
                    var groupTag = groupTable.GroupTag.ToString();
                    if (preGroupedTable != null)
                    {
                        // The outer tag comes first, so an outer tag "A" and an inner tag "1" give
                        // "A1".
                        groupTag = preGroupedTable.GroupTag.ToString() + groupTag;
                    }
                    var totleRow = totleRowCreator.Invoke(context, dictionary, _groupCondition._fieldName, groupTag);
                    GroupedTableWithStat groupedTable = new GroupedTableWithStat(groupTable.GetFormatTable(), totleRow, _retainTotleRowOnly, _retentionRowNumber);
                    groupedTable.TitleColName = TitleColName;
                    groupedTable.GroupTag = groupTag;
                    result.Add(groupedTable);
                }
                return result;
            }
            return new List<CustomTable>();
        }

        private string GetStatWay(FieldGatherType type)
        {
            switch (type)
            {
                case FieldGatherType.ftAverage: return "AVG";
                case FieldGatherType.ftCount: return "COUNT";
                case FieldGatherType.ftMax: return "MAX";
                case FieldGatherType.ftMin: return "MIN";
                case FieldGatherType.ftSum: return "SUM";
            }
            return "";
        }
    }
}

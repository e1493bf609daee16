/*
 * Sorts and groups the table held by a DataTableWrapper and replaces the wrapped table with the
 * result. Callers queue conditions through the Add methods, which validate the field against the
 * current table and build conditions through ConditionFactory, and then call GroupOnly, SortOnly
 * or GroupAndSort. Grouping builds a DataSheetTree level by level, one level per queued condition
 * in the order added, and flattens it into a single table. Constructor settings for summary-only
 * output, row retention, statistic types and the title column are passed into each condition
 * created afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
    public class DataSheetProcessor
    {

        private readonly DataTableWrapper _beHandledTable;

        private HandleType _handleType;

        /// <summary>
        /// Sum of all digits passed to AddInnerFieldGroupCondition, accumulated over every call.
        /// ValidityCheck requires each value of the field to be at least this long.
        /// </summary>
        private int _subFieldLength;

        /// <summary>
        /// Passed unchanged to every GroupFunction call in GroupOnly.
        /// </summary>
        internal CreateTotleRow TotleRowCreator { get; set; }

        private readonly List<StatGroupCondition > _groupConditions=new List<StatGroupCondition>();

        private DataSheetSortCondition _sortCondition;

        private DataSheetTree _dataSheetTree;

        private readonly bool _isStatSortAsc;

        private readonly string _statSortField ;

        /// <summary>
        /// Copy of the gather types given to the constructor. It stays null when none, or an empty
        /// dictionary, was given.
        /// </summary>
        private readonly Dictionary<int, FieldGatherType> _statCondition;

        private readonly bool _retainTotleRowOnly;

        /// <summary>
        /// 除分组记录行的数据记录行保存条数（不包含分组总计）
        /// </summary>
        private readonly int _retentionRowNumber;

        /// <summary>
        /// 用于统计数据表及分组统计表的第一列的名称(该列用于表示缩进操作)
        /// </summary>
        private readonly string _titleColName;



        public DataSheetProcessor(DataTableWrapper dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }
            _beHandledTable = dataTable;
            _dataSheetTree = new DataSheetTree();
        }

        //目前主要用于动态组织，分组只保留总结行。
        public DataSheetProcessor(DataTableWrapper dataTable,
            bool retainTotleRowOnly, int retentionRowNumber)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }
            _retainTotleRowOnly = retainTotleRowOnly;
            _retentionRowNumber = retentionRowNumber;
            _beHandledTable = dataTable;
            _dataSheetTree = new DataSheetTree();

        }
        //目前主要用于纵向插值，分组只保留总结行同时进行统计
        public DataSheetProcessor(DataTableWrapper dataTable,
            bool retainTotleRowOnly,
            int retentionRowNumber,
            Dictionary<int, FieldGatherType> gatherTypes)
            :this(dataTable,retainTotleRowOnly,retentionRowNumber)
        {
            // Copies the entries, so later changes to the caller's dictionary do not reach the
            // conditions built from it.
            if (gatherTypes != null && gatherTypes.Count != 0)
            {
                _statCondition = new Dictionary<int, FieldGatherType>(gatherTypes.Count);
                foreach(var statConditionBean in gatherTypes)
                {
                    _statCondition.Add(statConditionBean.Key, statConditionBean.Value);
                }
            }

        }

        public DataSheetProcessor(DataTableWrapper dataTable,
            bool retainTotleRowOnly, int retentionRowNumber,
            Dictionary<int, FieldGatherType> gatherTypes,string titleColName) 
            : this(dataTable, retainTotleRowOnly, retentionRowNumber, gatherTypes)
        {
            _titleColName = titleColName;
        }
        /// <summary>
        /// _handleType is set before ValidityCheck because the check picks its rule from it. A
        /// missing column throws before any condition is queued.
        /// </summary>
        public void AddFieldGroupConditon(string fieldName, GroupType groupType)
        {
            _handleType = HandleType.ht_fieldGroup;
            ValidityCheck(fieldName);
            var tempGroupCondtion = ConditionFactory.AddFieldGroupConditon(fieldName, groupType, _statCondition,
                _retainTotleRowOnly, _retentionRowNumber);
            tempGroupCondtion.TitleColName = _titleColName;
            _groupConditions.Add(tempGroupCondtion);
        }

        public void AddInnerFieldGroupCondition(string fieldName, string conditionStr, GroupType groupType)
        {
            List<StatGroupCondition> groupConditions;
            _handleType = HandleType.ht_innerGroup;
            if (!string.IsNullOrEmpty(conditionStr))
            {
                foreach (var ch in conditionStr)
                {
                    // Each character is one level's length, so "213" adds 6. A non-digit throws
                    // FormatException before anything is queued.
                    _subFieldLength += int.Parse(ch.ToString());
                }

                // Runs after the sum so the minimum-length check sees the new total.
                ValidityCheck(fieldName);
                groupConditions = ConditionFactory.AddInnerFieldGroupCondition(fieldName, conditionStr, groupType, _statCondition,
                    _retainTotleRowOnly, _retentionRowNumber);
                foreach (var cnd in groupConditions)
                {
                    cnd.TitleColName = _titleColName;
                }
                _groupConditions.AddRange(groupConditions);
                return;
            }
            throw new ArgumentException("未给定级次条件！");
        }

        public void AddGivenOrderGroupCondition(string fieldName, string conditionStr, GroupType groupType)
        {
            _handleType = HandleType.ht_givenOrderGroup;
            ValidityCheck(fieldName);
            if (string.IsNullOrEmpty(conditionStr))
            {
                throw new ArgumentException("未指定分组顺序！");
            }
            var tempGroupCondtion = ConditionFactory.AddGivenOrderGroupCondition(fieldName, conditionStr,
                groupType, _statCondition,_retainTotleRowOnly, _retentionRowNumber);
            tempGroupCondtion.TitleColName = _titleColName;
            _groupConditions.Add(tempGroupCondtion);
        }

        public void AddGivenMemeberGroupCondition(string fieldName, IList<List<string>> givenMemebers, GroupType groupType)
        {
            _handleType = HandleType.ht_givenMemeberGroup;
            ValidityCheck(fieldName);
            if (givenMemebers == null)
            {
                throw new ArgumentException("未指定成员！");
            }

            var tempGroupCondtion = ConditionFactory.AddGivenMemeberGroupCondition(fieldName, givenMemebers, groupType,
                _statCondition, _retainTotleRowOnly, _retentionRowNumber);
            tempGroupCondtion.TitleColName = _titleColName;
            _groupConditions.Add(tempGroupCondtion);
        }

        /// <summary>
        /// Replaces any earlier sort condition, so only the last call counts. sortCondition is a
        /// comma-separated column list, and ValidityCheck checks each column.
        /// </summary>
        public void AddSortConditon(string sortCondition, string sortWay)
        {
            _handleType = HandleType.ht_sort;
            ValidityCheck(sortCondition);
            _sortCondition = ConditionFactory.AddSortConditon(sortCondition, sortWay);
        }

        /// <summary>
        /// Applies the queued conditions as successive tree levels. The first condition splits the
        /// whole table into level-1 nodes with no parent table. Each later condition splits every
        /// node of the previous level, passing that node's table as the parent. A node that
        /// receives children is flagged as grouped, so its rendering can leave out detail rows.
        /// With conditions A then B, the tree is the root, then the A groups, then the B groups
        /// inside each A group.
        /// </summary>
        public void GroupOnly(IContext context)
        {
	        if (_groupConditions == null || _groupConditions.Count == 0)
			{
				throw new Exception("不存在分组条件，请添加分组条件！");
			}
			if (_dataSheetTree == null)
			{
				_dataSheetTree = new DataSheetTree();
			}
            // The root wraps the whole table at level 0. GetResultTable renders only its
            // descendants, so the root table itself never appears in the output.
            var rootSheet = new GroupedTable(_beHandledTable.DataTable);
            var root = new TreeNode(rootSheet, 0);
            rootSheet.Level = 0;
            _dataSheetTree.AddRoot(root);
            var index = 0;
            var parentList = TablesToTreeNodes(_groupConditions[index].GroupFunction(context,_beHandledTable.DataTable, TotleRowCreator,null).ToList(),1);
            _dataSheetTree.SetChildren(root, parentList.ToList());
            while (index < _groupConditions.Count - 1 &&_groupConditions.Count>1)
            {
                index++;
                var rootList = parentList.ToList();
                // parentList is refilled with the nodes built at this level, so the next pass
                // splits them.
                parentList.Clear();
                foreach (var node in rootList)
                {
                    if (node.GetData() != null)
                    {
                        var groupedTable = node.GetData();
                        var tempList =
                            _groupConditions[index].GroupFunction(context,groupedTable.GetData(), TotleRowCreator,groupedTable).ToList();
                        var tempNodeList = TablesToTreeNodes(tempList,node.NodeLevel+1).ToList();
						_dataSheetTree.SetChildren(node, tempNodeList);
                        node.GetData().SetFlag(true);
                        parentList.AddRange(tempNodeList);
                    }
                }
            }
			if (!string.IsNullOrEmpty(_statSortField))
			{
				_dataSheetTree.Sort(root, _statSortField, _isStatSortAsc);
			}
			// Flattens the tree depth first, with each group's rows followed by its subgroups, and
			// swaps the result into the wrapper.
			_beHandledTable.ReplaceDataTable(_dataSheetTree.GetResultTable(root));
        }

        public void SortOnly()
        {
            if (_sortCondition == null)
            {
                throw new Exception("不存在排序条件，请添加排序条件");
            }

            // A retention of 0 keeps every sorted row. Otherwise only the first
            // _retentionRowNumber rows are kept, and a negative value makes SortFunction throw
            // ArgumentOutOfRangeException.
            var resultTable = _retentionRowNumber == 0 ? _sortCondition.SortFunction(_beHandledTable.DataTable) :
                _sortCondition.SortFunction(_beHandledTable.DataTable, _retentionRowNumber);

            _beHandledTable.ReplaceDataTable(resultTable);

        }

        /// <summary>
        /// Without group conditions this falls back to SortOnly, which throws when there is no sort
        /// condition either. With groups, sorting is optional and runs first, so the grouping
        /// receives rows in sorted order. The retention count is not applied to the sort on this
        /// path.
        /// </summary>
        public void GroupAndSort(IContext context)
        {
            if (_groupConditions == null || _groupConditions.Count == 0)
            {
                SortOnly();
                return;
            }
            //先排序，再分组，就分组而言效率会高些，但该统一后排序条件及其排序方式。
            //同时排序在复杂分组条件的情况下无任何意义。
            this.Sort();
            GroupOnly(context);
        }

        /// <summary>
        /// Unlike SortOnly, a missing sort condition is simply skipped.
        /// </summary>
        private void Sort()
        {
            if (_sortCondition == null)
            {
                return;
            }
            _beHandledTable.ReplaceDataTable(_sortCondition.SortFunction(_beHandledTable.DataTable));
        }

        /// <summary>
        /// Wraps each table in a node at nodeLevel and writes the same level into the table, which
        /// GroupedTableWithStat uses for indentation. A null list gives no nodes.
        /// </summary>
        private List<TreeNode> TablesToTreeNodes(IList<CustomTable> tableList,int nodeLevel)
        {
            var childrenNodes = new List<TreeNode>();
            if (tableList != null)
            {
                foreach (var table in tableList)
                {
                    var treeNode = new TreeNode(table, nodeLevel);
                    table.Level = nodeLevel;
                    childrenNodes.Add(treeNode);
                }
            }
            return childrenNodes;
        }

        /// <summary>
        /// A sort condition may name several comma-separated columns, and each must exist; every
        /// other kind names one column. Inner grouping also requires the shortest string form of
        /// the column to be at least the summed segment length, so every substring expression stays
        /// inside the value.
        /// </summary>
        private void ValidityCheck(string fieldConditon)
        {
            var dataTable = _beHandledTable.DataTable;
            if (dataTable == null)
            {
                throw new ExecuteException("DataSheetProcessor类型使用错误，数据表为空。");
            }

            if (_handleType == HandleType.ht_sort)
            {
                var givenSortFields = fieldConditon.Split(new[] {','},StringSplitOptions.RemoveEmptyEntries);
                foreach (var sortField in givenSortFields)
                {
                    if (!dataTable.Columns.Contains(sortField))
                    {
                        throw new Exception(string.Format("数据表{0}不包含列{1}", dataTable.TableName, sortField));
                    }
                }
            }
            else
            {
                if (!dataTable.Columns.Contains(fieldConditon))
                {
                    throw new Exception(string.Format("数据表{0}不包含列{1}", dataTable.TableName, fieldConditon));
                }
            }
                if (_handleType == HandleType.ht_innerGroup)
                {
                    var len = GetMinLength(dataTable, fieldConditon);
                    if (len < _subFieldLength)
                    {
                        throw new Exception("分组条件不合理，请查看");
                    }
                }


         }

        /// <summary>
        /// Adds a temporary computed column holding the length of each value converted to string,
        /// takes its minimum with DataTable.Compute, and removes the column again. Compute returns
        /// DBNull when there is nothing to aggregate, such as for an empty table; that maps to
        /// int.MaxValue, so the length check passes.
        /// </summary>
        private int GetMinLength(DataTable dataTable, string fieldName)
        {
            var fieldColumn = new DataColumn();
            fieldColumn.ColumnName = "MinLength";
            fieldColumn.Expression = string.Format("len(convert({0},'System.String'))", fieldName);
            fieldColumn.DataType = Type.GetType("System.Int32");
            dataTable.Columns.Add(fieldColumn);
            var minLength = dataTable.Compute("min(MinLength)", "true");
            dataTable.Columns.Remove(fieldColumn);
            return minLength is DBNull ? int.MaxValue : Convert.ToInt32(minLength);
        }
    }
}

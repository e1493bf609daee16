/*
 * Builds a data query for a query block and the grid headers for its results. GetFieldItems
 * collects the selected measure items. GetDataQuery adds one column per item and records the
 * column numbers, then calls SetQueryCondition. That method adds dimension filters, a combined row
 * filter and relation filters, and refreshes FormularVarList. Cols is built from the field items
 * on first use, and Rows stays empty until QueryData passes records to SetRecords. GetName maps
 * grid positions onto these two headers. FieldColumns and FormularVarList are overwritten on every
 * call, so they describe only the latest query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query.Common;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.ROL.Query.QueryModal;

namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 查询块到数据查询的转换：块的指标拖放项成为查询的列，条件拖放项、块条件、查询条件与关联条件成为查询的过滤，
    /// 条件中用到的公式变量收集在 FormularVarList 中。
    /// </summary>
    public class QueryAccess
    {
        private readonly IContext _context;

        private readonly IQueryBlock _block;

        /// <summary>
        /// May be null, in which case DefaultTaskId falls back to 0.
        /// </summary>
        private readonly int[] _taskIds;

        /// <summary>
        /// Column numbers returned by AddColumn, kept in the same order as GetFieldItems.
        /// </summary>
        private readonly List<int> _fieldColumns = new List<int>();

        /// <summary>
        /// Built on the first read of Cols and then kept for the life of this object.
        /// </summary>
        private DummyLevels _cols;

        private DummyLevels _rows;

        private readonly Dictionary<string, QueryFormularVarDefine> _formularVarList = new Dictionary<string, QueryFormularVarDefine>();

        /// <summary>
        /// 任务与数据区取自块的 QueryInfo
        /// </summary>
        public QueryAccess(IContext context, IQueryBlock block)
            : this(context, block, block.QueryInfo == null ? null : block.QueryInfo.TaskIds)
        {
        }

        /// <summary>
        /// taskIds may be null or empty, and only its first entry is ever used, through
        /// DefaultTaskId.
        /// </summary>
        public QueryAccess(IContext context, IQueryBlock block, int[] taskIds)
        {
            _context = context;
            _block = block;
            _taskIds = taskIds;
        }

        public IQueryBlock Block
        {
            get { return _block; }
        }

        public IContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// 最近一次 GetDataQuery 时条件中出现的公式变量，以变量代码为键
        /// </summary>
        public Dictionary<string, QueryFormularVarDefine> FormularVarList
        {
            get { return _formularVarList; }
        }

        /// <summary>
        /// 记录沿行排列（QueryData 的表格），按行分页
        /// </summary>
        public PageDirect PageDirect
        {
            get { return PageDirect.Row; }
        }

        /// <summary>
        /// 列表头：一层，每个指标一个节点（NodeIndex 为指标的次序）
        /// </summary>
        public DummyLevels Cols
        {
            get
            {
                // Each selected field item gives one node, with its code as the name and its title
                // as the caption.
                if (_cols == null)
                {
                    List<KeyValuePair<string, string>> nodes = new List<KeyValuePair<string, string>>();
                    foreach (QuerySelectItem item in GetFieldItems())
                    {
                        nodes.Add(new KeyValuePair<string, string>(item.Code, item.Title));
                    }
                    _cols = BuildLevels(nodes);
                }
                return _cols;
            }
        }

        /// <summary>
        /// 行表头：一层，加载的每条记录一个节点（名称为记录的维度键）；未加载时没有节点
        /// </summary>
        public DummyLevels Rows
        {
            get
            {
                if (_rows == null)
                {
                    // With no loaded records the row header has a single level and no leaves, so
                    // RowLeafCount is 0.
                    _rows = BuildLevels(new List<KeyValuePair<string, string>>());
                }
                return _rows;
            }
        }

        public int ColLevelCount
        {
            get { return Cols.LevelCount; }
        }

        public int RowLevelCount
        {
            get { return Rows.LevelCount; }
        }

        public int ColLeafCount
        {
            get { return Cols.LeafCount; }
        }

        public int RowLeafCount
        {
            get { return Rows.LeafCount; }
        }

        /// <summary>
        /// 加载数据后由 QueryData 给出记录：名称（维度键）与标题
        /// </summary>
        internal void SetRecords(List<KeyValuePair<string, string>> records)
        {
            // Replaces the whole row header, and BuildLevels adds a suffix to any duplicated
            // record keys.
            _rows = BuildLevels(records);
        }

        /// <summary>
        /// 表格 (col, row) 处单元格的名称：列表头为指标节点名，行表头为记录节点名，数据单元格为两者以“;”相连；
        /// 表头交角与表格之外为 null
        /// </summary>
        public string GetName(int col, int row)
        {
            // Leaves are counted from the first data column and row. For example, when
            // FirstDataCol is 2, column 3 maps to the second field leaf.
            LevelNode colNode = GetLeaf(Cols, col - QueryData.FirstDataCol);
            LevelNode rowNode = GetLeaf(Rows, row - QueryData.FirstDataRow);
            // The row just above the data is the column header. The corner cell, which lies in
            // both header positions, has a negative column index, so it gets a null colNode and
            // returns null.
            if (row == QueryData.FirstDataRow - 1)
            {
                return colNode == null ? null : colNode.Name;
            }
            if (col == QueryData.FirstDataCol - 1)
            {
                return rowNode == null ? null : rowNode.Name;
            }
            // Data cells join the names as row;col, so record "K1" and field "F2" give "K1;F2".
            return colNode == null || rowNode == null ? null : rowNode.Name + ";" + colNode.Name;
        }

        private static LevelNode GetLeaf(DummyLevels levels, int index)
        {
            List<LevelNode> leaves = levels.GetLeafLevelNodes();
            // Indexes out of range, including the negative ones from header or margin positions,
            // give null.
            return leaves == null || index < 0 || index >= leaves.Count ? null : leaves[index];
        }

        private static DummyLevels BuildLevels(List<KeyValuePair<string, string>> nodes)
        {
            DummyLevels levels = new DummyLevels();
            DummyLevel level = levels.AddLevels(false);
            HashSet<string> names = new HashSet<string>();
            foreach (KeyValuePair<string, string> pair in nodes)
            {
                // 节点名在层中须唯一：重复的名称加上序号
                string name = pair.Key ?? string.Empty;
                // Repeats of "A" become "A#2", "A#3" and so on. The suffix is always added to the
                // original key, never to an already suffixed name.
                for (int i = 2; !names.Add(name); i++)
                {
                    name = pair.Key + "#" + i;
                }
                level.AddNode(new LevelNode { Name = name, Title = pair.Value });
            }
            return levels;
        }

        private int DefaultTaskId
        {
            // The block's first task, or 0 when there is none.
            get { return _taskIds != null && _taskIds.Length > 0 ? _taskIds[0] : 0; }
        }

        /// <summary>
        /// 块中显示的指标：指标类拖放项中选中的项，按拖放项与项的次序
        /// </summary>
        public List<QuerySelectItem> GetFieldItems()
        {
            List<QuerySelectItem> items = new List<QuerySelectItem>();
            if (_block.QueryDrags == null)
            {
                return items;
            }
            foreach (QueryDragDefine drag in _block.QueryDrags)
            {
                // Skips hidden drags, drags without items, and drags laid out as conditions
                // whatever their type.
                if (drag == null || drag.HideDrag || drag.SelectItems == null || drag.LayoutType == QueryLayoutType.lyt_Condition)
                {
                    continue;
                }
                if (drag.DragType == QueryDragType.Field || drag.DragType == QueryDragType.MeasureField)
                {
                    // Within a drag, only selected items with a code are kept, in their stored
                    // order.
                    items.AddRange(drag.SelectItems.Where(item => item != null && item.Selected && !string.IsNullOrEmpty(item.Code)));
                }
            }
            return items;
        }

        /// <summary>
        /// 最近一次 GetDataQuery 中各指标（次序同 GetFieldItems）在查询中的列号
        /// </summary>
        public List<int> FieldColumns
        {
            get { return _fieldColumns; }
        }

        /// <summary>
        /// 块的数据查询：每个指标一列（列号同 GetFieldItems 的次序），并带上块的全部条件。
        /// 块中没有指标时无从查询。
        /// </summary>
        public IDataQuery GetDataQuery(string dataArea)
        {
            List<QuerySelectItem> fieldItems = GetFieldItems();
            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(_context);
            query.DataAreaCode = dataArea;
            query.DefaultTaskId = DefaultTaskId;
            // Cleared before filling so that FieldColumns[i] belongs to field item i of this
            // query.
            _fieldColumns.Clear();
            foreach (QuerySelectItem item in fieldItems)
            {
                _fieldColumns.Add(query.AddColumn(item.Code));
            }
            SetQueryCondition(query);
            return query;
        }

        /// <summary>
        /// 把块的条件加到查询上：条件拖放项选中的值限定各自的维度；查询条件、块条件与条件拖放项的公式条件
        /// 合为行过滤；关联块选中的记录给出的维度值（RelationCondition）再限定对应维度。
        /// </summary>
        public void SetQueryCondition(ICommonQuery query)
        {
            // Each condition drag with a code and at least one selected value restricts its
            // dimension to those values.
            foreach (QueryDragDefine drag in _block.GetContionDrags())
            {
                if (!string.IsNullOrEmpty(drag.Code) && drag.SelectList != null && drag.SelectList.Length > 0)
                {
                    query.SetDimensionFilterValueList(drag.Code, drag.SelectList.ToList());
                }
            }

            List<string> conditions = GetConditionExpressions();
            // Variables are collected whenever conditions exist, and the list is reset on every
            // call.
            CollectFormularVars(conditions);
            if (conditions.Count > 0)
            {
                // Any row filter already on the query is kept and ANDed in as the first part.
                if (!string.IsNullOrEmpty(query.RowFilter))
                {
                    conditions.Insert(0, query.RowFilter);
                }
                // A single condition is used as it stands. Several conditions are each put in
                // parentheses and joined, so "a>1" and "b<2" give "(a>1) AND (b<2)".
                query.RowFilter = conditions.Count == 1 ? conditions[0] : string.Join(" AND ", conditions.Select(c => "(" + c + ")").ToArray());
            }

            if (_block.RelationCondition != null)
            {
                foreach (KeyValuePair<string, string> pair in _block.RelationCondition.DimValues)
                {
                    // Relation values are applied after the drag filters, each dimension getting
                    // exactly one value.
                    query.SetDimensionFilterValueList(pair.Key, new List<string> { pair.Value });
                }
            }
        }

        private List<string> GetConditionExpressions()
        {
            List<string> conditions = new List<string>();
            // The parts are taken in this order: query condition, block condition, then each
            // condition drag's formula.
            if (_block.QueryInfo != null && !string.IsNullOrEmpty(_block.QueryInfo.Condition))
            {
                conditions.Add(_block.QueryInfo.Condition);
            }
            if (!string.IsNullOrEmpty(_block.BlockCondition))
            {
                conditions.Add(_block.BlockCondition);
            }
            foreach (QueryDragDefine drag in _block.GetContionDrags())
            {
                if (!string.IsNullOrEmpty(drag.FormularCondition))
                {
                    conditions.Add(drag.FormularCondition);
                }
            }
            return conditions;
        }

        /// <summary>
        /// 条件中出现的公式变量，按任务取其定义；先出现的定义留下
        /// </summary>
        private void CollectFormularVars(List<string> conditions)
        {
            // Reset first, so for a block without conditions the list ends up empty.
            _formularVarList.Clear();
            if (conditions.Count == 0)
            {
                return;
            }
            // Every condition is parsed, and its variables are resolved against the block's
            // default task.
            IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(_context, DefaultTaskId, 0);
            IFormulaVarRuntimeController varController = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
            foreach (string condition in conditions)
            {
                var expression = checker.GetParserExpression(condition);
                if (expression == null || expression.VarCodes == null)
                {
                    continue;
                }
                foreach (string varCode in expression.VarCodes)
                {
                    // The first definition per variable code wins, so a code used again in a later
                    // condition is not looked up twice.
                    if (_formularVarList.ContainsKey(varCode))
                    {
                        continue;
                    }
                    FormulaVarDefine formular = varController.GetVar(varCode, DefaultTaskId);
                    // Variable codes that the controller does not know are left out of the list.
                    if (formular != null)
                    {
                        _formularVarList.Add(varCode, new QueryFormularVarDefine
                        {
                            ID = formular.ID,
                            EnumIdNumber = formular.EnumIdNumber,
                            InitVal = formular.InitVal,
                            Title = formular.Title,
                            VarCode = formular.VarCode,
                            VarType = formular.VarType
                        });
                    }
                }
            }
        }
    }
}

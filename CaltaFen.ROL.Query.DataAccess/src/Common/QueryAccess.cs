using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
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

        private readonly int[] _taskIds;

        private readonly Dictionary<string, QueryFormularVarDefine> _formularVarList = new Dictionary<string, QueryFormularVarDefine>();

        /// <summary>
        /// 任务与数据区取自块的 QueryInfo
        /// </summary>
        public QueryAccess(IContext context, IQueryBlock block)
            : this(context, block, block.QueryInfo == null ? null : block.QueryInfo.TaskIds)
        {
        }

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

        private int DefaultTaskId
        {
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
                if (drag == null || drag.HideDrag || drag.SelectItems == null || drag.LayoutType == QueryLayoutType.lyt_Condition)
                {
                    continue;
                }
                if (drag.DragType == QueryDragType.Field || drag.DragType == QueryDragType.MeasureField)
                {
                    items.AddRange(drag.SelectItems.Where(item => item != null && item.Selected && !string.IsNullOrEmpty(item.Code)));
                }
            }
            return items;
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
            foreach (QuerySelectItem item in fieldItems)
            {
                query.AddColumn(item.Code);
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
            foreach (QueryDragDefine drag in _block.GetContionDrags())
            {
                if (!string.IsNullOrEmpty(drag.Code) && drag.SelectList != null && drag.SelectList.Length > 0)
                {
                    query.SetDimensionFilterValueList(drag.Code, drag.SelectList.ToList());
                }
            }

            List<string> conditions = GetConditionExpressions();
            CollectFormularVars(conditions);
            if (conditions.Count > 0)
            {
                if (!string.IsNullOrEmpty(query.RowFilter))
                {
                    conditions.Insert(0, query.RowFilter);
                }
                query.RowFilter = conditions.Count == 1 ? conditions[0] : string.Join(" AND ", conditions.Select(c => "(" + c + ")").ToArray());
            }

            if (_block.RelationCondition != null)
            {
                foreach (KeyValuePair<string, string> pair in _block.RelationCondition.DimValues)
                {
                    query.SetDimensionFilterValueList(pair.Key, new List<string> { pair.Value });
                }
            }
        }

        private List<string> GetConditionExpressions()
        {
            List<string> conditions = new List<string>();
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
            _formularVarList.Clear();
            if (conditions.Count == 0)
            {
                return;
            }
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
                    if (_formularVarList.ContainsKey(varCode))
                    {
                        continue;
                    }
                    FormulaVarDefine formular = varController.GetVar(varCode, DefaultTaskId);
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

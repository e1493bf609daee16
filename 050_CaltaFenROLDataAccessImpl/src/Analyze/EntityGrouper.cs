/*
 * Reorders the rows of a report table into groups taken from an entity group tree, optionally
 * sorting each group and putting a summary row at its top. As rows are built, AddEntityKey records
 * one entity key per row, and Commit and Rollback keep or drop the keys added since the last
 * commit. Group then matches key i to row i, so the keys must line up with the table's rows.
 * GenerateFormula is a separate static helper that builds a "TableName[FieldCode]" formula for a
 * task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    /// <summary>
    /// 分析表排序、汇总管理工具类
    /// </summary>
    internal class EntityGrouper
    {
        #region field
        /// <summary>
        /// Entity key strings in row order. Group reads index i as the key for row i of the source
        /// table.
        /// </summary>
        private List<string> _entityKeys;
        private readonly int _entityGroupId;
        /// <summary>
        /// Key count at the last Commit. Rollback trims the list back to this length.
        /// </summary>
        private int _commitPosition;
        private readonly IEntityGroupQuery _entityGroupQuery;
        private readonly string _dwzdmFieldKey;
        #endregion

        #region prop
        public bool NeedEntityGroupPlusRow { get; set; }

        #endregion

        #region ctor
        public EntityGrouper(int entityGroupId, string dwzdmFieldKey, IEntityGroupQuery entityGroupQuery)
        {
            _entityGroupId = entityGroupId;
            _entityKeys = new List<string>(10);
            _commitPosition = 0;
            _dwzdmFieldKey = dwzdmFieldKey;
            _entityGroupQuery = entityGroupQuery;
        }
        #endregion

        #region Func
        /// <summary>
        /// When the query is null, the key methods do nothing. With no keys recorded, Group then
        /// returns at its row-count check unless the table is empty.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return (_entityGroupQuery != null);
            }
        }
        /// <summary>
        /// Clears keys and the commit mark so the instance can be reused for another table.
        /// </summary>
        public void Initialization()
        {
            _entityKeys = new List<string>(10);
            _commitPosition = 0;
        }

        /// <summary>
        /// 根据任务获取系统表主体定义的业务键，生成主体字段公式
        /// </summary>
        public static String GenerateFormula(int taskId, IContext context)
        {
            // Picks the first master entity of the task that is not a period entity, then the
            // first business key field of its table that is not the period field. Any missing step
            // yields an empty string.
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IEntityViewRuntimeController viewEntityController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(context);

            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            if (taskDefine == null) return string.Empty;
            TableDefine tableDefine = null;
            //找到第一个不是周期表的主体
            foreach (int id in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine viewDefine = viewEntityController.QueryEntityView(id);
                if (!sa.IsPeriodEntity(viewDefine.TableID))
                {
                    tableDefine = controller.QueryTableDefine(viewDefine.TableID);
                    break;
                }
            }

            if (tableDefine == null) return string.Empty;
            string fieldCode = string.Empty;
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                //过滤周期字段
                if (fieldId != tableDefine.PeriodFieldID)
                {
                    FieldDefine fieldDefine = controller.QueryFieldDefine(fieldId);
                    // A null definition for the first non-period key stops the search, so later
                    // key fields are never tried and the result is empty.
                    if (fieldDefine == null) break;

                    fieldCode = fieldDefine.Code;
                    break;
                }
            }

            if (string.IsNullOrEmpty(fieldCode)) return string.Empty;
            // For example, table "T" with key field code "DW" gives "T[DW]".
            return string.Format("{0}[{1}]", tableDefine.TableName, fieldCode);
        }

        public void AddEntityKey(DimValueSet dimValueSet)
        {
            if (IsEnable)
            {
                // Must be called once per row, in the same order the rows are added to the table
                // later passed to Group.
                string fieldValue = dimValueSet[_dwzdmFieldKey].ToString();
                _entityKeys.Add(fieldValue);
            }
        }

        public void Commit()
        {
            if (IsEnable)
            {
                _commitPosition = _entityKeys.Count;
            }
        }
        public void Rollback()
        {
            if (IsEnable)
            {
                // Removes from the end down to the commit mark. For example, with a mark of 3 and
                // a count of 5, indexes 4 and 3 are removed, leaving 3 keys.
                for (int i = _entityKeys.Count - 1; i >= _commitPosition; i--)
                {
                    _entityKeys.RemoveAt(i);
                }
            }
        }

        public void Group(DataTableWrapper sourceTableWrapper, string sortCondition)
        {
            // 建立分组源
            DataTable sourceTable = sourceTableWrapper.DataTable;
            int rowCount = sourceTable.Rows.Count;
            // If the key count does not equal the row count, the index pairing would be wrong, so
            // the table is left unchanged.
            if (rowCount == 0 || rowCount != _entityKeys.Count) // 排序表数据为0 或 与分组条件不匹配
                return;

            List<String> ruleNames = new List<string>(10);
            List<HashSet<String>> rules = new List<HashSet<string>>(10);
            EntityGroupDefine entityGroupDefine = _entityGroupQuery.QueryGroupByID(_entityGroupId, 0);
            // Fills ruleNames and rules in parallel, so rules[j] and ruleNames[j] always describe
            // the same group.
            GetGroupRule(ruleNames, rules, entityGroupDefine, string.Empty);

            int groupCount = rules.Count;
            if (groupCount == 0) return;

            DataTable[] groupTables = new DataTable[groupCount];
            // The data is copied before Clear, because the source table is refilled in place at
            // the end.
            DataTable cloneSourceTable = sourceTable.Copy();
            sourceTable.Clear();

            // 分组
            for (int i = 0; i < rowCount; i++)
            {
                string dwCode = _entityKeys[i];
                int targetGroupIndex = -1;
                // The first group whose key set holds the code wins. A row that matches no group
                // is never copied back, so it drops out of the result.
                for (int j = 0; j < groupCount; j++)
                {
                    if (rules[j].Contains(dwCode))
                    {
                        targetGroupIndex = j;
                        break;
                    }
                }

                if (targetGroupIndex >= 0)
                {
                    if (groupTables[targetGroupIndex] == null)
                    {
                        // Clone copies only the schema. A group's table is created only when its
                        // first row arrives, so groups without rows stay null and are skipped
                        // later.
                        groupTables[targetGroupIndex] = cloneSourceTable.Clone();
                    }

                    DataRow targetDataRow = groupTables[targetGroupIndex].NewRow();
                    targetDataRow.ItemArray = cloneSourceTable.Rows[i].ItemArray;
                    groupTables[targetGroupIndex].Rows.Add(targetDataRow);
                }
            }
            rules.Clear();

            // 排序
            if (!string.IsNullOrEmpty(sortCondition))
            {
                for (int i = 0; i < groupCount; i++)
                {
                    DataTable dt = groupTables[i];
                    if (dt != null)
                    {
                        // SortDataTable returns a new table, so the array slot is replaced.
                        groupTables[i] = SortDataTable(dt, sortCondition);
                    }
                }
            }

            // 插入汇总行
            if (NeedEntityGroupPlusRow)
            {
                for (int i = 0; i < groupCount; i++)
                {
                    DataTable dt = groupTables[i];
                    string title = ruleNames[i];
                    if (dt != null)
                    {
                        DataRow dr = PlusDataTable(dt, title);
                        // Inserted after sorting so that the summary row stays first in its group.
                        dt.Rows.InsertAt(dr, 0);
                    }
                }
            }

            // 排序表数据初始化
            for (int i = 0; i < groupCount; i++)
            {
                DataTable dt = groupTables[i];
                if (dt != null)
                {
                    for (int j = 0, cnt = dt.Rows.Count; j < cnt; j++)
                    {
                        DataRow dr = sourceTable.NewRow();
                        dr.ItemArray = dt.Rows[j].ItemArray;
                        sourceTable.Rows.Add(dr);
                    }
                }
            }
        }
        /// <summary>
        /// Walks the group tree depth first, parent before children. Each title is joined to its
        /// ancestors' titles with "_". For example, group "A" with child "B" gives a rule named
        /// "A_B_汇总".
        /// </summary>
        private void GetGroupRule(List<string> ruleNames, List<HashSet<string>> rules, EntityGroupDefine curEntityGroup, string lastRuleName)
        {
            if (curEntityGroup == null) return;

            int curGroupId = curEntityGroup.ID;
            string ruleName = string.IsNullOrEmpty(lastRuleName) ? curEntityGroup.Title : string.Format("{0}_{1}", lastRuleName, curEntityGroup.Title);

            //是否有下级分组
            IList<string> entityKeys;
            HashSet<string> entityKeySet;
            // Only end groups that have entities add a rule. Children are visited either way, so
            // an end group with no entities still lets its subgroups contribute.
            if (_entityGroupQuery.QueryIsEndGroup(curGroupId, 0))
            {
                //获取单位
                entityKeys = _entityGroupQuery.QueryEntitysByGroupID(curGroupId, _entityGroupQuery.Context, _entityGroupQuery.EntityView, 0);
                if (entityKeys.Count > 0)
                {
                    entityKeySet = new HashSet<string>(entityKeys);
                    ruleNames.Add(string.Format("{0}_汇总", ruleName));
                    rules.Add(entityKeySet);
                }
            }

            IList<EntityGroupDefine> childGroups = _entityGroupQuery.GetChildGroups(curGroupId, 0);
            foreach (EntityGroupDefine group in childGroups)
            {
                GetGroupRule(ruleNames, rules, group, ruleName);
            }

        }

        /// <summary>
        /// String columns take the value from the first row, and other columns take a column sum
        /// computed with DataTable.Compute. If the first column is a string column, it then gets
        /// the group title.
        /// </summary>
        private DataRow PlusDataTable(DataTable dt, string title)
        {
            if (dt == null) return null;

            DataRow dr = dt.NewRow();
            if (dt.Rows.Count > 0)
            {
                 for (int i = 0, cnt = dt.Columns.Count; i < cnt; i++)
                {
                     if (dt.Columns[i].DataType == typeof(String))
                     {
                         dr[i] = dt.Rows[0][i];
                     }
                     else
                     {
                         dr[i] = dt.Compute(string.Format("sum({0})", dt.Columns[i].ColumnName), "");
                     }
                }
            }
            if (dt.Columns[0].DataType == typeof(string))
            {
                dr[0] = title;
            }

            return dr;
        }

        private DataTable SortDataTable(DataTable dt, string sortCondition)
        {
            // sortCondition uses DataView.Sort syntax, such as "ColumnName ASC". ToTable returns a
            // new, sorted table.
            DataView view = new DataView(dt);
            view.Sort = sortCondition;
            return view.ToTable();
        }
        #endregion
    }
}

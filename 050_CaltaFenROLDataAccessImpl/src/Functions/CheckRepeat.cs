/*
 * Implements the CHECKREPEAT expression function. It returns true when the current row of a table
 * has, in the given fields, the same values as at least one other row with the same master keys.
 * CheckRepeatNode.GetResult first checks that every argument is a field of a single table that
 * still has dimensions left after the master and version dimensions are removed. It then builds a
 * grouping query with GetGroupSql, BuildSubGroupQuery and BuildMasterKeys, and binds the query's
 * values with CreateParameters. The query returns the dimension values of every row in a duplicate
 * group, and these are collected into a set. The set is stored in the execution context under a
 * key built from the master keys and the field list, so later rows with the same key are answered
 * from the set without running the query again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Framework;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ScriptBase;
using CaltaFen.ROL.Security;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess;


namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>检查浮动表是否重复
    /// 语法：CheckRepeat(指标1，指标2,...)
    /// </summary>
    class CheckRepeat : Function, FunctionNodeCreator
    {
        internal CheckRepeat()
            : base("CHECKREPEAT", "检查浮动表是否存在重复数据", "其它函数")
        {
            Description = "检查同一单位、同一时期的情况下，浮动表中的指标数据是否重复";
            appendParameter("FieldCode", "指标代码", DataType.UNKNOWN, true, true, null);
            // The single declared FieldCode parameter may repeat, so the function takes any number
            // of field arguments.
            IsInfiniteParameter = true;
        }

        #region FunctionNodeCreator 成员

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new CheckRepeatNode(token, function, parameters);
        }
        #endregion

        internal class CheckRepeatNode : FunctionNode
        {
            /// <summary>
            /// These four aliases are used together in one statement. tss is the outer table, tt is
            /// the subquery of duplicate value groups, ff is the filtered copy of the table inside
            /// it, and gg is the derived table that ff is grouped through.
            /// </summary>
            private const string Const_TableAlias = "tss";
            private const string Const_SubTableAlias = "tt";
            private const string Const_ChildGroupTableAlias = "ff";
            private const string Const_ParentGroupTableAlias = "gg";

            /// <summary>
            /// This is the prefix of the context cache key built in GetResult.
            /// </summary>
            private const string Const_CheckRepeat = "CHECKREPEAT";

            public CheckRepeatNode(Token token, Function function, NodeList parameters)
                : base(token, function)
            {
                Parameters = parameters;
            }

            public override int GetResultType()
            {
                return DataType.BOOL;
            }

            /// <summary>
            /// Each failed precondition below returns false instead of throwing. Examples are a
            /// constant argument, fields from two tables, a table with no row-level dimension, or a
            /// big or long text field.
            /// </summary>
            public override AbstractData GetResult(ExprExecContext expExecContext)
            {
                //针对ROL的实现
                //参数的要求
                //1、至少包含一个参数
                //2、所有参数都只属于同一张浮动表
                if (parameters.Count <= 0)
                {
                    return new BoolData(false);
                }
                List<DynamicDataNode> lstDynamicDataNode = new List<DynamicDataNode>();
                for (int i = 0; i < parameters.Count; i++)
                {
                    Node node = parameters[i];
                    if (node is DynamicDataNode)
                    {
                        lstDynamicDataNode.Add((DynamicDataNode)node);
                    }
                }
                // Any argument that is not a DynamicDataNode, such as a literal, makes the list
                // shorter than the parameters, and the result is false.
                if (lstDynamicDataNode.Count < parameters.Count)
                {
                    return new BoolData(false);
                }


                // Table names that are null or empty are not collected. Only distinct names count,
                // so three fields from one table give a set of one.
                HashSet<string> tableNameSet = new HashSet<string>();
                foreach (DynamicDataNode item in lstDynamicDataNode)
                {
                    string tableName = item.QueryField.TableName;
                    if (!string.IsNullOrEmpty(tableName) && !tableNameSet.Contains(tableName))
                    {
                        tableNameSet.Add(tableName);
                    }
                }
                // Fields from different tables cannot be grouped in one query, so the check gives
                // false.
                if (tableNameSet.Count > 1)
                {
                    return new BoolData(false);
                }

                string tableCode = tableNameSet.ElementAt<string>(0);


                // The cast requires the global context to be a ROLExecContext; any other type
                // throws InvalidCastException.
                ROLExecContext rolExecContext = (ROLExecContext)expExecContext.GlobalContext;
                IContext context = rolExecContext.Context;
                ROLContext rolContext = Context.GetRolContext(context);

                DefinitionsCache definitionsCache = (DefinitionsCache)rolContext.Instance.CompiledCache;

                DataDefinitionsCache dataDefinitionsCache = definitionsCache.DataDefinitions;

                TableRunInfo tableInfo = dataDefinitionsCache.GetTableInfo(tableCode);

                TaskDefine taskDefine = definitionsCache.ViewDefinitions.GetTask(rolExecContext.TaskId);

                // Every master dimension of the current task, and then the 版本 dimension, is
                // removed from the table's dimensions. What remains are the dimensions that
                // separate rows sharing the same master keys.
                DimensionSet tableDimensionSet = tableInfo.Dimensions;
                foreach (int masterId in taskDefine.MasterEntitiesID)
                {
                    string masterDimension = dataDefinitionsCache.GetMasterDimensionName(masterId);
                    if (tableDimensionSet.Contains(masterDimension))
                    {
                        tableDimensionSet = DimensionSet.Remove(tableDimensionSet, masterDimension);
                    }
                }
                if (tableDimensionSet.Contains("版本"))
                {
                    tableDimensionSet = DimensionSet.Remove(tableDimensionSet, "版本");
                }
                // When no such dimension is left, there is nothing that separates rows under the
                // same master keys to compare across, so the check gives false.
                if (tableDimensionSet.Count <= 0)
                {
                    return new BoolData(false);
                }
                List<FieldDefine> lstFieldDefine = new List<FieldDefine>();
                StringBuilder sbKey = new StringBuilder();

                // Despite its name, bFirst becomes true once a key part has been written, and it
                // controls the "-" separator.
                bool bFirst = false;
                foreach (DynamicDataNode dynamicDataNode in lstDynamicDataNode)
                {
                    FieldDefine fieldDefine = definitionsCache.ExtractFieldDefine(dynamicDataNode);
                    if (fieldDefine != null)
                    {
                        // Big and long text fields end the check with false before any query is
                        // built.
                        if (fieldDefine.Type == FieldType.BIGTEXT || fieldDefine.Type == FieldType.LONGTEXT)
                        {
                            return new BoolData(false);
                        }
                        lstFieldDefine.Add(fieldDefine);

                        if (bFirst)
                        {
                            sbKey.Append("-");
                        }
                        // For table T with fields A and B, this builds "T[A]-T[B]".
                        sbKey.AppendFormat("{0}[{1}]", tableCode, fieldDefine.Code);
                        bFirst = true;
                    }
                }

                // An example key is "CHECKREPEAT_" + the text of MasterKeys + "_T[A]-T[B]". A
                // different field list or different master keys gives a separate cache entry.
                string keyCache = string.Format("{0}_{1}_{2}", Const_CheckRepeat, rolExecContext.MasterKeys, sbKey);
                // A set found under the key is reused, and only membership of the current row's
                // dimension values is tested. A cached value of another type falls through to a
                // new query.
                if (context.ContainsKey(keyCache))
                {
                    object valueCache = context[keyCache];
                    HashSet<NameValueSet> hashSet = valueCache as HashSet<NameValueSet>;
                    if (hashSet != null)
                    {
                        if (hashSet.Contains(new NameValueSet(expExecContext.CurrentDimValues)))
                        {
                            return new BoolData(true);
                        }
                        else
                        {
                            return new BoolData(false);
                        }
                    }
                }

                // argumentItems collects one bind parameter per master dimension while the SQL
                // text is built. It must be filled before CreateParameters reads it.
                Dictionary<string, ArgumentItem> argumentItems = new Dictionary<string, ArgumentItem>();
                string groupSql = GetGroupSql(lstFieldDefine, tableCode, context.Dao.DatabaseParameterToken, rolExecContext.MasterKeys, context, definitionsCache, argumentItems);
                IDao dao = context.Dao;
                IDaParameter[] daParameters = CreateParameters(dao, rolExecContext.MasterKeys, argumentItems);
                using(IDaCommand cmd = dao.CreateCommand(groupSql,daParameters))
                {
                    // Only the first table of the result is read. Each row is one record that
                    // belongs to a duplicate group.
                    DataTable groupDataTable = dao.ExecuteDataSet(cmd).Tables[0];
                    int groupRowsCount = groupDataTable.Rows.Count;

                    HashSet<NameValueSet> hashSet = new HashSet<NameValueSet>();

                    for (int i = 0; i < groupRowsCount; i++)
                    {
                        DataRow dataRow = groupDataTable.Rows[i];

                        // GetGroupSql selects the argument fields first and then the dimension
                        // fields. With two fields A and B and dimensions D1 and D2, a row is [A,
                        // B, D1, D2], so the dimension values start at index 2.
                        int dataCidx = lstFieldDefine.Count;

                        //获取维度关键字信息
                        TableRunInfo tableRunInfo = definitionsCache.DataDefinitions.GetTableInfo(tableCode);
                        // DimFields is walked in the same order that GetGroupSql used for its
                        // select list, so dataCidx stays aligned with the columns.
                        IList<FieldDefine> lstTableDimensions = new List<FieldDefine>(tableRunInfo.DimFields);

                        NameValueSet nameValueSet = new NameValueSet();

                        foreach (FieldDefine fieldDefine in lstTableDimensions)
                        {
                            string dimensionName = tableRunInfo.GetDimensionName(fieldDefine.Code);
                            nameValueSet[dimensionName] = dataRow[dataCidx];
                            dataCidx++;
                        }
                        if (!hashSet.Contains(nameValueSet))
                        {
                            hashSet.Add(nameValueSet);
                        }
                    }
                    // The set is stored only if no entry exists yet, which keeps an entry that is
                    // already present.
                    if (!context.ContainsKey(keyCache))
                    {
                        context[keyCache] = hashSet;
                    }
                    // The current row is a duplicate exactly when its dimension values are among
                    // those returned by the query.
                    if (hashSet.Contains(new NameValueSet(expExecContext.CurrentDimValues)))
                    {
                        return new BoolData(true);
                    }
                    return new BoolData(false);
                }
            }


            /// <summary>
            /// Builds an array of argumentItems.Count parameters, and places each one at its
            /// ArgumentItem.Index, so slot P0 gets index 0. An item with no PeriodSign takes the
            /// master value stored under its dimension name. Otherwise, the 时期 value is passed
            /// through PeriodSign.modify before it is bound.
            /// </summary>
            protected IDaParameter[] CreateParameters(IDao dao, INameValueProvider masterDimensionValues,
                                            Dictionary<string, ArgumentItem> argumentItems)
            {
                IDaParameter[] result = new IDaParameter[argumentItems.Count];

                foreach (KeyValuePair<string, ArgumentItem> kvPair in argumentItems)
                {
                    ArgumentItem ai = kvPair.Value;
                    if (ai.PeriodSign == null)
                    {
                        object pv = masterDimensionValues[kvPair.Key];
                        result[ai.Index] = dao.CreateParameter(ai.Name, ROLConvert.ToDbType(ai.DataType), pv);
                    }
                    else
                    {
                        string yearTime = (string)masterDimensionValues["时期"];
                        yearTime = ai.PeriodSign.modify(yearTime);
                        result[ai.Index] = dao.CreateParameter(ai.Name, ROLConvert.ToDbType(ai.DataType), yearTime);
                    }
                }

                return result;
            }

            /// <summary>
            /// Builds a query of this shape: select tss.fields, tss.dimfields from T tss inner join
            /// ( duplicate groups ) tt on field matches where tss master keys = parameters. It
            /// returns every row of the current master keys whose field values occur more than
            /// once.
            /// </summary>
            private string GetGroupSql(List<FieldDefine> fieldDefines, string tableName, string databaseParameterToken, DimValueSet masterKeys, IContext context, DefinitionsCache cache, Dictionary<string, ArgumentItem> argumentItems)
            {
                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.Append("select ");
                // bFirst is shared between the field list and the dimension-field list, so the
                // first dimension column is also preceded by a comma.
                bool bFirst = false;
                StringBuilder sbGroupBy = new StringBuilder();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bFirst)
                    {
                        sbGroupBy.Append(", ");
                    }
                    sbGroupBy.AppendFormat("{0}.{1}", Const_TableAlias, fieldDefine.Code);

                    bFirst = true;
                }
                sqlBuilder.Append(sbGroupBy);

                TableRunInfo tableInfo = cache.DataDefinitions.GetTableInfo(tableName);
                IList<FieldDefine> lstTableFieldDefine = new List<FieldDefine>(tableInfo.DimFields);
                foreach (FieldDefine fieldDefine in lstTableFieldDefine)
                {
                    if (bFirst)
                    {
                        sqlBuilder.Append(", ");
                    }
                    sqlBuilder.AppendFormat("{0}.{1}", Const_TableAlias, fieldDefine.Code);

                    bFirst = true;
                }
                sqlBuilder.Append(" from ");
                sqlBuilder.AppendFormat("{0} {1}", tableName, Const_TableAlias);
                sqlBuilder.Append(" inner join ( ");
                BuildSubGroupQuery(databaseParameterToken, masterKeys, argumentItems, sqlBuilder, tableInfo, fieldDefines, tableName);
                sqlBuilder.Append(" ) ");
                sqlBuilder.AppendFormat("{0}", Const_SubTableAlias);
                sqlBuilder.Append(" on ");
                // bFirst is reset so that the join conditions are separated by " and " and not by
                // commas.
                bFirst = false;
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bFirst)
                    {
                        sqlBuilder.Append(" and ");
                    }
                    // Coalesce replaces a null on either side with the field code as text, so null
                    // values still join to the subquery group and are treated as equal to each
                    // other.
                    sqlBuilder.AppendFormat("Coalesce(trim({0}.{1}), '{1}')=Coalesce({2}.{1}, '{1}')", Const_TableAlias, fieldDefine.Code, Const_SubTableAlias);
                    bFirst = true;
                }
                // The outer rows are limited to the same master key values as the grouped rows,
                // using the same parameter names.
                sqlBuilder.Append(" where ");
                BuildMasterKeys(databaseParameterToken, masterKeys, argumentItems, sqlBuilder, tableInfo, Const_TableAlias);

                string sql = sqlBuilder.ToString();
                return sql;
            }

            /// <summary>
            /// Appends this: select gg.fields from (select trim(ff.field) as field ... from T ff
            /// where master keys) gg group by gg.fields having count(*)&gt;1. The result is one row
            /// per field-value combination that appears more than once under the current master
            /// keys.
            /// </summary>
            private void BuildSubGroupQuery(string databaseParameterToken, DimValueSet masterKeys, Dictionary<string, ArgumentItem> argumentItems,
                StringBuilder sqlBuilder, TableRunInfo tableInfo, IList<FieldDefine> fieldDefines, string tableName)
            {
                sqlBuilder.Append(" select ");
                bool bFirst = false;
                StringBuilder sbGroupBy = new StringBuilder();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bFirst)
                    {
                        sbGroupBy.Append(", ");
                    }
                    sbGroupBy.AppendFormat("{0}.{1}", Const_ParentGroupTableAlias, fieldDefine.Code);
                    bFirst = true;
                }
                sqlBuilder.Append(sbGroupBy);
                sqlBuilder.Append(" from ");
                sqlBuilder.Append("(");
                sqlBuilder.Append("select ");
                bFirst = false;
                StringBuilder sbSelect = new StringBuilder();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (bFirst)
                    {
                        sbSelect.Append(", ");
                    }
                    // Values are trimmed before grouping, so values that differ only in leading or
                    // trailing spaces fall into the same group.
                    sbSelect.AppendFormat("trim({0}.{1}) as {1}", Const_ChildGroupTableAlias, fieldDefine.Code);
                    bFirst = true;
                }
                sqlBuilder.Append(sbSelect);
                sqlBuilder.Append(" from ");
                sqlBuilder.AppendFormat("{0} {1}", tableName, Const_ChildGroupTableAlias);
                sqlBuilder.Append(" where ");
                BuildMasterKeys(databaseParameterToken, masterKeys, argumentItems, sqlBuilder, tableInfo, Const_ChildGroupTableAlias);
                sqlBuilder.AppendFormat(") {0}", Const_ParentGroupTableAlias);
                sqlBuilder.Append(" group by ");
                sqlBuilder.Append(sbGroupBy);
                // Only combinations that occur in at least two rows pass the having clause.
                sqlBuilder.Append(" having count(*)>1 ");
            }


            /// <summary>
            /// Appends "alias.column=&lt;token&gt;Pn" for each master dimension that the table
            /// stores, joined by " and ". Master dimensions the table lacks add nothing.
            /// </summary>
            private void BuildMasterKeys(string databaseParameterToken, DimValueSet masterKeys, Dictionary<string, ArgumentItem> argumentItems,
                                  StringBuilder sqlBuilder, TableRunInfo tableInfo, string tableAlias)
            {
                bool hasAndBefore = false;
                DimensionSet dimensions = masterKeys.Dimensions;
                for (int i = 0; i < dimensions.Count; i++)
                {
                    string dimension = dimensions[i];
                    FieldDefine fieldDefine;
                    // A master dimension with no dimension field in this table is skipped, so it
                    // adds neither a condition nor a parameter.
                    if (tableInfo.TryGetDimensionField(dimension, out fieldDefine))
                    {
                        ArgumentItem argumentItem = BuildMasterArgument(dimension, fieldDefine, argumentItems);
                        if (hasAndBefore)
                        {
                            sqlBuilder.Append(" and ");
                        }
                        hasAndBefore = true;

                        sqlBuilder.Append(tableAlias);
                        sqlBuilder.Append(".");
                        sqlBuilder.Append(tableInfo.GetDimensionField(dimension).FieldName);
                        sqlBuilder.Append('=');
                        sqlBuilder.Append(databaseParameterToken);
                        sqlBuilder.Append(argumentItem.Name);
                    }
                }
            }
            /// <summary>
            /// Returns the existing item for a dimension, or creates a new one. The subquery and
            /// the outer where clause therefore share parameter names; for example, the first
            /// dimension is P0 both times. Index equals the count before insertion, giving P0, P1
            /// and so on, which matches the array slot used in CreateParameters.
            /// </summary>
            private ArgumentItem BuildMasterArgument(string dimension, FieldDefine fieldDefine, Dictionary<string, ArgumentItem> argumentItems)
            {
                ArgumentItem result;

                if (!argumentItems.TryGetValue(dimension, out result))
                {
                    result = new ArgumentItem();
                    result.DataType = fieldDefine.Type;
                    result.Index = argumentItems.Count;
                    result.Name = "P" + result.Index;
                    result.PeriodSign = null;
                    argumentItems.Add(dimension, result);
                }
                return result;
            }
        }
    }
}

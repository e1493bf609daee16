/*
 * Creates a temporary gather table and loads it with child–parent entity pairs for several gather
 * modes. NewTmpTable must run first, because it fixes the table name and issues the DDL for Oracle
 * or SQL Server. After that, one Generate method fills the rows: selected children under one
 * parent, rule-filtered children per parent, a walk of an entity tree with optional minus
 * handling, or explicit source/target pairs. All fills go through one of two FillGatherTmpTable
 * overloads, which send one bulk insert with array parameters and a generated order column. The
 * remaining methods count rows, delete rows by parent and schedule the drop for when the
 * transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.Definitions;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using com.miletra.dna.core.service;
using com.miletra.dna.core.misc;
using com.miletra.dna.core;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Gather.Sql;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Gather
{
    class GatherAssistantTableGenerater
    {
        /// <summary>
        /// CreateTable reads assTable.Table, which generates the name; IsMinus is stored only after
        /// the DDL succeeds.
        /// </summary>
        public static GatherAssistantTable NewTmpTable(IContext context,bool isMinus)
        {
            GatherAssistantTable assTable = new GatherAssistantTable();
            CreateTable(context.Dao, assTable);
            assTable.IsMinus = isMinus;
            return assTable;
        }

        /// <summary>
        /// 往临时表插入数据：选择性汇总，仅需要将所选择主体插入到辅助表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assTable"></param>
        /// <param name="parentEntityKey"></param>
        /// <param name="childEntityKeys"></param>
        /// <returns></returns>
        public static int GenerateDataForSelGather(IContext context, GatherAssistantTable assTable, string parentEntityKey, string[] childEntityKeys)
        {
            // With no children nothing is inserted and 0 is returned; otherwise the return value
            // is the one level written.
            if (childEntityKeys == null || childEntityKeys.Length == 0)
            {
                return 0;
            }
            // Every child is paired with the same parent. Example: parent "A" with children
            // ["x","y"] inserts (x,A) and (y,A).
            string[] parentValues = new string[childEntityKeys.Length];
            for (int i = 0, j = parentValues.Length; i < j; i++)
            {
                parentValues[i] = parentEntityKey;
            }
            FillGatherTmpTable(context, assTable, parentValues, childEntityKeys);

            // Resets IsMinus to false whatever NewTmpTable received, because this mode writes no
            // minus rows.
            assTable.MaxLevel = 1;
            assTable.IsMinus = false;
            return 1;
        }

        /// <summary>
        /// Writes ID, PID, ORDER and LEVEL for each pair in one bulk insert; the parameter names
        /// are the param prefix plus the column name. parentValues and childEntityKeys are bound
        /// position by position, and the (ID, PID) primary key rejects a child repeated under the
        /// same parent.
        /// </summary>
        private static void FillGatherTmpTable(IContext context, GatherAssistantTable assTable, string[] parentValues, string[] childEntityKeys)
        {
            string paramPre = SqlHelper.GetParamPre(context);

            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(assTable.Table);
            sb.Append("(");
            sb.Append(assTable.FieldId).Append(",");
            sb.Append(assTable.FieldPid).Append(",");
            sb.Append(assTable.FieldOrder).Append(",");
            sb.Append(assTable.FieldLevel);
            sb.Append(") values (");
            sb.Append(paramPre).Append(assTable.FieldId).Append(",");
            sb.Append(paramPre).Append(assTable.FieldPid).Append(",");
            sb.Append(paramPre).Append(assTable.FieldOrder).Append(",");
            sb.Append(paramPre).Append(assTable.FieldLevel);
            sb.Append(")");

            List<string> listOrders = new List<string>(parentValues.Length);
            List<int> listLevelValues = new List<int>(parentValues.Length);
            for (int i = 0, j = parentValues.Length; i < j; i++)
            {
                // The order is the plain index ("0", "1", …), unpadded here, unlike in the
                // overload below; every row gets level 1.
                listOrders.Add(i.ToString());
                listLevelValues.Add(1);
            }

            BulkValuesParameter[] ps = new BulkValuesParameter[4];
            ps[0] = new BulkValuesParameter(assTable.FieldId, DbType.String, childEntityKeys);
            ps[1] = new BulkValuesParameter(assTable.FieldPid, DbType.String, parentValues);
            ps[2] = new BulkValuesParameter(assTable.FieldOrder, DbType.String, listOrders.ToArray());
            ps[3] = new BulkValuesParameter(assTable.FieldLevel, DbType.Int32, listLevelValues.ToArray());
            SqlExecute.CommitBulkInsert(context, sb.ToString(), ps);
        }

        /// <summary>
        /// Inserts the given columns plus ORDER. fields and fieldValues match by position, each
        /// fieldValues entry must be an array, and count sets how many order values are made. The
        /// DbType of each column comes from GetFieldType, which throws on a column name it does not
        /// know.
        /// </summary>
        private static void FillGatherTmpTable(IContext context, GatherAssistantTable assTable, string[] fields, object[] fieldValues, int count)
        {
            string paramPre = SqlHelper.GetParamPre(context);

            StringBuilder sb = new StringBuilder();
            sb.Append("insert into ");
            sb.Append(assTable.Table);
            sb.Append("(");
            sb.Append(string.Join(",", fields));
            sb.Append(",").Append(assTable.FieldOrder);
            sb.Append(") values (");
            // Join puts the prefix before every field after the first, and the Append before it
            // covers the first. Example: prefix P with GT_ID and GT_PID gives PGT_ID,PGT_PID.
            sb.Append(paramPre).Append(string.Join("," + paramPre, fields));
            sb.Append(",").Append(paramPre).Append(assTable.FieldOrder);
            sb.Append(")");

            List<string> listOrders = new List<string>(count);
            for (int i = 0; i < count; i++)
            {
                // Pads to eight digits so text sorting follows the index, for example 5 becomes
                // "00000005"; this fits the ten-character order column.
                listOrders.Add(i.ToString().PadLeft(8, '0'));
            }

            List<BulkValuesParameter> ps = new List<BulkValuesParameter>();
            int j = 0;
            foreach (string field in fields)
            {
                ps.Add(new BulkValuesParameter(field, GetFieldType(field, assTable), (Array)fieldValues[j++]));
            }
            ps.Add(new BulkValuesParameter(assTable.FieldOrder, DbType.String, listOrders.ToArray()));
            SqlExecute.CommitBulkInsert(context, sb.ToString(), ps.ToArray());
        }

        /// <summary>
        /// 往临时表插入数据：批量汇总，工资表业务，一上级对应多下级（应该是上下级对应关系决定的），可以减少数据量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="assTable"></param>
        /// <param name="period"></param>
        /// <param name="entityView"></param>
        /// <param name="filter"></param>
        /// <param name="ruleFinder"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static int GenerateDataForBatchGather(IContext context, GatherAssistantTable assTable,
            string period, EntityViewDefine entityView, string filter, Dictionary<string, string> ruleFinder,
            int taskId)
        {
            // Each key is a parent entity and each value an extra row filter that selects its
            // children; an empty map inserts nothing and returns 0.
            if (ruleFinder == null || ruleFinder.Count == 0)
            {
                return 0;
            }

            List<string> parentEntityFKs = new List<string>();
            List<string> childEntityPKs = new List<string>();

            IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(context);
            eq.EntityView = entityView;

            eq.DefaultTaskId = taskId;

            if (!string.IsNullOrEmpty(period))
            {
                eq.MasterKeys = new com.miletra.expression.common.NameValueSet();
                eq.MasterKeys["时期"] = period;
            }

            // Combines the shared filter with each rule. Example: filter "a=1" and rule "b=2" give
            // "(a=1) and (b=2)"; with no filter the rule is used alone.
            string wrapEq = string.IsNullOrEmpty(filter) ? "{0}" : "(" + filter + ") and ({0})";

            foreach (var pair in ruleFinder)
            {
                if (string.IsNullOrEmpty(pair.Value))
                {
                    // A rule with no condition falls back to the shared filter alone.
                    eq.RowFilter = filter;
                }
                else
                {
                    eq.RowFilter = string.Format(wrapEq, pair.Value);
                }

                // The same query object is reused for every rule, and only RowFilter changes
                // between runs.
                using (var r = eq.ExecuteReader(context))
                {
                    foreach (IDataRow row in r.GetAllRows())
                    {
                        // A row matching several rules is paired once with each of those parents.
                        parentEntityFKs.Add(pair.Key);
                        childEntityPKs.Add(row.EntityKeyData);
                    }
                }
            }

            // When no rule matched any row, the table stays empty and 0 is returned.
            if (parentEntityFKs.Count == 0)
            {
                return 0;
            }

            FillGatherTmpTable(context, assTable, parentEntityFKs.ToArray(), childEntityPKs.ToArray());

            assTable.MaxLevel = 1;
            assTable.IsMinus = false;
            return 1;
        }

        /// <summary>
        /// 只用作setsql的方法
        /// </summary>
        /// <param name="field"></param>
        /// <param name="assTable"></param>
        /// <returns></returns>
        private static DbType GetFieldType(string field, GatherAssistantTable assTable)
        {
            // Names are matched without regard to case against the table's configured column
            // names: IDs, title and order bind as strings, and flags and level bind as Int32.
            if (field.Equals(assTable.FieldId,StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldPid, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldMinusID, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldTitle, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldOrder, StringComparison.OrdinalIgnoreCase))
            {
                return DbType.String;
            }
            else if (
                field.Equals(assTable.FieldIsMinus, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldLevel, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldCanWrite, StringComparison.OrdinalIgnoreCase) ||
                field.Equals(assTable.FieldCanRead, StringComparison.OrdinalIgnoreCase))
            {
                return DbType.Int32;
            }
            throw new Exception("cannot find the field:" + field);
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="assTable"></param>
        private static void CreateTable(IDao dao, GatherAssistantTable assTable)
        {
            try
            {
                // Oracle needs a separate ALTER for the primary key; SQL Server declares it
                // inline. For any other database type nothing is created.
                if (dao.DatabaseType == DatabaseType.Oracle)
                {
                    //字典表的字段名不能是临时表的字段名，所以加上下划线进行区分
                    StringBuilder sb = new StringBuilder();
                    sb.Append("create table ").Append(assTable.Table).Append("(");
                    sb.Append(assTable.FieldId).Append(" VARCHAR2(50) not null,");
                    sb.Append(assTable.FieldPid).Append(" VARCHAR2(50) not null,");
                    sb.Append(assTable.FieldMinusID).Append(" VARCHAR2(50),");
                    sb.Append(assTable.FieldIsMinus).Append(" NUMBER(1),");
                    sb.Append(assTable.FieldTitle).Append(" VARCHAR2(500),");
                    sb.Append(assTable.FieldLevel).Append(" NUMBER(5),");
                    sb.Append(assTable.FieldCanWrite).Append(" NUMBER(1) default 1,");
                    sb.Append(assTable.FieldCanRead).Append(" NUMBER(1) default 1,");
                    // Ten characters hold the eight-digit padded order written by
                    // FillGatherTmpTable.
                    sb.Append(assTable.FieldOrder).Append(" VARCHAR2(10)");
                    sb.Append(")");

                    string sql = sb.ToString();
                    dao.ForDdlOps().DoCreate(sql);

                    sql = "alter table " + assTable.Table
                        + " add constraint KEY_" + assTable.Table
                        + " primary key (" + assTable.FieldId + "," + assTable.FieldPid + ")";
                    dao.ForDdlOps().DoAlter(sql);
                }
                else if (dao.DatabaseType == DatabaseType.MsSQL)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("create table ").Append(assTable.Table).Append("(");
                    sb.Append(assTable.FieldId).Append(" VARCHAR(50) not null,");
                    sb.Append(assTable.FieldPid).Append(" VARCHAR(50) not null,");
                    sb.Append(assTable.FieldMinusID).Append(" VARCHAR(50),");
                    sb.Append(assTable.FieldIsMinus).Append(" Decimal(1),");
                    sb.Append(assTable.FieldTitle).Append(" VARCHAR(500),");
                    sb.Append(assTable.FieldLevel).Append(" Decimal(5),");
                    sb.Append(assTable.FieldCanWrite).Append(" Decimal(1) default 1,");
                    sb.Append(assTable.FieldCanRead).Append(" Decimal(1) default 1,");
                    sb.Append(assTable.FieldOrder).Append(" VARCHAR(10), ");
                    sb.Append(" PRIMARY KEY (").Append(assTable.FieldId).Append(",").Append(assTable.FieldPid).Append(")");
                    sb.Append(" )");

                    string sql = sb.ToString();
                    dao.ForDdlOps().DoCreate(sql);
                }
            }
            catch
            {
                // A failure in either step, including a failed ALTER after CREATE succeeded, drops
                // the half-made table and then rethrows the original exception.
                dao.ForDdlOps().DropTable(assTable.Table);
                throw;
            }
        }

        /// <summary>
        /// Deletes rows whose PID matches, binding the entityKeys array as the single PID parameter
        /// of one statement.
        /// </summary>
        public static void RemoveRecByPEntity(IContext context, GatherAssistantTable assTable, string[] entityKeys)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(assTable.Table);
            sb.Append(" where ");
            sb.AppendFormat(" {0} = {1}{0} ", assTable.FieldPid, SqlHelper.GetParamPre(context));
            IDaParameter para = context.Dao.CreateParameter(assTable.FieldPid, DbType.String, entityKeys);

            SqlExecute.CommitSql(context, sb.ToString(), new IDaParameter[] { para });
        }

        public static int GetEntityCount(IContext context, GatherAssistantTable assTable)
        {
            object ob = context.Dao.ExecuteScalar(" select count(1) from " + assTable.Table);
            // A null or empty scalar counts as 0; otherwise the text is parsed as an int.
            if (ob != null && !string.IsNullOrEmpty(ob.ToString()))
            {
                return int.Parse(ob.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Nothing is dropped now: a handler is attached that drops the table once the DAO's
        /// transaction completes. The table is checked to exist first, any error during the drop is
        /// swallowed, and each call adds one more handler.
        /// </summary>
        internal static void DropTable(IDao dao, GatherAssistantTable assTable)
        {
            dao.OnTransactionCompleted += (context, arg) =>
            {
                try
                {
                    if (dao.ExistsTable(assTable.Table))
                    {
                        dao.ForDdlOps().DoDrop("drop table " + assTable.Table);
                    }
                }
                catch
                {
                }
            };
        }

        /// <summary>
        /// 往临时表插入数据 ,逐级汇总
        /// </summary>
        /// <param name="context">数据库上下文</param>
        /// <param name="condition">汇总条件</param>
        /// <param name="srcAreaCode">来源数据区域代码</param>
        /// <param name="period">时期</param>
        /// <param name="parentEntityKey">逐级集合的上级ID</param>
        /// <param name="assTable">辅助表</param>
        /// <param name="entityView">主体定义</param>
        /// <param name="minusField">主体类型字段</param>
        /// <param name="taskId">方案ID</param>
        /// <param name="isMinus">是否逐级处理负主体</param>
        /// <param name="isRecursive">是否逐级汇总</param>
        /// <returns>返回最大层级</returns>
        public static int GenerateDataForNodeGatherEx(IContext context, GatherCondition condition,string srcAreaCode, string period, string parentEntityKey, GatherAssistantTable assTable, EntityViewDefine entityView, FieldDefine minusField, bool isMinus, bool isRecursive,int taskId)
        {
            EntityValue entityValue = null;

            #region 将单位信息查出来，放到entityValue对象中
            // A tree already held in condition.EntityValue is reused together with its MaxLevel,
            // and no query runs; otherwise the tree is loaded and flattened here.
            if (condition.EntityValue == null)
            {
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.EntityView = entityView;
                // A data area code is applied only when it is longer than one character.
                if (!string.IsNullOrEmpty(srcAreaCode) && srcAreaCode.Length > 1)
                {
                    query.DataAreaCode = srcAreaCode;
                }

                if (!string.IsNullOrEmpty(period))
                {
                    query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                    query.MasterKeys["时期"] = period;
                }
                query.LoadMode = EntityLoadMode.OnlyRows;
                query.FilterRowByAuthority = false;
                query.DefaultTaskId = taskId;

                using (IEntityTable reader = query.ExecuteReader(context))
                {
                    reader.BuildFullTree();
                    // The parent row is the root of the walk; FillEntityFieldValues starts at
                    // level 1 below it.
                    IDataRow dwdm = reader.FindByEntityKey(parentEntityKey);

                    entityValue = new EntityValue();

                    assTable.MaxLevel = FillEntityFieldValues(dwdm, reader, isRecursive, ref entityValue, 1, minusField, isMinus);
                }
            }
            else
            {
                entityValue = condition.EntityValue;
                assTable.MaxLevel = entityValue.MaxLevel;
            }
            #endregion

            List<string> fields = new List<string>();
            List<object> fieldValues = new List<object>();

            fields.Add(assTable.FieldId);
            fields.Add(assTable.FieldPid);
            fields.Add(assTable.FieldTitle);
            fields.Add(assTable.FieldLevel);
            // Minus columns are written only when a minus field is given; otherwise they are left
            // out of the insert.
            if (minusField != null)
            {
                fields.Add(assTable.FieldIsMinus);
                fields.Add(assTable.FieldMinusID);
            }

            fieldValues.Add(entityValue.IdValues.ToArray());
            fieldValues.Add(entityValue.PIdValues.ToArray());
            fieldValues.Add(entityValue.TitleValues.ToArray());
            fieldValues.Add(entityValue.LevelValues.ToArray());
            if (minusField != null)
            {
                fieldValues.Add(entityValue.IsMinus.ToArray());
                fieldValues.Add(entityValue.MIdValues.ToArray());
            }
            // The row count comes from IdValues, which all the parallel lists match.
            FillGatherTmpTable(context, assTable, fields.ToArray(), fieldValues.ToArray(), entityValue.Count);
            return assTable.MaxLevel;
        }

        /// <summary>
        /// 获取得到实体的各种填充值，包括实体的PK，名称，父ID，层级等
        /// </summary>
        /// <param name="parentRow">实体的父行，为实体的根行</param>
        /// <param name="entityReader">实体查询得到的IEntityTable</param>
        /// <param name="isRecursive">是否逐级</param>
        /// <param name="entityValue">实体的各种填充值</param>
        /// <param name="level">当前层级</param>
        /// <param name="bblxField">主体类型字段</param>
        /// <param name="isMinus">是否可选择负主体</param>
        /// <returns>最大层级</returns>
        private static int FillEntityFieldValues(IDataRow parentRow, IEntityTable entityReader, bool isRecursive,
            ref EntityValue entityValue, int level, FieldDefine bblxField,bool isMinus)
        {
            // Appends the children of parentRow to entityValue in depth-first order, each child
            // followed by its own subtree, and returns the deepest level reached. It returns level
            // itself when no deeper level is reached, even if there are no children. Example: root
            // R with children A (which has A1) and B gives A at level 1, A1 at level 2 and B at
            // level 1, and returns 2.
            List<int> childRowIndexs = new List<int>();

            int result = level;

            #region 逐级
            if (!isMinus)
            {
                foreach (IDataRow childRow in entityReader.GetChildRows(parentRow.EntityKeyData))
                {
                    childRowIndexs.Add(entityValue.Count);
                    entityValue.IdValues.Add(childRow.EntityKeyData);
                    entityValue.PIdValues.Add(parentRow.EntityKeyData);
                    entityValue.MIdValues.Add(null);
                    entityValue.TitleValues.Add(childRow.Title);
                    entityValue.LevelValues.Add(level);
                    entityValue.IsMinus.Add(1);

                    // Recursion happens only when the child has children, so leaves never raise
                    // the level count.
                    if (isRecursive && entityReader.GetChildRows(childRow.EntityKeyData).Count > 0)
                    {
                        int cLevel = FillEntityFieldValues(childRow, entityReader, true, ref entityValue, level + 1, bblxField,isMinus);
                        if (cLevel > result)
                        {
                            result = cLevel;
                        }
                    }
                }
            }
            #endregion
            #region 逐级负主体
            else
            {
                // Minus mode looks for the first child that IsMinusRow accepts for this parent.
                string minusLeaf = null;
                foreach (IDataRow childRow in entityReader.GetChildRows(parentRow.EntityKeyData))
                {
                    if (GatherParamsGetter.IsMinusRow(childRow.EntityKeyData,parentRow.EntityKeyData, bblxField))
                    {
                        minusLeaf = childRow.EntityKeyData;
                        break;
                    }
                }

                //如果没有的话
                if (string.IsNullOrEmpty(minusLeaf))
                {
                    // Without such a child, the rows are written the same way as in non-minus
                    // mode.
                    foreach (IDataRow childRow in entityReader.GetChildRows(parentRow.EntityKeyData))
                    {
                        childRowIndexs.Add(entityValue.Count);
                        entityValue.IdValues.Add(childRow.EntityKeyData);
                        entityValue.PIdValues.Add(parentRow.EntityKeyData);
                        entityValue.MIdValues.Add(null);
                        entityValue.TitleValues.Add(childRow.Title);
                        entityValue.LevelValues.Add(level);
                        entityValue.IsMinus.Add(1);

                        if (isRecursive && entityReader.GetChildRows(childRow.EntityKeyData).Count > 0)
                        {
                            int cLevel = FillEntityFieldValues(childRow, entityReader, true, ref entityValue, level + 1, bblxField, isMinus);
                            if (cLevel > result)
                            {
                                result = cLevel;
                            }
                        }
                    }
                }
                else
                {
                    // With such a child, the parent itself is written at this level with the minus
                    // child as its PID and MID and a flag of 1. Example: P with children M
                    // (accepted), A and B gives (P, M, 1), (A, M, -1) and (B, M, -1).
                    childRowIndexs.Add(entityValue.Count);
                    entityValue.IdValues.Add(parentRow.EntityKeyData);
                    entityValue.PIdValues.Add(minusLeaf);
                    entityValue.MIdValues.Add(minusLeaf);
                    entityValue.TitleValues.Add(parentRow.Title);
                    entityValue.LevelValues.Add(level);
                    entityValue.IsMinus.Add(1);

                    foreach (IDataRow childRow in entityReader.GetChildRows(parentRow.EntityKeyData))
                    {
                        // The minus child itself gets no row; every other child is flagged -1
                        // under it and its subtree is walked.
                        if (!minusLeaf.Equals(childRow.EntityKeyData))
                        {
                            childRowIndexs.Add(entityValue.Count);
                            entityValue.IdValues.Add(childRow.EntityKeyData);
                            entityValue.PIdValues.Add(minusLeaf);
                            entityValue.MIdValues.Add(minusLeaf);
                            entityValue.TitleValues.Add(childRow.Title);
                            entityValue.LevelValues.Add(level);
                            entityValue.IsMinus.Add(-1);

                            if (isRecursive && entityReader.GetChildRows(childRow.EntityKeyData).Count > 0)
                            {
                                int cLevel = FillEntityFieldValues(childRow, entityReader, true, ref entityValue, level + 1, bblxField, isMinus);
                                if (cLevel > result)
                                {
                                    result = cLevel;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return result;
        }

        /// <summary>
        /// 拼凑普通组织机构的汇总
        /// </summary>
        public static int GenerateDataForPGZJZ(IContext context, GatherAssistantTable assTable,
            string[] srcEntities,string[] srcEntityTitles,string[] srcMEntities, string[] srcMinusEntityTitles, string[] tarEntities, string[] tarEntityTitles)
        {
            // Clears the table first, so each call replaces its previous content.
            SqlExecute.CommitSql(context, "delete from " + assTable.Table);

            List<string> fields = new List<string>();
            List<object> fieldValues = new List<object>();

            fields.Add(assTable.FieldId);
            fields.Add(assTable.FieldPid);
            fields.Add(assTable.FieldTitle);
            fields.Add(assTable.FieldLevel);
            fields.Add(assTable.FieldIsMinus);
            fields.Add(assTable.FieldMinusID);

            EntityValue entityValue = new EntityValue();

            // Loops over srcMEntities.Length, so every other array must be at least that long.
            // Each index i adds two level-1 rows under target T: the minus unit (M, T, -1, MID T)
            // and the source unit (S, T, 1, MID M). The count is twice the array length.
            for (int i = 0; i < srcMEntities.Length; i++)
            {
                //负的对冲单位
                entityValue.IdValues.Add(srcMEntities[i]);
                entityValue.TitleValues.Add(srcMinusEntityTitles[i]);
                entityValue.PIdValues.Add(tarEntities[i]);
                entityValue.MIdValues.Add(tarEntities[i]);
                entityValue.IsMinus.Add(-1);
                entityValue.LevelValues.Add(1);

                entityValue.IdValues.Add(srcEntities[i]);
                entityValue.TitleValues.Add(srcEntityTitles[i]);
                entityValue.PIdValues.Add(tarEntities[i]);
                entityValue.MIdValues.Add(srcMEntities[i]);
                entityValue.IsMinus.Add(1);
                entityValue.LevelValues.Add(1);
            }

            fieldValues.Add(entityValue.IdValues.ToArray());
            fieldValues.Add(entityValue.PIdValues.ToArray());
            fieldValues.Add(entityValue.TitleValues.ToArray());
            fieldValues.Add(entityValue.LevelValues.ToArray());
            fieldValues.Add(entityValue.IsMinus.ToArray());
            fieldValues.Add(entityValue.MIdValues.ToArray());

            FillGatherTmpTable(context, assTable, fields.ToArray(), fieldValues.ToArray(), entityValue.Count);

            // Every pair sits directly under its target, so the depth is always 1.
            assTable.MaxLevel = 1;

            return assTable.MaxLevel;
        }
    }
}

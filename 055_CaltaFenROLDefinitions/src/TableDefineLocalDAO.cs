/*
 * Reads and writes table definitions by building SQL text and running it through the IDao of the
 * current application context. The physical table names come from ParamTableProvider for the
 * ParamType given at construction. Every select takes its column list from
 * TableDefineDaoHelper.GetSqlStrOfInsert(false, true) and maps each row with
 * TableDefineDaoHelper.DataReader2TableDefine, so the select text and the row mapper rely on the
 * same column set. Single-value filters are written as NAME=<token>NAME and bound by parameters of
 * the same name. GetAllTableDefine is built on GetTableDefinesByForm, and GetSplitedIDSet keeps
 * its chunks in the splittedIDList field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    internal class TableDefineLocalDAO : ITableDefineDAO
    {
        /// <summary>
        /// Set once in the constructor; it selects which table names ParamTableProvider returns for
        /// the definition, field, data link, region, group and form tables.
        /// </summary>
        ParamType _ParamType;
        /// <summary>
        /// Reads AppUtils.CurrentContext on every access, so each method uses whatever context is
        /// current when it runs rather than one captured at construction.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Builds a new DatabaseHelper on every access; in this class it is used only for
        /// ParameterToken, the prefix that turns a column name into a placeholder name.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        /// <summary>
        /// Holds the chunks built by GetSplitedIDSet, which appends to this same list and returns
        /// it; no member of the class clears it, so chunks from one call remain for the next.
        /// </summary>
        List<IEnumerable<string>> splittedIDList = new List<IEnumerable<string>>();

        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="paramType">参数表类型</param>
        public TableDefineLocalDAO(ParamType paramType)
        {
            this._ParamType = paramType;
        }


        /// <summary>
        /// 插入一条表定义.
        /// </summary>
        /// <param name="tableDefine">表定义数据</param>
        /// <returns>新插入表定义数据的ID</returns>
        public int InsertTableDefine(TableDefine tableDefine)
        {
            #region  设置TableID
            // An ID below 1 counts as not yet assigned, so the next value of the table-definition
            // sequence is drawn and written back onto the caller's object before the insert; that
            // same ID is returned.
            if (tableDefine.ID < 1)
            {
                tableDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TableDefine);
            }
            #endregion
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append(" (");
            // The false call yields the column list, the same one the selects use; the true call
            // below fills the values list, which SQL pairs with the columns by position.
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sb.Append(") values (");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(true, true));
            sb.Append(")");

            IDao dao = this.Context.Dao;
            // The same flags are passed to GetParas as to the text builders, so the parameters it
            // creates should correspond to the placeholders in the text.
            dao.ExecuteNonQuery(sb.ToString(), TableDefineDaoHelper.GetParas(dao, tableDefine, true, true));
            return tableDefine.ID;
        }

        /// <summary>
        /// 修改一条表定义.
        /// </summary>
        /// <param name="tableDefine">表定义数据</param>
        public void UpdateTableDefine(TableDefine tableDefine)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" update ");
            sb.Append(GetTableName());
            sb.Append(" set ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfUpdate(true, null, true));
            sb.Append(" where ");
            // The format puts the column name on both sides of the token; if the token were ':'
            // this appends " TD_ID=:TD_ID ", so the row to update is found by tableDefine.ID.
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TD_ID");
            IDao dao = this.Context.Dao;
            // The TD_ID placeholder in the where clause has no parameter of its own here; it must
            // be bound by one of the parameters GetParas builds from tableDefine.
            dao.ExecuteNonQuery(sb.ToString(), TableDefineDaoHelper.GetParas(dao, tableDefine, true, true));
        }

        /// <summary>
        /// 删除指定ID的表定义.
        /// </summary>
        /// <param name="tableDefineId">表定义ID</param>
        public void DelTableDefine(int tableDefineId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_ID");
            IDao dao = this.Context.Dao;
            // The parameter name must equal the name after the token in the where clause, "TD_ID",
            // or the placeholder stays unbound.
            IDaParameter parTableDefinedId = dao.CreateParameter("TD_ID", DbType.Int32, tableDefineId);
            dao.ExecuteNonQuery(sb.ToString(), parTableDefinedId);
        }

        /// <summary>
        /// 根据任务删除所有表定义.
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public void DelAllTableDefineByTask(int taskId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Removes every definition whose TD_TaskId equals taskId; zero matching rows is not an
            // error.
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_TaskId");
            IDao dao = this.Context.Dao;
            IDaParameter parTableDefine = dao.CreateParameter("TD_TaskId", DbType.Int32, taskId);
            dao.ExecuteNonQuery(sb.ToString(), parTableDefine);
        }

        /// <summary>
        /// 删除所有表定义.
        /// </summary>
        public void DelAllTableDefines()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" delete from ");
            sb.Append(GetTableName());
            IDao dao = this.Context.Dao;
            // No where clause is appended, so every row of the table-definition table is deleted.
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 获得指定任务编码的表定义.
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableCode">表编码</param>
        /// <returns>表定义类</returns>
        public TableDefine GetTableDefineByCodeInTask(int taskId, string tableCode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // The only filter is TD_Code. A table of the given task comes first, so another
            // task's table of that code is returned only when the task has none.
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_Code");

            sb.Append(" order by ");
            // Rows whose TD_TaskId equals taskId sort as 0 and all others as 1, then TD_ORDER
            // breaks ties; for task 5, a row of task 3 with order 1 and a row of task 5 with order
            // 2 come back as task 5 first.
            sb.AppendFormat(" case when {1}={0}{1} then 0 else 1 end, ", Helper.ParameterToken, "TD_TaskId");
            sb.Append("TD_ORDER");
            IDao dao = this.Context.Dao;
            IDaParameter parTableCode = dao.CreateParameter("TD_Code", DbType.String, tableCode);
            // TD_TaskId is used only in the order by. The parameters are passed code first and
            // task second, the same order in which their placeholders appear in the text.
            IDaParameter parTaskId = dao.CreateParameter("TD_TaskId", DbType.Int32, taskId);
            TableDefine tableDefine = null;

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTableCode, parTaskId))
            {
                // Only the first row in that order is mapped. Null is returned when no row
                // matches.
                if (reader.Read())
                {
                    TableDefine tmp = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tmp);
                    tableDefine = tmp;
                }
            }
            return tableDefine;
        }

        /// <summary>
        /// 获得指定编码的表定义.
        /// </summary>
        /// <param name="tableCode">表定义编码</param>
        /// <returns>表定义类</returns>
        public TableDefine GetTableDefinesByCode(string tableCode)
        {
            // Matches TD_Code across all tasks and keeps only the first row by TD_ORDER; returns
            // null when no row has that code.
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_Code");

            sb.Append(" order by ");
            sb.Append("TD_ORDER");
            IDao dao = this.Context.Dao;
            IDaParameter parTableCode = dao.CreateParameter("TD_Code", DbType.String, tableCode);
            TableDefine tableDefine = null;

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTableCode))
            {
                if (reader.Read())
                {
                    TableDefine tmp = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tmp);
                    tableDefine = tmp;
                }
            }
            return tableDefine;
        }

        /// <summary>
        /// 按归属组查询表定义.
        /// </summary>
        /// <param name="groupId">表格归属组</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> QueryTableDefineByGroupId(int groupId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_OWN_GRPID");

            sb.Append(" order by ");
            sb.Append("TD_ORDER");
            IDao dao = this.Context.Dao;
            IDaParameter parOwnGroupId = dao.CreateParameter("TD_OWN_GRPID", DbType.String, groupId);
            List<TableDefine> tableDefineList = new List<TableDefine>();

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parOwnGroupId))
            {
                while (reader.Read())
                {
                    TableDefine tmp = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tmp);
                    tableDefineList.Add(tmp);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// 查询指定表单中包含的表.
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetTableDefinesByForm(int formId)
        {
            // Finds the tables a form uses by chaining three subqueries from the inside out: the
            // form's data regions, the data links in those regions, the field definitions whose
            // FD_ID equals a link expression, and finally those fields' owning table IDs.
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            // The "t" argument makes the helper qualify the columns with the alias given to the
            // definition table below.
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true, "t"));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" t where t.");
            sb.Append("TD_ID");
            sb.Append(" in (");
            sb.Append("select ");
            sb.Append(" distinct(t1.");
            sb.Append("FD_OWN_TABLEID");
            sb.Append(") from ");
            sb.Append(ParamTableProvider.GetTableName(ParamTableType.FieldDefine, _ParamType));
            sb.Append(" t1 ");
            sb.Append(" where t1.");
            sb.Append("FD_ID");
            sb.Append(" in ");
            sb.Append("(select t2.");
            sb.Append("dl_linkExpression");
            sb.Append(" from ");
            sb.Append(ParamTableProvider.GetTableName(ParamTableType.DataLinkManager, _ParamType));
            sb.Append(" t2 where ");
            // Link expressions are compared with FD_ID, so only purely numeric ones are kept. On
            // Oracle, REGEXP_INSTR returns 0 when no non-digit character is found; on MySQL the
            // regexp requires one or more digits and nothing else. For example "123" passes and
            // "A12" does not. Other database types get no such filter.
            if (this.Context.Dao.DatabaseType == DatabaseType.Oracle)
            {
                sb.Append(" REGEXP_INSTR(t2.");
                sb.Append("dl_linkExpression");
                sb.Append(", '[^[:digit:]]') <= 0 and ");
            }
            else if (this.Context.Dao.DatabaseType == DatabaseType.MySql)
            {
                sb.Append(" t2.");
                sb.Append("dl_linkExpression");
                sb.Append(" regexp '^[0-9]+$' and ");
            }
            sb.Append("t2.");
            sb.Append("dl_dataRegionId");
            sb.Append(" in ");
            sb.Append(" (select t3.");
            sb.Append("dr_id");
            sb.Append(" from ");
            sb.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _ParamType));
            sb.Append(" t3 where t3.");
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken,"dr_formId");
            // Closes the region subquery, the data link subquery and the field subquery, in that
            // order.
            sb.Append(")))");

            IDao dao = this.Context.Dao;
            // Only the innermost subquery takes a parameter: the form ID compared with dr_formId.
            IDaParameter parFormId = dao.CreateParameter("dr_formId", DbType.Int32, formId);

            List<TableDefine> tableDefineList = new List<TableDefine>();

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parFormId))
            {
                while (reader.Read())
                {
                    TableDefine tmp = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tmp);
                    tableDefineList.Add(tmp);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// 获取指定ID的表定义.
        /// </summary>
        /// <param name="tableDefineId">表定义ID</param>
        /// <returns>表定义类</returns>
        public TableDefine GetTableDefine(int tableDefineId)
        {
            #region StringBuilder
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ",Helper.ParameterToken, "TD_ID");
            #endregion
            IDao dao = this.Context.Dao;
            IDaParameter parTableDefineId = dao.CreateParameter("TD_ID", DbType.Int32, tableDefineId);
            // Maps the first row only and returns null when the ID does not exist.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTableDefineId))
            {
                if (reader.Read())
                {
                    TableDefine tableDefine = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                    return tableDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取指定ID的表定义列表.
        /// </summary>
        /// <param name="tableDefineIds">表定义ID数组</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetTableDefines(int[] tableDefineIds)
        {
            #region StringBuilder
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            string sqlNoExp = "TD_ID in ({0})";
            // The ID array is passed to the helper together with a template whose {0} takes the
            // IDs; the text it returns is spliced into the SQL as is, so this query runs with no
            // parameters at all.
            string tmpNoExp = ParamTableProvider.HandlerSQLINExpReachMaxSize(tableDefineIds, sqlNoExp);
            sb.Append(tmpNoExp);
            sb.AppendFormat(" order by ");
            sb.Append("TD_ORDER");
            #endregion
            IDao dao = this.Context.Dao;
            List<TableDefine> tableDefineList = new List<TableDefine>();
          
                using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
                {
                    while (reader.Read())
                    {
                        TableDefine tableDefine = new TableDefine();
                        TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                        tableDefineList.Add(tableDefine);
                    }
                }
            return tableDefineList;
        }

        /// <summary>
        /// 按表类型查询指定ID的表定义.
        /// </summary>
        /// <param name="tableIds">表定义ID数组</param>
        /// <param name="tableKind">表类型</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind)
        {
            #region StringBuilder
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // The opening parenthesis here is closed right after the helper's text, so whatever
            // text the helper returns is grouped as one operand of the AND with the table-kind
            // test.
            sb.AppendFormat(" {1}={0}{1} AND (",Helper.ParameterToken, "TD_TABLE_KIND");
            string sqlNoExp = "TD_ID in ({0})";
            string tmpNoExp = ParamTableProvider.HandlerSQLINExpReachMaxSize(tableIds, sqlNoExp);
            sb.Append(tmpNoExp);
            sb.AppendFormat(") order by ");
            sb.Append("TD_ORDER");
            #endregion
            IDao dao = this.Context.Dao;
            List<TableDefine> tableDefineList = new List<TableDefine>();
            IDaParameter parTableKind = dao.CreateParameter("TD_TABLE_KIND", DbType.Int32, tableKind);
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTableKind))
            {
                while (reader.Read())
                {
                    TableDefine tableDefine = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                    tableDefineList.Add(tableDefine);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// 获得指定任务的所有表定义.
        /// </summary>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetAllTableDefine(int taskId)
        {
            // Works in two stages: it first collects the form IDs linked to the task's form
            // groups, then runs GetTableDefinesByForm once per form, so n forms cost n+1 queries.
            List<TableDefine> tableDefineList = new List<TableDefine>();
            StringBuilder sb = new StringBuilder();
            sb.Append(" select distinct(t2.");
            sb.Append("gl_formId");
            sb.Append(") from ");
            sb.Append(ParamTableProvider.GetTableName(ParamTableType.GroupForm,_ParamType));
            sb.Append(" t2 where t2.");
            sb.Append("gl_groupId");
            sb.Append(" in ( select t1.");
            sb.Append("fmgp_id");
            sb.Append(" from ");
            sb.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroup, _ParamType));
            sb.Append(" t1 where t1.");
            // The group IDs are limited to form groups whose FMGP_TaskId equals taskId; distinct
            // keeps each form ID once even if it sits in several groups.
            sb.AppendFormat("{1}={0}{1})", Helper.ParameterToken, "FMGP_TaskId");

            IDao dao = this.Context.Dao;
            
            List<int> idList = new List<int>();

            IDaParameter parTaskId = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTaskId))
            {
                while (reader.Read())
                {
                    // The form ID column is read as a decimal and then converted; Convert.ToInt32
                    // rounds a fractional value and throws OverflowException if the value lies
                    // outside the int range.
                    idList.Add(Convert.ToInt32(reader.GetDecimal(0)));
                }
            }
            
            Dictionary<int, TableDefine> tableDefineDic = new Dictionary<int, TableDefine>();
            foreach (int id in idList)
            {
                List<TableDefine> tableDef = GetTableDefinesByForm(id);
                foreach (TableDefine td in tableDef)
                {
                    // A table can be used by several forms of the task, so duplicates are dropped
                    // by ID and the first object seen for each ID is kept.
                    if (!tableDefineDic.ContainsKey(td.ID))
                    {
                        tableDefineDic.Add(td.ID, td);
                    }    
                }
            }
            // The list is not sorted by TD_ORDER; neither this method nor GetTableDefinesByForm
            // orders its rows.
            tableDefineList = tableDefineDic.Values.ToList();
            return tableDefineList;
        }

        /// <summary>
        /// 获取所有的表定义.
        /// </summary>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetAllTableDefines()
        {
            #region StringBuilder
            // Reads every row of the definition table, ordered by TD_ORDER, with no filter.
            StringBuilder sb = new StringBuilder();

            sb.Append(" select ");

            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());

            sb.AppendFormat(" order by ");
            sb.Append("TD_ORDER");
            #endregion
            IDao dao = this.Context.Dao;
            List<TableDefine> tableDefineList = new List<TableDefine>();

            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    TableDefine tableDefine = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                    tableDefineList.Add(tableDefine);
                }
            }
            return tableDefineList;
        }
        /// <summary>
        /// 返回引用某一个字段的表定义.
        /// </summary>
        /// <param name="field">字段定义</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetRefrencedTableByField(FieldDefine field)
        {
            // Returns the tables that own some field whose FD_REF_Field equals the given field's
            // ID, leaving out the field's own table, so a table that only refers to itself is not
            // listed.
            string fieldDefineTableName = ParamTableProvider.GetTableName(ParamTableType.FieldDefine, _ParamType);
            StringBuilder sb = new StringBuilder();
            #region Sql
            sb.Append("select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("TD_ID").Append(" in ");
            sb.Append("(");
            sb.Append(" select ").Append("FD_OWN_TABLEID").Append(" from ").Append(fieldDefineTableName);
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "FD_REF_Field");
            // With the token ':' this appends " and FD_OWN_TABLEID <> :FD_OWN_TABLEID", bound
            // below to field.OwnerTableID.
            sb.AppendFormat(" and {1} <> {0}{1}", Helper.ParameterToken, "FD_OWN_TABLEID");
            #endregion
            sb.Append(")");
            IDao dao = this.Context.Dao;
            // FD_REF_Field is bound as a string, and its value is the field's ID.
            IDaParameter parFieldId = dao.CreateParameter("FD_REF_Field", DbType.String, field.ID);
            IDaParameter parOwnerTableId = dao.CreateParameter("FD_OWN_TABLEID", DbType.Int32, field.OwnerTableID);

            List<TableDefine> tableDefineList = new List<TableDefine>();

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parFieldId, parOwnerTableId))
            {
                while (reader.Read())
                {
                    TableDefine tableDefine = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                    tableDefineList.Add(tableDefine);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// 获得指定服务器的所有表定义.
        /// </summary>
        /// <param name="servers">服务器列表</param>
        /// <returns>表定义列表</returns>
        public List<TableDefine> GetAllTableDefineByServer(List<Server> servers)
        {
            // The do-while below runs at least once and reads servers[0], so null or empty input
            // is rejected with an exception before any SQL is built.
            if (servers == null|| servers.Count==0)
            {
                throw new Exception("没有输入服务器信息！");
            }

            List<TableDefine> tableDefineList = new List<TableDefine>();

            StringBuilder sb = new StringBuilder();

            sb.Append("select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            int i = 0;
            List<IDaParameter> daParList = new List<IDaParameter>();

            IDao dao = this.Context.Dao;
            // Each server adds one numbered placeholder joined by or, and a parameter with the
            // matching name; for two servers and the token ':' the clause reads
            // SERVERCODE=:SERVERCODE0 or SERVERCODE=:SERVERCODE1.
            do
            {
                if (i != 0)
                {
                    sb.Append(" or ");
                }
                sb.AppendFormat(" {0}={1}{0}{2} ", "SERVERCODE", Helper.ParameterToken, i);
                daParList.Add(dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));
            }
            while (servers.Count > ++i);

            // The rows are returned in whatever order the database yields, since no order by is
            // appended.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), daParList.ToArray()))
            {
                while (reader.Read())
                {
                    TableDefine tableDefine = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tableDefine);
                    tableDefineList.Add(tableDefine);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// Returns every definition whose TD_TABLE_KIND equals tableKind, ordered by TD_ORDER; an
        /// empty list when none match.
        /// </summary>
        public List<TableDefine> GetAllTableDefinesByTableKind(int tableKind)
        {
            #region StringBuilder
            StringBuilder sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(TableDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "TD_TABLE_KIND");

            sb.Append(" order by ");
            sb.Append("TD_ORDER");
            #endregion
            IDao dao = this.Context.Dao;
            IDaParameter parTableKind = dao.CreateParameter("TD_TABLE_KIND", DbType.Int32, tableKind);
            List<TableDefine> tableDefineList = new List<TableDefine>();

            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), parTableKind))
            {
                while (reader.Read())
                {
                    TableDefine tmp = new TableDefine();
                    TableDefineDaoHelper.DataReader2TableDefine(reader, ref tmp);
                    tableDefineList.Add(tmp);
                }
            }
            return tableDefineList;
        }

        /// <summary>
        /// 获得表所在的表空间名.
        /// </summary>
        /// <returns>表名</returns>
        string GetTableName()
        {
            // The name depends on _ParamType, so two instances built with different types read and
            // write different physical tables.
            return ParamTableProvider.GetTableName(ParamTableType.TableDefine, _ParamType);
        }

        /// <summary>
        /// 将IDSet分割为每块不超过999个项目的 List
        /// </summary>
        /// <param name="IDSet">ID集合</param>
        /// <returns>分割后的ID块列表</returns>
        private List<IEnumerable<string>> GetSplitedIDSet(List<string> IDSet)
        {
            // Splits recursively into chunks of at most 999 and changes the caller's list. For
            // 2500 IDs, copies of the first 999 and then the next 999 are added and removed from
            // the list; the last 502 are added as the caller's own list object, not a copy. An
            // empty list adds nothing.
            if (IDSet.Count > 999)
            {
                IEnumerable<string> subIDSet = IDSet.Take(999);
                List<string> subSubID = new List<string>();
                subSubID.AddRange(subIDSet);
                splittedIDList.Add(subSubID);

                // Removing the consumed 999 IDs before recursing is what makes each recursive call
                // start at the next chunk.
                IDSet.RemoveRange(0, 999);

                if (IDSet.Count > 0)
                {
                    GetSplitedIDSet(IDSet);
                }
            }
            else if (IDSet.Count > 0)
            {
                splittedIDList.Add(IDSet);
            }
            return splittedIDList;
        }
    }
}

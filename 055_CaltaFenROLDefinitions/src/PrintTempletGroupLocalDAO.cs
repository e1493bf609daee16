/*
 * Stores print template groups in the table that ParamTableProvider names for the chosen
 * ParamType. It runs parameterized SQL through the current context's data-access object. Every
 * query uses the column list from PrintTempletGroupDaoHelper.GetSqlStrOfInsert as its select list
 * and maps each row with DataReader2PrintTempletGroup, keeping the select list and the reader
 * positions in step. Groups form a tree through PG_PID, where 0 or null marks a root group. They
 * are scoped to tasks through PG_TASKID, where 0 marks groups shared by all tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using com.miletra.nr.main.dao;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 打印模板组结构，增删改查
	/// </summary>
	internal class PrintTempletGroupLocalDAO : IPrintTempletGroupDAO
	{
        /// <summary>
        /// Fixed at construction; it only affects which table name GetTableName returns.
        /// </summary>
        private readonly ParamType _ParamType;

        /// <summary>
        /// Read on every access, so each call works with whatever context is current at that
        /// moment.
        /// </summary>
        private CaltaFen.Nep.IContext Context { get { return CaltaFen.Nep.AppUtils.CurrentContext; } }
        /// <summary>
        /// Each access builds a new DatabaseHelper; this class uses it only for its ParameterToken.
        /// </summary>
        private CaltaFen.Library.DAO.DatabaseHelper Helper { get { return new CaltaFen.Library.DAO.DatabaseHelper(Context); } }

        public PrintTempletGroupLocalDAO(ParamType paramType)
        {
            _ParamType = paramType;
        }


        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.PrintTempletGroup, this._ParamType);
        }

        /// <summary>
        /// 插入打印模板类别
        /// </summary>
        /// <param name="pg">打印模板组</param>
        /// <returns>主键</returns>
        public int InsertPrtTmpGroup(PrintTempletGroup pg)
        {
            //ID
            if (pg.ID < 1)
            {
                // An ID below 1 counts as unset and is replaced on the caller's object with the
                // next group sequence value, so the returned ID and pg.ID agree.
                pg.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PrintTempletGroup);
            }
            var sb = new StringBuilder();
            sb.Append("insert into ").Append(GetTableName()).Append("(");
            // The column list is built without parameter mode and the values list with it, giving,
            // with token "@", "insert into T(PG_ID,PG_TITLE,...) values (@PG_ID,@PG_TITLE,...)".
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(") values (");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(true, true, null));
            sb.Append(")");


            var dao = this.Context.Dao;
            // GetFieldParas with both flags also fills pg.Order when empty, so the passed object
            // ends up holding the ID and order that were written.
            dao.ExecuteNonQuery(sb.ToString(), PrintTempletGroupDaoHelper.GetFieldParas(dao, pg, true, true));

            return pg.ID;

        }

        /// <summary>
        /// 根据id删除打印模板类别
        /// </summary>
        /// <param name="pgId"></param>
        /// <returns></returns>
        public void DeletePrtTmpGroupById(int pgId)
        {
            var sb = new StringBuilder();
            sb.Append("delete from ").Append(GetTableName()).Append(" where ");
            // Produces " PG_ID = tokenPG_ID ", bound to the single parameter created below.
            sb.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken, "PG_ID");
            var dao = this.Context.Dao;
            var paraId = dao.CreateParameter("PG_ID", System.Data.DbType.Int32, pgId);
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { paraId });
        }

        /// <summary>
        /// 更新打印模板类别
        /// </summary>
        /// <param name="pg"></param>
        public void UpdatePrtTmpGroup(PrintTempletGroup pg)
        {
            var sb = new StringBuilder();
            sb.Append("update ");
            sb.Append(GetTableName());
            sb.Append(" set ");
            // Both flags are true, so the SET list rewrites PG_ID with its own value and also
            // writes PG_ORDER. The WHERE clause reuses the PG_ID parameter already in the
            // GetFieldParas array, so no extra parameter is added.
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfUpdate(true, null, true));
            sb.Append(" where ");
            sb.AppendFormat("{1}={0}{1}", Helper.ParameterToken, "PG_ID");

            var dao = this.Context.Dao;

            dao.ExecuteNonQuery(sb.ToString(), PrintTempletGroupDaoHelper.GetFieldParas(dao, pg, true, true));
        }

        /// <summary>
        /// 根据打印模板类型ID查询
        /// </summary>
        /// <param name="pgId"></param>
        /// <returns></returns>
        public PrintTempletGroup QueryPrtTmpGroupById(int pgId)
        {
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "PG_ID");

            var dao = this.Context.Dao;
            var paraId = dao.CreateParameter("PG_ID", System.Data.DbType.Int32, pgId);
            // Only the first matching row is read and null is returned when there is none; the
            // using block disposes the reader before either return.
            using (var dataReader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { paraId }))
            {
                if (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    return pg;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取注册的所有的打印模板类型
        /// </summary>
        /// <returns></returns>
        public List<PrintTempletGroup> GetAllPrtTmpGroup()
        {
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" order by ");
            // Sorting by PG_ORDER lists groups by their order strings;
            // DataReader2PrintTempletGroup fills them in that sequence.
            sb.Append("PG_ORDER");

            var dao = this.Context.Dao;
            var result = new List<PrintTempletGroup>();
            using (var dataReader = dao.ExecuteReader(sb.ToString()))
            {
                while (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    result.Add(pg);
                }
            }
            return result;
        }


        /// <summary>
        /// 获取指定任务及公共的所有打印模板类型
        /// </summary>
        /// <returns></returns>
        public List<PrintTempletGroup> GetPrtTmpGroupsByTaskId(int taskId)
        {
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Matches the given task or PG_TASKID 0, so shared groups come back alongside the
            // task's own; a taskId of 0 returns only the shared ones.
            sb.AppendFormat(" {1} = {0}{1} or {1} = 0", Helper.ParameterToken, "PG_TASKID");
            sb.Append(" order by ");
            sb.Append("PG_ORDER");

            var dao = this.Context.Dao;
            var paraTaskId = dao.CreateParameter("PG_TASKID", System.Data.DbType.Int32, taskId);
            var result = new List<PrintTempletGroup>();
            using (var dataReader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { paraTaskId }))
            {
                while (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    result.Add(pg);
                }
            }
            return result;
        }

        /// <summary>
        /// 删除所有的打印模板类型
        /// </summary>
        /// <returns></returns>
        public void DleteAllTempletGroup()
        {
            var sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());

            var dao = this.Context.Dao;
            // There is no WHERE clause, so every row of the table for this ParamType is removed.
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 根据打印模板类型名称查询
        /// </summary>
        /// <returns></returns>
        public PrintTempletGroup QueryPrtTmpGroupByTitleInGroup(int id,string title)
        {

            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // The title lookup is scoped to one parent, so the same title may exist under
            // different parents; only the first matching row is returned.
            sb.AppendFormat(" {1} = {0}{1} and ", Helper.ParameterToken, "PG_PID");
            sb.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken, "PG_TITLE");

            var dao = this.Context.Dao;
            var paraId = dao.CreateParameter("PG_PID", System.Data.DbType.Int32, id);
            var paraTitle = dao.CreateParameter("PG_TITLE", System.Data.DbType.String, title);
            using (var dataReader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { paraId, paraTitle }))
            {
                if (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    return pg;
                }
            }
            return null;

        }

        /// <summary>
        /// 获取根节点下的所有的打印模板类型
        /// </summary>
        /// <returns></returns>
        public List<PrintTempletGroup> GetRootPrintTempletGroup()
        {
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Root groups are those whose PG_PID is 0 or null; the condition is literal SQL, so
            // this query runs without parameters.
            sb.AppendFormat(" ({0} = 0 or {0} is null) ", "PG_PID");
            sb.Append(" order by ");
            sb.Append("PG_ORDER");

            var dao = this.Context.Dao;
            var result = new List<PrintTempletGroup>();
            using (var dataReader = dao.ExecuteReader(sb.ToString()))
            {
                while (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    result.Add(pg);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据打印模板类型名称查询根节点下的
        /// </summary>
        /// <returns></returns>
        public PrintTempletGroup QueryPrtTmpGroupByTitleInRoot(string title)
        {

            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Same root condition as GetRootPrintTempletGroup, narrowed to one title; only the
            // first match is returned.
            sb.AppendFormat(" ({0} = 0 or {0} is null) and ", "PG_PID");
            sb.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken, "PG_TITLE");

            var dao = this.Context.Dao;
            var paraTitle = dao.CreateParameter("PG_TITLE", System.Data.DbType.String, title);
            using (var dataReader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { paraTitle }))
            {
                if (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    return pg;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取指定打印模板组下的所有的打印模板类型
        /// </summary>
        /// <param name="groupId">父打印模板组的ID</param>
        /// <returns></returns>
        public List<PrintTempletGroup> GetPrintTempletGroupInGroup(int groupId)
        {
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            // Returns direct children only; deeper descendants need repeated calls with each
            // child's ID. A groupId of 0 finds rows with PG_PID 0 but not those with a null
            // PG_PID, unlike GetRootPrintTempletGroup.
            sb.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken , "PG_PID");
            sb.Append(" order by ");
            sb.Append("PG_ORDER");

            var dao = this.Context.Dao;
            var paraPid = dao.CreateParameter("PG_PID", System.Data.DbType.Int32, groupId);
            var result = new List<PrintTempletGroup>();
            using (var dataReader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { paraPid }))
            {
                while (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    result.Add(pg);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取指定服务器的所有打印模板组
        /// </summary>
        public List<PrintTempletGroup> GetAllPrintTempletGroupByServer(List<Server> servers)
        {
            // This check is required before the do-while, because the loop body always runs once
            // and indexes servers[0].
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            var sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(PrintTempletGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            var i = 0;
            var paras = new List<IDaParameter>();
            var dao = this.Context.Dao;
            do
            {
                if (i != 0)
                    sb.Append(" or ");
                // Each server gets a numbered parameter so the names stay distinct; two servers
                // give " SERVERCODE=tokenSERVERCODE0  or  SERVERCODE=tokenSERVERCODE1 ".
                sb.AppendFormat(" {0}={1}{2} ", "SERVERCODE", Helper.ParameterToken, "SERVERCODE" + i);
                paras.Add(dao.CreateParameter("SERVERCODE" + i, System.Data.DbType.String, servers[i].Code));
                i++;
            } while (servers.Count > i);

            // This query has no order by, unlike the other list queries, so rows come back in
            // whatever order the database returns.
            var result = new List<PrintTempletGroup>();
            using (var dataReader = dao.ExecuteReader(sb.ToString(), paras.ToArray()))
            {
                while (dataReader.Read())
                {
                    var pg = new PrintTempletGroup();
                    PrintTempletGroupDaoHelper.DataReader2PrintTempletGroup(dataReader, ref pg);
                    result.Add(pg);
                }
            }
            return result;
        }
    }
}

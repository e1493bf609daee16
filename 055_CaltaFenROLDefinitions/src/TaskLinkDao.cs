/*
 * Stores task link records in a parameter table whose name depends on the ParamType given to the
 * constructor. It runs insert, update, delete and select statements built as text with named
 * placeholders. Every public method builds its SQL through GetTableName and Helper.ParameterToken
 * and takes the data access object from the current context. Values are bound through GetParams or
 * GetIntParam under the same names as the placeholders. Reads go through GetTaskLinkDefine, which
 * maps one reader row to a TaskLinkDefine. Besides _paramType the instance holds no state, because
 * Context and Helper are looked up again on each access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Extensions;
using CaltaFen.Library.DAO;
using System.Text;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Data access for task links. One instance serves one ParamType; TaskLinkDesinController fixes
    /// it as DESIGN and TaskLinkRuntimeController fixes it as RUNTIME.
    /// </summary>
    public class TaskLinkDao : ITaskLinkDao
    {
        #region member variables
        /// <summary>
        /// Selects which physical table GetTableName returns; it is set once in the constructor and
        /// never changed.
        /// </summary>
        private readonly ParamType _paramType;
        /// <summary>
        /// Evaluated on every access, so each call works with whatever context AppUtils reports at
        /// that moment.
        /// </summary>
        private IContext Context { get { return AppUtils.CurrentContext; } }
        /// <summary>
        /// Builds a new DatabaseHelper on each access; the methods here use it only to read the
        /// placeholder prefix ParameterToken.
        /// </summary>
        private DatabaseHelper Helper { get { return new DatabaseHelper(Context); } }

        #endregion

        #region constructing functions
        public TaskLinkDao(ParamType paramType)
        {
            _paramType = paramType; ;
        }

        #endregion

        #region private functions

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // The table name is resolved from the TaskRelation table type and _paramType each time
            // a statement is built.
            return ParamTableProvider.GetTableName(ParamTableType.TaskRelation, _paramType);
        }

        /// <summary>
        /// Returns the comma-separated column list used by both InsertLink's column clause and its
        /// VALUES clause. With paraMode true each column gets the placeholder prefix, which turns
        /// it into a named placeholder. With paraMode false it gets tableNamePre plus a dot, or
        /// nothing when tableNamePre is null or empty; for example tableNamePre "t" gives
        /// "t.TR_ID,t.TR_CODE,...,t.TR_DESC". Both modes emit the same twelve names in the same
        /// order, so columns and placeholders pair up one to one.
        /// </summary>
        private string GetSqlStrOfInsert(bool paraMode, string tableNamePre)
        {
            StringBuilder strBld = new StringBuilder();
            string preStr = paraMode ? Helper.ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            strBld.Append(preStr).Append("TR_ID").Append(",");
            strBld.Append(preStr).Append("TR_CODE").Append(",");
            strBld.Append(preStr).Append("TR_STASKID").Append(",");
            strBld.Append(preStr).Append("TR_TTASKID").Append(",");
            strBld.Append(preStr).Append("TR_SDACODE").Append(",");
            strBld.Append(preStr).Append("TR_TDACODE").Append(",");
            strBld.Append(preStr).Append("TR_PRRIODOFFISET").Append(",");
            strBld.Append(preStr).Append("TR_CFORMULA").Append(",");
            strBld.Append(preStr).Append("TR_TFORMULA").Append(",");
            strBld.Append(preStr).Append("TR_LINKPERIOD").Append(",");
            strBld.Append(preStr).Append("ServerCode").Append(",");
            // TR_DESC comes last with no trailing comma, so the list stays valid when wrapped in
            // parentheses.
            strBld.Append(preStr).Append("TR_DESC");

            return strBld.ToString();
        }

        #endregion

        #region ITaskLinkDao 成员

        /// <summary>
        /// 新增关联关系
        /// </summary>
        /// <returns>关联关系的ID</returns>
        public int InsertLink(TaskLinkDefine taskLinkDefine)
        {
            IDao dao = Context.Dao;
            // An Id of zero or less means the link has no key yet. The next value of the
            // TaskRelation sequence is written back into the caller's object, so the caller sees
            // the new key afterwards. A positive Id is inserted as given.
            if (taskLinkDefine.Id <= 0)
            {
                taskLinkDefine.Id = ParamTableProvider.GetSeqValueForNext(ParamTableType.TaskRelation);
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(" insert into ");
            builder.Append(this.GetTableName());
            builder.Append("(");
            builder.Append(GetSqlStrOfInsert(false, null));
            builder.Append(")");
            builder.Append(" values ");
            builder.Append("(");
            builder.Append(GetSqlStrOfInsert(true, null));

            builder.Append(")");
            string sql = builder.ToString();
            // GetParams supplies all twelve values, each named like its placeholder. The
            // affected-row count is discarded and the method returns the Id instead.
            dao.ExecuteNonQuery(sql, GetParams(dao, taskLinkDefine));
            return taskLinkDefine.Id;
        }

        /// <summary>
        /// 更新关联关系
        /// </summary>
        /// <returns></returns>
        public int UpdateLink(TaskLinkDefine TaskLinkDefine)
        {
            // Rewrites every column except TR_ID on the rows whose TR_ID equals the object's Id.
            // It returns the affected-row count, so 0 means no row had that Id.
            StringBuilder builder = new StringBuilder();
            builder.Append(" update ");
            builder.Append(this.GetTableName());
            builder.Append(" set ");
            builder.Append("TR_CODE").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_CODE").Append(",");

            builder.Append("TR_STASKID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_STASKID").Append(",");

            builder.Append("TR_TTASKID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_TTASKID").Append(",");

            builder.Append("TR_SDACODE").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_SDACODE").Append(",");

            builder.Append("TR_TDACODE").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_TDACODE").Append(",");

            builder.Append("TR_PRRIODOFFISET").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_PRRIODOFFISET").Append(",");

            builder.Append("TR_CFORMULA").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_CFORMULA").Append(",");

            builder.Append("TR_TFORMULA").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_TFORMULA").Append(",");

            builder.Append("TR_LINKPERIOD").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_LINKPERIOD").Append(",");

            builder.Append("TR_DESC").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_DESC").Append(",");

            builder.Append("ServerCode").Append("=");
            builder.Append(Helper.ParameterToken).Append("ServerCode");

            builder.Append(" where ");
            builder.Append("TR_ID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_ID");

            IDao dao = Context.Dao;
            // Uses the same twelve parameters as InsertLink; here TR_ID feeds the WHERE clause
            // instead of a SET.
            return dao.ExecuteNonQuery(builder.ToString(), GetParams(dao, TaskLinkDefine));
        }

        /// <summary>
        /// 根据关联ID删除关联关系
        /// </summary>
        /// <param name="relatiodId">关联关系的ID</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLinkById(int relatiodId)
        {
            // Deletes the rows whose TR_ID equals relatiodId and returns the affected-row count,
            // which is 0 when no such row exists.
            StringBuilder builder = new StringBuilder();
            builder.Append(" delete from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("TR_ID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_ID");
            
            IDao dao = Context.Dao;
            // Only TR_ID is bound, through GetIntParam, because the statement has a single
            // placeholder.
            return dao.ExecuteNonQuery(builder.ToString(), new IDaParameter[] { GetIntParam(dao, "TR_ID", relatiodId) });
        }

        /// <summary>
        /// 删除从一个任务到指定任务的指定code的关联关系
        /// </summary>
        /// <param name="taskId">指定任务ID</param>
        /// <param name="code">指定code</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLinkByCode(int taskId, int code)
        {
            // Removes the links whose source task is taskId and whose TR_CODE equals code. Both
            // values bind as Int32 parameters named after their columns.
            StringBuilder builder = new StringBuilder();
            IDaParameter[] parames=new IDaParameter[2];
            builder.Append(" delete from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("TR_STASKID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_STASKID").Append(" and ");
            builder.Append("TR_CODE").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_CODE");
            
            IDao dao = Context.Dao;
            parames[0] = GetIntParam(dao, "TR_STASKID", taskId);
            parames[1] = GetIntParam(dao, "TR_CODE", code);
            return dao.ExecuteNonQuery(builder.ToString(), parames);
        }

        /// <summary>
        /// 删除指定任务相关的关联关系
        /// </summary>
        /// <param name="taskId">指定任务</param>
        /// <param name="isLinkTask">为true，认为目标任务为被关联的任务，为false，认为目标ID为source任务</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLinksByTaskId(int taskId, bool isLinkTask)
        {
            // isLinkTask picks the column: false matches the source task (TR_STASKID) and true
            // matches the linked task (TR_TTASKID). The chosen name also serves as placeholder and
            // parameter name, so all three always agree.
            string target = "TR_STASKID";
            if (isLinkTask)
            {
                target = "TR_TTASKID";
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(" delete from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append(target).Append("=");
            builder.Append(Helper.ParameterToken).Append(target);

            IDao dao = Context.Dao;
            return dao.ExecuteNonQuery(builder.ToString(), new IDaParameter[] { GetIntParam(dao, target, taskId) });
        }

        #region 查询部分
        /// <summary>
        /// 得到任务关联的关联关系
        /// </summary>
        /// <returns>注意，查询时只查询多少先级一个的关联</returns>
        public IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId)
        {
            // Returns every link whose source task is currentTaskId, one TaskLinkDefine per row.
            // Only direct links are read, and no match yields an empty list rather than null.
            List<TaskLinkDefine> linkDefines = new List<TaskLinkDefine>();
            IDao dao = Context.Dao;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ").Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("TR_STASKID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_STASKID");
            IDataReader rs = dao.ExecuteReader(builder.ToString(),
                new IDaParameter[] { GetIntParam(dao, "TR_STASKID", currentTaskId) }); 
            // The using block disposes the reader even if mapping a row throws.
            using (rs)
            {
                while (rs.Read())
                {
                    linkDefines.Add(GetTaskLinkDefine(rs));
                }
            }
            return linkDefines;
        }

        /// <summary>
        /// 检索source任务指定code的关联关系
        /// </summary>
        /// <param name="currentTaskId">source任务</param>
        /// <param name="code">指定的code</param>
        /// <returns>对应的关联关系</returns>
        public TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            // Starts from an empty TaskLinkDefine, so when no row matches the caller gets that
            // empty object, not null.
            TaskLinkDefine linkDefine = new TaskLinkDefine();
            IDao dao = Context.Dao;
            IDaParameter[] paras = new IDaParameter[2];
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ").Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("TR_STASKID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_STASKID").Append(" and ");
            builder.Append("TR_CODE").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_CODE");
            
            paras[0] = GetIntParam(dao, "TR_STASKID", currentTaskId);
            paras[1] = GetIntParam(dao, "TR_CODE", code);
            using (IDataReader rs = dao.ExecuteReader(builder.ToString(), paras))
            {
                while (rs.Read())
                {
                    // Each row overwrites linkDefine, so when several rows share the task and
                    // code, the last row the reader returns is kept.
                    linkDefine = GetTaskLinkDefine(rs);
                }
            }
            return linkDefine;
        }

        /// <summary>
        /// 根据主键查询关联关系
        /// </summary>
        /// <param name="id">关联关系的ID</param>
        /// <returns>取得的关联关系，如果没有返回空的关联关系</returns>
        public TaskLinkDefine QueryOneLinkById(int id)
        {
            // Same pattern as QueryOneLink: the empty default comes back when no row has this
            // TR_ID, and otherwise the last matching row wins.
            TaskLinkDefine linkDefine = new TaskLinkDefine();
            IDao dao = Context.Dao;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ").Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("TR_ID").Append("=");
            builder.Append(Helper.ParameterToken).Append("TR_ID");

            IDataReader rs = dao.ExecuteReader(builder.ToString(), new IDaParameter[] { GetIntParam(dao, "TR_ID", id) });
            using (rs)
            {
                while (rs.Read())
                {
                    linkDefine = GetTaskLinkDefine(rs);
                }
            }
            return linkDefine;
        } 

        //分机所有信息时需要的方法
        //request：所有服务器列表
        public IList<TaskLinkDefine> GetAllTaskLinkByServer(List<Server> servers)
        {
            // The do-while below reads servers[0] before it tests the count, so a null or empty
            // list is rejected here with an exception.
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select ")
                .Append(" * ")
                .Append(" from ")
                .Append(this.GetTableName())
                .Append(" where ");
            int i = 0;
            List<IDaParameter> sqlParam = new List<IDaParameter>();
            IDao dao = Context.Dao;
            // Adds one equality test per server, joined with OR, each bound to its own parameter.
            // With two servers the clause reads ServerCode=<token>ServerCode0 or
            // ServerCode=<token>ServerCode1. Parameters ServerCode0 and ServerCode1 hold
            // servers[0].Code and servers[1].Code.
            do
            {
                if (i != 0)
                {
                    sbSql.Append(" or ");
                }
                // {0} is used twice, once as the column and once as the stem of the placeholder
                // name. The index {2} is appended to keep each placeholder name unique.
                sbSql.AppendFormat(" {0}={1}{0}{2} ", "ServerCode", Helper.ParameterToken, i);
                sqlParam.Add(dao.CreateParameter("ServerCode" + i, DbType.String, servers[i].Code));
            } while (servers.Count > ++i);
           
            List<TaskLinkDefine> taskLinkList = new List<TaskLinkDefine>();
            using (IDataReader rs = dao.ExecuteReader(sbSql.ToString(), sqlParam.ToArray()))
            {
                while (rs.Read())
                {
                    taskLinkList.Add(GetTaskLinkDefine(rs));
                }
            }
            return taskLinkList;
        }
     
        /// <summary>
        /// 获取TaskLinkDefine结构
        /// </summary>
        /// <param name="dataReader">输入的行对象</param>
        /// <returns>输出的TaskLinkDefine结构对象</returns>
        private TaskLinkDefine GetTaskLinkDefine(IDataReader dataReader)
        {
            // Maps one row to a TaskLinkDefine by column name. The id, code and two task columns
            // are parsed from their text with int.Parse, so a NULL or non-numeric value in them
            // throws.
            TaskLinkDefine linkDefine = new TaskLinkDefine();
            linkDefine.Id = int.Parse(dataReader["TR_ID"].ToString());
            linkDefine.Code = int.Parse(dataReader["TR_CODE"].ToString());
            linkDefine.TaskId = int.Parse(dataReader["TR_STASKID"].ToString());
            linkDefine.LinkTaskId = int.Parse(dataReader["TR_TTASKID"].ToString());
            // The indexer returns DBNull.Value rather than null for a database NULL. These checks
            // therefore pass for NULL columns, and ToString stores an empty string.
            if (dataReader["TR_SDACODE"] !=null)
            {
                linkDefine.DataArea = dataReader["TR_SDACODE"].ToString();
            }
            if (dataReader["TR_TDACODE"] !=null)
            {
                linkDefine.LinkDataArea = dataReader["TR_TDACODE"].ToString();
            }
            if(dataReader["TR_PRRIODOFFISET"] !=null)
            {
                linkDefine.PeriodOffiset = dataReader["TR_PRRIODOFFISET"].ToString();
            }
            if (dataReader["TR_CFORMULA"] != null)
            {
                linkDefine.CurrentFormula = dataReader["TR_CFORMULA"].ToString();
            }
            if (dataReader["TR_TFORMULA"] != null)
            {
                linkDefine.LinkFormula = dataReader["TR_TFORMULA"].ToString();
            }
            if (dataReader["ServerCode"] != null)
            {
                linkDefine.ServerCode =dataReader["ServerCode"].ToString();
            }
            if (dataReader["TR_LINKPERIOD"] != null)
            {
                // IsLinkPeriod is true only when the column text is exactly "1"; GetParams writes
                // this flag as 1 or 0.
                linkDefine.IsLinkPeriod = dataReader["TR_LINKPERIOD"].ToString() =="1";
            }
            if (dataReader["TR_DESC"] != null)
            {
                linkDefine.Description = dataReader["TR_DESC"].ToString();
            }
            return linkDefine;
        }

        #endregion

        /// <summary>
        /// Builds all twelve parameters, one per column and named exactly like it, for InsertLink
        /// and UpdateLink. String properties are passed as they are, and IsLinkPeriod becomes 1 or
        /// 0.
        /// </summary>
        private IDaParameter[] GetParams(IDao dao, TaskLinkDefine TaskLink)
        {
            IDaParameter[] parameters = new IDaParameter[12];
            IDaParameter param0 = dao.CreateParameter();
            param0.DbType = DbType.Int32;
            param0.ParameterName = "TR_ID";
            param0.Value = TaskLink.Id;
            parameters[0] = param0;

            IDaParameter param1 = dao.CreateParameter();
            param1.DbType = DbType.Int32;
            param1.ParameterName = "TR_CODE";
            param1.Value = TaskLink.Code;
            parameters[1] = param1;

            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = DbType.Int32;
            param2.ParameterName = "TR_STASKID";
            param2.Value = TaskLink.TaskId;
            parameters[2] = param2;

            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = DbType.Int32;
            param3.ParameterName = "TR_TTASKID";
            param3.Value = TaskLink.LinkTaskId;
            parameters[3] = param3;

            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = DbType.String;
            param4.ParameterName = "TR_SDACODE";
            param4.Value = TaskLink.DataArea;
            parameters[4] = param4;

            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = DbType.String;
            param5.ParameterName = "TR_TDACODE";
            param5.Value = TaskLink.LinkDataArea;
            parameters[5] = param5;   

            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = DbType.String;
            param6.ParameterName = "TR_PRRIODOFFISET";
            param6.Value = TaskLink.PeriodOffiset;
            parameters[6] = param6; 

            IDaParameter param7 = dao.CreateParameter();
            param7.DbType = DbType.String;
            param7.ParameterName = "TR_CFORMULA";
            param7.Value = TaskLink.CurrentFormula;
            parameters[7] = param7;  
    
            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = DbType.String;
            param8.ParameterName = "TR_TFORMULA";
            param8.Value = TaskLink.LinkFormula;
            parameters[8] = param8;

            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = DbType.String;
            param9.ParameterName = "ServerCode";
            param9.Value = TaskLink.ServerCode;
            parameters[9] = param9;

            IDaParameter param10 = dao.CreateParameter();
            param10.DbType = DbType.Int32;
            param10.ParameterName = "TR_LINKPERIOD";
            param10.Value = TaskLink.IsLinkPeriod?1:0;
            parameters[10] = param10;

            IDaParameter param11 = dao.CreateParameter();
            param11.DbType = DbType.String;
            param11.ParameterName = "TR_DESC";
            param11.Value = TaskLink.Description;
            parameters[11] = param11;

            return parameters;
        }

        /// <summary>
        /// Creates a single Int32 parameter. fieldName must match the placeholder name in the SQL
        /// it is bound to.
        /// </summary>
        private IDaParameter GetIntParam(IDao dao, string fieldName, int value)
        {
            IDaParameter param0 = dao.CreateParameter();
            param0.DbType = DbType.Int32;
            param0.ParameterName = fieldName;
            param0.Value = value;
            return param0;
        }


        #endregion
    }
}

/*
 * Reads and writes task group rows in a table whose name ParamTableProvider resolves from the
 * ParamType given to the constructor. Insert and update statements take their column text from
 * GetTaskGroupFieldString, which marks each placeholder with ':', and their values from
 * GetTaskGroupParams in the same column order. The ':' is then replaced by the current
 * DatabaseHelper's ParameterToken before the statement runs. Lookups by code or title use bound
 * parameters, while lookups and deletes by numeric id or parent id put the integer straight into
 * the SQL text. The three list methods map reader rows into TaskGroupDefine objects field by
 * field, ordered by TG_Order.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DefinitionImpl;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.JavaLib.Utils;

using CaltaFen.Library.DAO;

using CaltaFen.Nep.Logging;

using com.miletra.util;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 任务分组数据提供者---
    /// </summary> 
    internal class TaskGroupDAO : ITaskGroupDAO
    {
        //================ATTRIBUTE=================//       

        /// <summary>
        /// 参数占位符
        /// </summary>
        private const string ParamToken = ":";

        /// <summary>
        /// 任务分组类型
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// 构造任务分组数据提供者
        /// </summary>
        public TaskGroupDAO(ParamType paramType)
        {
            // Only the param type is kept. Every statement asks ParamTableProvider for the
            // matching table, so two instances with different types work on different tables.
            this._paramType = paramType;
        }

        //================PROPERTY================//     

        /// <summary>
        /// 任务分组的数据表名
        /// </summary>
        private string TaskGroupTableName
        {
            // Resolved on each access rather than cached, so every SQL string built here uses the
            // name ParamTableProvider gives at that moment.
            get { return ParamTableProvider.GetTableName(ParamTableType.TaskGroup, _paramType); }
        }


        //================PRIVATE METHOD================//      
        /// <summary>
        /// 获取要操作的数据库表对应的字段名称列表
        /// </summary>
        /// <param name="type"> 0：update 字符串，1：查询插入字符串 </param>
        /// <param name="isParam"> 是否返回参数化的字符串 </param>
        /// <param name="withId"> 是否包含ID </param>
        /// <returns>返回字符串</returns>
        private string GetTaskGroupFieldString(int type, bool isParam, bool withId)
        {
            // Builds column text for SQL. For type 1, each name gets a ':' prefix when isParam is
            // true or a space otherwise, and names are joined by ", ". For example, isParam true
            // and withId true gives ":TG_TaskGroupId, :TG_Code, :TG_Title, :TG_Description,
            // :TG_ParentId, :TG_RunOrder, :TG_Order". For type 0 it gives
            // "TG_Code=:TG_Code,...,TG_Order=:TG_Order" pairs for a set clause. Any other type
            // yields an empty string.
            StringBuilder sb = new StringBuilder();
            if (type == 1)//select,insert
            {
                string sbChar = isParam ? ParamToken : " ";
                if (withId)
                {
                    sb.Append(sbChar).Append("TG_TaskGroupId").Append(", ");
                }
                sb.Append(sbChar).Append("TG_Code").Append(", ");
                sb.Append(sbChar).Append("TG_Title").Append(", ");
                sb.Append(sbChar).Append("TG_Description").Append(", ");
                sb.Append(sbChar).Append("TG_ParentId").Append(", ");
                sb.Append(sbChar).Append("TG_RunOrder").Append(", ");
                // The last column has no trailing separator, so the list can be closed directly by
                // ")" or followed by " from ".
                sb.Append(sbChar).Append("TG_Order");
            }
            else if (type == 0)//update
            {
                if (withId)
                {
                    // With withId the id column is also assigned in the set clause, so the
                    // matching parameter array must then include TG_TaskGroupId as well.
                    sb.AppendFormat("{0}={1}{0},", "TG_TaskGroupId", ":");
                }
                sb.AppendFormat("{0}={1}{0},", "TG_Code", ":");
                sb.AppendFormat("{0}={1}{0},", "TG_Title", ":");
                sb.AppendFormat("{0}={1}{0},", "TG_Description", ":");
                sb.AppendFormat("{0}={1}{0},", "TG_ParentId", ":");
                sb.AppendFormat("{0}={1}{0},", "TG_RunOrder", ":");
                sb.AppendFormat("{0}={1}{0}", "TG_Order", ":");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the values in the same order as the type 1 field list: the id first when withId
        /// is true, then code, title, description, parent id, run order and order string. Parameter
        /// names equal the placeholders without the ':', so they match once the token has been
        /// swapped in.
        /// </summary>
        private IDaParameter[] GetTaskGroupParams(IDao dao, TaskGroupDefine entity, bool withId)
        {
            string order = string.Empty;
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            List<IDaParameter> ps = new List<IDaParameter>();
            if (withId)
            {
                ps.Add(dao.CreateParameter("TG_TaskGroupId", DbType.Int32, entity.ID));
            }
            // An empty or null Order gets a fresh value from OrderGenerator for the stored row
            // only. entity.Order itself is not changed here, so the caller's object keeps the
            // empty value after the write.
            order = string.IsNullOrEmpty(entity.Order) ? OrderGenerator.NewStringOrder() : entity.Order;
            ps.Add(dao.CreateParameter("TG_Code", DbType.String, entity.GroupCode));
            ps.Add(dao.CreateParameter("TG_Title", DbType.String, entity.Title));
            ps.Add(dao.CreateParameter("TG_Description", DbType.String, entity.GroupDescription));
            ps.Add(dao.CreateParameter("TG_ParentId", DbType.Int32, entity.GroupParentID));
            ps.Add(dao.CreateParameter("TG_RunOrder", DbType.Int32, entity.GroupRunOrder));
            ps.Add(dao.CreateParameter("TG_Order", DbType.String, order));
            return ps.ToArray();
        }

        //================PUBLIC METHOD================//   
        /// <summary>
        /// 新增方案内一个任务分组信息
        /// </summary>        
        /// <param name="taskGroup"> 任务分组信息 </param>。
        public int AddTaskGroup(TaskGroupDefine taskGroup)
        {
            if (taskGroup == null)
            {
                throw new ArgumentNullException("taskGroup");
            }
            // Ids of 0 or below count as unassigned and are replaced by the next task group
            // sequence value. The assignment is made on the caller's object, which is how the new
            // id reaches both the parameters and the return value.
            if (taskGroup.ID < 1)
            {
                taskGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TaskGroup);
            }
            // Runs before the parameters are read, so any values it sets on the entity are the
            // ones stored.
            taskGroup.CheckAndComplete();
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into ").Append(TaskGroupTableName);
            sb.Append("(");
            // The id column is written here by hand and the field list below is requested without
            // id. Together they give 7 column names, which line up with the 7 placeholders from
            // the with-id value list that follows.
            sb.Append("TG_TaskGroupId");
            sb.Append(",");
            sb.Append(GetTaskGroupFieldString(1, false, false));
            sb.Append(") values( ");
            sb.Append(GetTaskGroupFieldString(1, true, true));
            sb.Append(")");
            IDao dao = ParamTableProvider.GetDAO();
            // Replace swaps every ':' in the built statement for the provider's parameter token,
            // so the placeholders and parameter names line up for the active database.
            dao.ExecuteNonQuery(sb.Replace(ParamToken, dbHelper.ParameterToken).ToString(), GetTaskGroupParams(dao, taskGroup, true));
            return taskGroup.ID;
        }

        /// <summary>
        /// 修改方案内的一个任务分组信息
        /// </summary>
        /// <param name="taskGroup">任务分组信息</param>
        public void UpdateTaskGroup(TaskGroupDefine taskGroup)
        {
            if (taskGroup == null)
            {
                throw new ArgumentNullException("taskGroup");
            }
            taskGroup.CheckAndComplete();
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("update ").Append(TaskGroupTableName);
            sb.Append(" set ");
            // The set clause also reassigns TG_TaskGroupId to the entity's own id, so the id
            // parameter is needed even though the row is matched by the literal id in the where
            // clause.
            sb.Append(GetTaskGroupFieldString(0, true, true));
            sb.Append(" where ");
            sb.Append("TG_TaskGroupId");
            sb.Append(" = ");
            // The row is chosen by the id written as a number into the SQL text. The affected-row
            // count is not read, so an id with no row changes nothing and reports nothing.
            sb.Append(taskGroup.ID);
            IDao dao = ParamTableProvider.GetDAO();
            dao.ExecuteNonQuery(sb.Replace(ParamToken, dbHelper.ParameterToken).ToString(), GetTaskGroupParams(dao, taskGroup, true));
        }

        /// <summary>
        /// 根据任务分组ID删除
        /// </summary>
        /// <param name="taskGroupId"> 任务分组标识 </param>
        public void DeleteTaskGroupById(int taskGroupId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete");
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.Append("TG_TaskGroupId");
            sb.Append(" = ");
            // The integer is appended as text, so this statement needs no parameters and no token
            // replacement.
            sb.Append(taskGroupId.ToString());
            IDao dao = ParamTableProvider.GetDAO();
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 根据分组编码删除
        /// </summary>
        /// <param name="taskGroupCode">分组编码</param>
        public void DeleteTaskGroupByCode(string taskGroupCode)
        {
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("delete");
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.Append("TG_Code");
            sb.Append(" = ");
            // The provider token is appended directly, so unlike the insert and update statements
            // no ':' replacement is needed before running.
            sb.Append(dbHelper.ParameterToken).Append("TG_Code");
            IDao dao = ParamTableProvider.GetDAO();
            dao.ExecuteNonQuery(sb.ToString(), new IDaParameter[] { dao.CreateParameter("TG_Code", DbType.String, taskGroupCode) });
        }

        /// <summary>
        /// 根据任务分组ID获取任务分组信息
        /// </summary>
        /// <param name="taskGroupId">任务分组标识</param>
        /// <returns>任务分组对象</returns>
        public TaskGroupDefine GetTaskGroupById(int taskGroupId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            // Selects all seven columns including the id. Turning the reader into a
            // TaskGroupDefine is left to the DataReaderProxy cast below.
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.Append("TG_TaskGroupId");
            sb.Append(" = ");
            sb.Append(taskGroupId.ToString());
            IDao dao = ParamTableProvider.GetDAO();
            // The using block disposes the reader once the proxy cast has produced its result or
            // thrown.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                DataReaderProxy proxy = new DataReaderProxy(reader);
                return (TaskGroupDefine)proxy;
            }
        }

        /// <summary>
        /// 根据分组编码获取任务分组信息
        /// </summary>
        /// <param name="taskGroupCode">任务分组编码</param>
        /// <returns>任务分组对象</returns>
        public TaskGroupDefine GetTaskGroupByCode(string taskGroupCode)
        {
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            // AppendFormat gives "TG_Code = :TG_Code" and returns the same builder, so the Replace
            // that follows acts on the whole statement. The select list contains no ':' because it
            // was built with isParam false.
            sb.AppendFormat("{1} = {0}{1}", ParamToken, "TG_Code").Replace(ParamToken, dbHelper.ParameterToken);
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("TG_Code", DbType.String, taskGroupCode);
            IDataReader reader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { param });
            // The try/finally closes the reader whether the proxy cast returns or throws, which
            // has the same effect as the using block in GetTaskGroupById.
            try
            {
                DataReaderProxy proxy = new DataReaderProxy(reader);
                return (TaskGroupDefine)proxy;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// 根据分组名称获取
        /// </summary>
        /// <param name="taskGroupTitle">分组名称</param>
        /// <returns>分组对象</returns>
        public TaskGroupDefine GetTaskGroupByTitle(string taskGroupTitle)
        {
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            // Same pattern as the code lookup, matching on TG_Title through a bound parameter
            // instead.
            sb.AppendFormat("{1} = {0}{1}", ParamToken, "TG_Title").Replace(ParamToken, dbHelper.ParameterToken);
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("TG_Title", DbType.String, taskGroupTitle);
            IDataReader reader = dao.ExecuteReader(sb.ToString(), new IDaParameter[] { param });
            try
            {
                DataReaderProxy proxy = new DataReaderProxy(reader);
                return (TaskGroupDefine)proxy;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// 判断分组编码是否存在
        /// </summary>
        /// <param name="taskGroupCode">分组编码</param>
        /// <returns>1存在错误 0不存在成功</returns>
        public int JudgeCodeIsExist(string taskGroupCode)
        {
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ParamToken, "TG_Code").Replace(ParamToken, dbHelper.ParameterToken);
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("TG_Code", DbType.String, taskGroupCode);
            // count(*) comes back as a scalar object whose runtime type depends on the provider,
            // so it is read through its string form.
            object result = dao.ExecuteScalar(sb.ToString(), new IDaParameter[] { param });
            int count = 0;
            // The value returned is the row count rather than a fixed 1 or 0, so two rows with the
            // same code return 2. A result whose text does not parse as an integer returns 0.
            if (!int.TryParse(result.ToString(), out count))
            {
                return 0;
            }
            return count;
        }

        /// <summary>
        /// 根据名称判断名称是否存在
        /// </summary>
        /// <param name="taskGroupTitle">名称</param>
        /// <returns>1错误 0成功</returns>
        public int JudgeTitleIsExist(string taskGroupTitle)
        {
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(" count(*) ");
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.AppendFormat("{1} = {0}{1}", ParamToken, "TG_Title").Replace(ParamToken, dbHelper.ParameterToken);
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter param = dao.CreateParameter("TG_Title", DbType.String, taskGroupTitle);
            object result = dao.ExecuteScalar(sb.ToString(), new IDaParameter[] { param });
            int count = 0;
            // As in JudgeCodeIsExist, this returns the number of rows with the title, and 0 when
            // the scalar's text is not an integer.
            if (!int.TryParse(result.ToString(), out count))
            {
                return 0;
            }
            return count;
        }

        /// <summary>
        /// 交换任务分组顺序
        /// </summary>
        /// <param name="originalTaskGroup"> 原始任务分组 </param>
        /// <param name="targetTaskGroup"> 目的任务分组 </param>
        public void SwapTaskGroup(TaskGroupDefine originalTaskGroup, TaskGroupDefine targetTaskGroup)
        {

            if (originalTaskGroup == null)
            {
                throw new ArgumentNullException("originalTaskGroup");
            }

            if (targetTaskGroup == null)
            {
                throw new ArgumentNullException("targetTaskGroup");
            }

            // Swaps the Order strings on the two objects in memory. For example, orders "A" and
            // "C" become "C" and "A", and the caller's objects keep the swapped values after the
            // call.
            string otherOrder = originalTaskGroup.Order;

            originalTaskGroup.Order = targetTaskGroup.Order;
            targetTaskGroup.Order = otherOrder;

            // Each update writes the full row of one group, so other unsaved changes on either
            // object are stored as well. The two writes run as separate statements, one after the
            // other.
            UpdateTaskGroup(originalTaskGroup);
            UpdateTaskGroup(targetTaskGroup);

        }

        /// <summary>
        /// 取得所有的根任务分组
        /// </summary>
        /// <returns></returns>
        public List<TaskGroupDefine> GetAllRootTaskGroups()
        {
            List<TaskGroupDefine> groupList = new List<TaskGroupDefine>();
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.Append("TG_ParentId");
            sb.Append(" = ");
            // A parent id of 0 marks a root group here, and the value is written straight into the
            // SQL text.
            sb.Append("0");
            // TG_Order is a string column, so rows come back in the database's text ordering of
            // that value.
            sb.Append(" order by " + "TG_Order");
            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                // Each row becomes a new TaskGroupDefine filled column by column. An empty result
                // gives an empty list, never null.
                while (reader.Read())
                {
                    TaskGroupDefine tg = new TaskGroupDefine();
                    if (reader["TG_TaskGroupId"] != null)
                    {
                        tg.ID = int.Parse(reader["TG_TaskGroupId"].ToString());
                    }
                    tg.GroupCode = reader["TG_Code"].ToString();
                    tg.Title = reader["TG_Title"].ToString();
                    tg.GroupDescription = reader["TG_Description"].ToString();
                    if (reader["TG_ParentId"] != null)
                    {
                        tg.GroupParentID = int.Parse(reader["TG_ParentId"].ToString());
                    }
                    // TG_RunOrder is parsed without a check, so every row must hold an integer
                    // there. Otherwise int.Parse throws and the method returns no list.
                    tg.GroupRunOrder = int.Parse(reader["TG_RunOrder"].ToString());
                    tg.Order = reader["TG_Order"].ToString();
                    groupList.Add(tg);
                }
            }
            return groupList;
        }

        /// <summary>
        /// 获取当前分组下的所有组
        /// </summary>
        /// <param name="taskGroupId"></param>
        /// <returns></returns>
        public List<TaskGroupDefine> GetAllTaskGroupsInCurrentGroup(int taskGroupId)
        {
            List<TaskGroupDefine> groupList = new List<TaskGroupDefine>();
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            sb.Append(" where ");
            sb.Append("TG_ParentId");
            sb.Append(" = ");
            // Only direct children of the given group are returned, not deeper descendants.
            // Passing 0 selects the same rows as GetAllRootTaskGroups.
            sb.Append(taskGroupId);
            sb.Append(" order by " + "TG_Order");

            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                // Rows are mapped exactly as in GetAllRootTaskGroups.
                while (reader.Read())
                {
                    TaskGroupDefine tg = new TaskGroupDefine();
                    if (reader["TG_TaskGroupId"] != null)
                    {
                        tg.ID = int.Parse(reader["TG_TaskGroupId"].ToString());
                    }
                    tg.GroupCode = reader["TG_Code"].ToString();
                    tg.Title = reader["TG_Title"].ToString();
                    tg.GroupDescription = reader["TG_Description"].ToString();
                    if (reader["TG_ParentId"] != null)
                    {
                        tg.GroupParentID = int.Parse(reader["TG_ParentId"].ToString());
                    }
                    tg.GroupRunOrder = int.Parse(reader["TG_RunOrder"].ToString());
                    tg.Order = reader["TG_Order"].ToString();
                    groupList.Add(tg);
                }
            }
            return groupList;
        }

        /// <summary>
        /// 取得所有的任务分组
        /// </summary>
        /// <returns></returns>
        public List<TaskGroupDefine> GetAllTaskGroups()
        {
            List<TaskGroupDefine> groupList = new List<TaskGroupDefine>();
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskGroupFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskGroupTableName);
            // With no where clause, groups at every level come back in one flat list ordered by
            // TG_Order. Each row's parent stays in GroupParentID.
            sb.Append(" order by " + "TG_Order");
            IDao dao = ParamTableProvider.GetDAO();
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    TaskGroupDefine tg = new TaskGroupDefine();
                    if (reader["TG_TaskGroupId"] != null)
                    {
                        tg.ID = int.Parse(reader["TG_TaskGroupId"].ToString());
                    }
                    tg.GroupCode = reader["TG_Code"].ToString();
                    tg.Title = reader["TG_Title"].ToString();
                    tg.GroupDescription = reader["TG_Description"].ToString();
                    if (reader["TG_ParentId"] != null)
                    {
                        tg.GroupParentID = int.Parse(reader["TG_ParentId"].ToString());
                    }
                    tg.GroupRunOrder = int.Parse(reader["TG_RunOrder"].ToString());
                    tg.Order = reader["TG_Order"].ToString();
                    groupList.Add(tg);
                }
            }
            return groupList;
        }

    }
}

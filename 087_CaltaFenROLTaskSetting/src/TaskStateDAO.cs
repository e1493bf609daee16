/*
 * Stores and queries task state rows, each tied to a plan task id and holding a state value, begin
 * and end times, and detail text. Writes use a ':'-prefixed column list and a parameter array in
 * the same column order, with ':' swapped for the DatabaseHelper's ParameterToken before running.
 * Each method gets its DAO from AppUtils.CurrentContext, storing the context in the _context field
 * just before use. SearchTaskStates joins the state table to the plan task table and adds a filter
 * only for each condition that is not at its catch-all value.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Collections;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DefinitionImpl;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;


using CaltaFen.Nep.Logging;
using System.Data.SqlClient;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 任务状态数据提供者
    /// </summary> 
    internal class TaskStateDAO : ITaskStateDAO
    {
        //================ATTRIBUTE=================//       

        /// <summary>
        /// 参数占位符
        /// </summary>
        private const string ParamToken = ":";

        /// <summary>
        /// 任务状态类型
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// Reassigned from AppUtils.CurrentContext in each database method, so it holds whichever
        /// context the most recent call used.
        /// </summary>
        private IContext _context;
        /// <summary>
        /// 构造任务状态数据提供者
        /// </summary>
        public TaskStateDAO(ParamType paramType)
        {
            // The param type selects both the state table and the plan task table through
            // ParamTableProvider.
            this._paramType = paramType;
        }



        //================PROPERTY================//     

        /// <summary>
        /// 任务状态的数据表名
        /// </summary>
        private string TaskStateTableName
        {
            get { return ParamTableProvider.GetTableName(ParamTableType.TaskState, _paramType); }
        }

        private string PlanTaskTableName
        {
            // Used only by SearchTaskStates, to join each state row to its plan task.
            get { return ParamTableProvider.GetTableName(ParamTableType.PlanTask, _paramType); }
        }


        //================PRIVATE METHOD================//      
        /// <summary>
        /// 获取要操作的数据库表对应的字段名称列表
        /// </summary>
        /// <param name="type"> 0：update 字符串，1：查询插入字符串 </param>
        /// <param name="isParam"> 是否返回参数化的字符串 </param>
        /// <param name="withId"> 是否包含ID </param>
        /// <returns>返回字符串</returns>
        private string GetTaskStateFieldString(int type, bool isParam, bool withId)
        {
            // Type 1 gives a comma-separated list of TS_ columns, prefixed with ':' when isParam
            // is true. Type 0 gives "name=:name" pairs for a set clause. With withId the list has
            // six columns, without it five, and any other type returns an empty string.
            StringBuilder sb = new StringBuilder();
            if (type == 1)//select,insert
            {
                string sbChar = isParam ? ParamToken : " ";
                if (withId)
                {
                    sb.Append(sbChar).Append("TS_TaskStateId").Append(", ");
                }
                sb.Append(sbChar).Append("TS_PlanTaskId").Append(", ");
                sb.Append(sbChar).Append("TS_State").Append(", ");
                sb.Append(sbChar).Append("TS_BeginTime").Append(", ");
                sb.Append(sbChar).Append("TS_EndTime").Append(", ");
                sb.Append(sbChar).Append("TS_Detail");
            }
            else if (type == 0)//update
            {
                if (withId)
                {
                    sb.AppendFormat("{0}={1}{0},", "TS_TaskStateId", ":");
                }
                sb.AppendFormat("{0}={1}{0},", "TS_PlanTaskId", ":");
                sb.AppendFormat("{0}={1}{0},", "TS_State", ":");
                sb.AppendFormat("{0}={1}{0},", "TS_BeginTime", ":");
                sb.AppendFormat("{0}={1}{0},", "TS_EndTime", ":");
                sb.AppendFormat("{0}={1}{0}", "TS_Detail", ":");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Values follow the type 1 column order, with the id first when withId is set. Begin and
        /// end times are bound as DateTime values, so no date text formatting takes place on the
        /// write path.
        /// </summary>
        private IDaParameter[] GetTaskStateParams(IDao dao, TaskStateDefine entity, bool withId)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            List<IDaParameter> ps = new List<IDaParameter>();
            if (withId)
            {
                ps.Add(dao.CreateParameter("TS_TaskStateId", DbType.Int32, entity.ID));
            }
            ps.Add(dao.CreateParameter("TS_PlanTaskId", DbType.Int32, entity.PlanTaskID));
            ps.Add(dao.CreateParameter("TS_State", DbType.Int32, entity.TaskState));
            ps.Add(dao.CreateParameter("TS_BeginTime", DbType.DateTime, entity.TaskBeginTime));
            ps.Add(dao.CreateParameter("TS_EndTime", DbType.DateTime, entity.TaskEndTime));
            ps.Add(dao.CreateParameter("TS_Detail", DbType.String, entity.TaskDetail));
            return ps.ToArray();
        }

        //================PUBLIC METHOD================//   
        /// <summary>
        /// 新增一个任务状态
        /// </summary>        
        /// <param name="taskState"> 任务状态信息 </param>
        public int AddTaskState(TaskStateDefine taskState)
        {
            if (taskState == null)
            {
                throw new ArgumentNullException("taskState");
            }
            // Ids below 1 are replaced with the next task state sequence value, written back onto
            // the caller's object and returned. No CheckAndComplete step runs before this insert.
            if (taskState.ID < 1)
            {
                taskState.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.TaskState);
            }
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into ").Append(TaskStateTableName);
            sb.Append("(");
            // The hand-written id column plus the five-column list without id matches the six
            // placeholders from the with-id value list.
            sb.Append("TS_TaskStateId");
            sb.Append(",");
            sb.Append(GetTaskStateFieldString(1, false, false));
            sb.Append(") values( ");
            sb.Append(GetTaskStateFieldString(1, true, true));
            sb.Append(")");
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            
            // The ':' placeholders become the provider token before execution. The parameter names
            // carry no ':', so they match after the swap.
            dao.ExecuteNonQuery(sb.Replace(ParamToken, dbHelper.ParameterToken).ToString(), GetTaskStateParams(dao, taskState, true));
            
            return taskState.ID;
        }



        /// <summary>
        /// 修改一个任务状态信息
        /// </summary>
        /// <param name="taskState">任务状态信息</param>
        public void UpdateTaskState(TaskStateDefine taskState)
        {
            if (taskState == null)
            {
                throw new ArgumentNullException("taskState");
            }
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            StringBuilder sb = new StringBuilder();
            sb.Append("update ").Append(TaskStateTableName);
            sb.Append(" set ");
            // The set clause reassigns the id column to its own value, which is why the parameter
            // array includes the id. The where clause picks the row by the id written as text.
            sb.Append(GetTaskStateFieldString(0, true, true));
            sb.Append(" where ");
            sb.Append("TS_TaskStateId");
            sb.Append(" = ");
            sb.Append(taskState.ID);
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            dao.ExecuteNonQuery(sb.Replace(ParamToken, dbHelper.ParameterToken).ToString(), GetTaskStateParams(dao, taskState, true));
        }

        /// <summary>
        /// 根据任务状态ID删除任务状态
        /// </summary>
        /// <param name="taskStateId"> 任务状态标识 </param>
        public void DeleteTaskStateById(int taskStateId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete");
            sb.Append(" from ");
            sb.Append(TaskStateTableName);
            sb.Append(" where ");
            sb.Append("TS_TaskStateId");
            sb.Append(" = ");
            // The integer is appended directly, so no parameters or token replacement are needed.
            sb.Append(taskStateId.ToString());
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 根据任务状态ID获取任务状态信息
        /// </summary>
        /// <param name="taskStateId">任务状态标识</param>
        /// <returns>任务状态对象</returns>
        public TaskStateDefine GetTaskStateById(int taskStateId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskStateFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskStateTableName);
            sb.Append(" where ");
            sb.Append("TS_TaskStateId");
            sb.Append(" = ");
            sb.Append(taskStateId.ToString());
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            // DataReaderProxy does the mapping of the reader to a TaskStateDefine, and the using
            // block disposes the reader afterwards.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                DataReaderProxy proxy = new DataReaderProxy(reader);
                return (TaskStateDefine)proxy;
            }
        }



        /// <summary>
        /// 取得所有的任务状态
        /// </summary>
        /// <returns></returns>
        public List<TaskStateDefine> GetAllTaskStates()
        {

            List<TaskStateDefine> taskStateList = new List<TaskStateDefine>();

            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append(GetTaskStateFieldString(1, false, true));
            sb.Append(" from ");
            sb.Append(TaskStateTableName);
            sb.Append(" order by ");
            // Sorted by id descending, so rows with higher ids come first.
            sb.Append("TS_TaskStateId");
            sb.Append(" desc");
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            using (IDataReader reader = dao.ExecuteReader(sb.ToString()))
            {
                while (reader.Read())
                {
                    TaskStateDefine taskState = new TaskStateDefine();
                    if (reader["TS_TaskStateId"] != null)
                    {
                        taskState.ID = int.Parse(reader["TS_TaskStateId"].ToString());
                    }
                    if (reader["TS_PlanTaskId"] != null)
                    {
                        taskState.PlanTaskID = int.Parse(reader["TS_PlanTaskId"].ToString());
                    }
                    // The state and both times are parsed from their string form without checks.
                    // Each row must hold values that int.Parse and DateTime.Parse accept under the
                    // current culture, or the method throws before returning a list.
                    taskState.TaskState = int.Parse(reader["TS_State"].ToString());
                    taskState.TaskBeginTime = DateTime.Parse(reader["TS_BeginTime"].ToString());
                    taskState.TaskEndTime = DateTime.Parse(reader["TS_EndTime"].ToString());
                    taskState.TaskDetail = reader["TS_Detail"].ToString();
                    taskStateList.Add(taskState);
                }
            }
            return taskStateList;
        }

        /// <summary>
        /// 根据计划任务ID删除任务状态
        /// </summary>
        /// <param name="planTaskId"> 计划任务标识 </param>
        public void DeleteTaskStateByPlanTaskId(int planTaskId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete");
            sb.Append(" from ");
            sb.Append(TaskStateTableName);
            sb.Append(" where ");
            sb.Append("TS_PlanTaskId");
            sb.Append(" = ");
            // Removes every state row for the plan task, not just one; an id with no rows deletes
            // nothing.
            sb.Append(planTaskId.ToString());
            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            dao.ExecuteNonQuery(sb.ToString());
        }

        /// <summary>
        /// 根据条件返回检索结果集
        /// </summary>
        /// <param name="searchCondition">搜素条件</param>
        /// <returns></returns>
        public List<TaskStateDefine> SearchTaskStates(object searchCondition)
        {
            // searchCondition must be an IList with at least five items: group id, task type id,
            // state, begin time and end time, each read through ToString.
            string taskGroupId = ((IList)searchCondition)[0].ToString();
            string taskTypeId = ((IList)searchCondition)[1].ToString();
            string taskState = ((IList)searchCondition)[2].ToString();

            // An empty begin or end string widens the range to DateTime.MinValue or
            // DateTime.MaxValue. Any other text must parse as a date.
            DateTime beginTime = ((IList)searchCondition)[3].ToString() == "" ? DateTime.MinValue : DateTime.Parse(((IList)searchCondition)[3].ToString());
            DateTime endTime = ((IList)searchCondition)[4].ToString() == "" ? DateTime.MaxValue : DateTime.Parse(((IList)searchCondition)[4].ToString());
            List<TaskStateDefine> taskStateList = new List<TaskStateDefine>();

            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            List<IDaParameter> ps = new List<IDaParameter>();

            StringBuilder sb = new StringBuilder();
            // select * returns the columns of both tables, but only the TS_ columns are read back
            // below.
            sb.Append(string.Format("select * from {0} TS inner join {1} PT on TS.TS_PlanTaskId = PT.PT_PlanTaskId", TaskStateTableName, PlanTaskTableName));
            sb.Append(" where ");
            // A group id of "0" leaves out the group filter, and any other value is bound as a
            // string parameter. The task type id at index 1 follows the same rule below.
            if (taskGroupId != "0")
            {
                sb.Append(string.Format("PT.PT_TaskGroupId = {0}PT_TaskGroupId", dbHelper.ParameterToken));
                ps.Add(AppUtils.CurrentContext.Dao.CreateParameter("PT_TaskGroupId", DbType.String, taskGroupId));
                sb.Append(" and ");
            }

            if (taskTypeId != "0")
            {
                sb.Append(string.Format("PT.PT_TaskTypeId = {0}PT_TaskTypeId", dbHelper.ParameterToken));
                ps.Add(AppUtils.CurrentContext.Dao.CreateParameter("PT_TaskTypeId", DbType.String, taskTypeId));
                sb.Append(" and ");
            }

            // A state of "3" leaves out the state filter, and other values are bound as a string
            // parameter.
            if (taskState != "3")
            {
                sb.Append("TS_State");
                sb.Append(" = ");
                sb.Append(dbHelper.ParameterToken).Append("TS_State");
                ps.Add(AppUtils.CurrentContext.Dao.CreateParameter("TS_State", DbType.String, taskState));
                sb.Append(" and ");
            }

            // Each active filter ends with " and ", which this always-present time range
            // completes. For example, ["0","5","3","",""] gives "where PT.PT_TaskTypeId =
            // <token>PT_TaskTypeId and TS_BeginTime between ...".
            sb.Append("TS_BeginTime");

            // The bounds go into the SQL as text from DateTime's default ToString, wrapped in
            // to_date for Oracle and in Str_to_date for other databases, with the mask 'YYYY-MM-DD
            // HH24:MI:SS'. The current culture's date text must therefore fit that mask for the
            // conversion to succeed.
            if (AppUtils.CurrentContext.Dao.DatabaseType == DatabaseType.Oracle)
            {
                sb.Append(" between ").Append(string.Format("to_date('{0}','YYYY-MM-DD HH24:MI:SS')", beginTime)).Append(" and ").Append(string.Format("to_date('{0}','YYYY-MM-DD HH24:MI:SS')", endTime));
            }
            else
            {
                sb.Append(" between ").Append(string.Format("Str_to_date('{0}','YYYY-MM-DD HH24:MI:SS')", beginTime)).Append(" and ").Append(string.Format("Str_to_date('{0}','YYYY-MM-DD HH24:MI:SS')", endTime));
            }
            sb.Append(string.Format(" order by TS.TS_TaskStateId desc"));


            _context = AppUtils.CurrentContext;
            IDao dao = _context.Dao;
            // Only the filters that were added contribute parameters, so with every condition at
            // its catch-all value the array is empty.
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), ps.ToArray()))
            {
                // Rows are mapped the same way as in GetAllTaskStates, with the same parse
                // requirements on each column.
                while (reader.Read())
                {
                    TaskStateDefine taskStateBind = new TaskStateDefine();
                    if (reader["TS_TaskStateId"] != null)
                    {
                        taskStateBind.ID = int.Parse(reader["TS_TaskStateId"].ToString());
                    }
                    if (reader["TS_PlanTaskId"] != null)
                    {
                        taskStateBind.PlanTaskID = int.Parse(reader["TS_PlanTaskId"].ToString());
                    }
                    taskStateBind.TaskState = int.Parse(reader["TS_State"].ToString());
                    taskStateBind.TaskBeginTime = DateTime.Parse(reader["TS_BeginTime"].ToString());
                    taskStateBind.TaskEndTime = DateTime.Parse(reader["TS_EndTime"].ToString());
                    taskStateBind.TaskDetail = reader["TS_Detail"].ToString();
                    taskStateList.Add(taskStateBind);
                }
            }
            return taskStateList;
        }

    }
}

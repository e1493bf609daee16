/*
 * Reads and writes task definition rows through the Dao of the current application context,
 * building each SQL statement as text. The table name comes from ParamTableProvider for the
 * ParamType chosen at construction. Column lists come from GetTaskFieldString, whose column order
 * matches the parameter array built by GetTaskParams, so inserts and updates pair each column with
 * its value. Reads wrap the data reader in a DataReaderProxy and convert it to one TaskDefine or a
 * TaskDefineList while the reader is open. The class keeps no connection or cache: Context, Helper
 * and TaskTableName are evaluated again on every access.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Data.Common;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    internal class TaskDAO : ITaskDAO
    {
        #region ITaskDAO 成员

        /// <summary>
        /// Set once in the constructor and used only to pick the task table name.
        /// </summary>
        private ParamType _paramType;

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access, so each statement uses whichever
        /// context is current at that moment; the DAO stores none.
        /// </summary>
        private CaltaFen.Nep.IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// Builds a new DatabaseHelper on every access; here it is used only for its
        /// ParameterToken.
        /// </summary>
        private CaltaFen.Library.DAO.DatabaseHelper Helper
        {
            get { return new CaltaFen.Library.DAO.DatabaseHelper(Context); }
        }

        /// <summary>
        /// Uses ParamType.RunTime when no type is passed.
        /// </summary>
        public TaskDAO(ParamType type = ParamType.RunTime)
        {
            _paramType = type;
        }


        /// <summary>
        /// 得到指定ID的任务的信息
        /// </summary>
        /// <param name="taskID"></param>
        public TaskDefine GetTaskByID(int taskID)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            // Type 1 without parameter tokens yields a comma list of all 20 columns, each preceded
            // by a space, with TSK_ID first because withID is true.
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            sql.Append("TSK_ID");
            sql.Append(" = ");
            // The integer ID is appended to the SQL as literal text, not bound as a parameter.
            sql.Append(taskID.ToString());
            // The conversion to TaskDefine runs inside the using block, before the reader is
            // disposed, so it can still read from it.
            using (IDataReader data = Context.Dao.ExecuteReader(sql.ToString())) { 
                return (TaskDefine)new DataReaderProxy(data);
            }
        }

        /// <summary>
        /// 得到全部的任务信息
        /// </summary>
        public List<TaskDefine> GetAllTasks()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            // Descending on TSK_Order, which GetTaskParams binds as a string, so the order follows
            // the database's text comparison, not numeric value.
            sql.AppendFormat(" order by {0} desc", "TSK_Order");
            using (IDaReader data = Context.Dao.ExecuteReader(sql.ToString()))
            {
                // Converting the proxy to TaskDefineList gives the list that is returned as
                // List<TaskDefine>.
                return (TaskDefineList)new DataReaderProxy(data);
            }
        }

        /// <summary>
        /// 增加任务
        /// </summary>
        /// <param name="task"></param>
        public int AddTask(TaskDefine task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // An ID below 1, e.g. a new TaskDefine with ID 0, is replaced by the next task
            // sequence value and written back into task, so the caller sees the ID stored in the
            // row; an ID of 5 is kept and inserted as given.
            if (task.ID < 1)
            {
                task.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.PARAMTABLE_TYPE_TASK);
            }

            // Builds insert into <table>(TSK_ID, <19 other columns>) values(<20 placeholders>):
            // TSK_ID is named here and the rest come without it, while the values list asks for
            // all 20 with the ID, so both sides have the same 20 entries in the same order.
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into ");
            sql.Append(TaskTableName);
            sql.Append("(");
            sql.Append("TSK_ID");
            sql.Append(",");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, false));
            sql.Append(") values( ");
            sql.Append(TaskDAO.GetTaskFieldString(1, true, true));
            sql.Append(" )");

            IDao Dao = Context.Dao;
            // withId is true, so the array has 20 parameters with TSK_ID first, matching the
            // column list above.
            Dao.ExecuteNonQuery(sql.ToString(), GetTaskParams(Dao, task, true));
            // Returns either the caller's own positive ID or the sequence value assigned above.
            return task.ID;
        }


        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="task"></param>
        public void DelTask(TaskDefine task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            StringBuilder sql = new StringBuilder();

            sql.Append("delete from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            sql.Append("TSK_ID");
            sql.Append(" = ");
            // Only task.ID is used, appended as literal text; an ID with no row deletes nothing.
            sql.Append(task.ID.ToString());
            Context.Dao.ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// 修改任务
        /// </summary>
        /// <param name="task"></param>
        public void UpdateTask(TaskDefine task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(TaskTableName);
            sql.Append(" set ");
            // Type 0 with the ID gives col=<token>col pairs for all 20 columns, TSK_ID included,
            // so every column of the row is rewritten from task, not only the changed ones.
            sql.Append(TaskDAO.GetTaskFieldString(0, true, true));
            sql.Append(" where ");
            sql.Append("TSK_ID");
            sql.Append(" = ");
            // The row is found by task.ID as literal text; TSK_ID is also set from the same
            // task.ID parameter, so the key stays the same.
            sql.Append(task.ID);

            IDao Dao = Context.Dao;
            // Binds the same 20-entry array as AddTask; an empty Order is replaced in the row by a
            // newly generated order string (see GetTaskParams), while task.Order itself stays
            // empty.
            Dao.ExecuteNonQuery(sql.ToString(), GetTaskParams(Dao, task, true));
        }

        /// <summary>
        /// 交换两个任务的排序信息，用于任务的上下移动
        /// </summary>
        public void SwapTaskOrder(TaskDefine task, TaskDefine orinTask)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (orinTask == null)
            {
                throw new ArgumentNullException("orinTask");
            }

            // Swaps the Order strings of the two objects in memory before saving; e.g. task with
            // order A and orinTask with B end as B and A.
            string orderBackup = task.Order;
            task.Order = orinTask.Order;
            orinTask.Order = orderBackup;

            // Each UpdateTask writes every column of its object, so other unsaved changes on
            // either task are saved too; the two updates are separate statements, so if the second
            // throws, the first row already has its new order and both objects keep the swapped
            // values.
            this.UpdateTask(task);
            this.UpdateTask(orinTask);
        }
        #endregion

        /// <summary>
        /// 获取指定表的任务定义列表
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public List<TaskDefine> GetTasksWithItem(string itemName)
        {
            // A null or empty itemName throws ArgumentNullException before any SQL is built.
            if (string.IsNullOrEmpty(itemName))
            {
                throw new ArgumentNullException("itemname");
            }

            StringBuilder sql = new StringBuilder();
            // No space is needed after select because, with isParam false, GetTaskFieldString puts
            // a space before every column name.
            sql.Append("select");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            sql.Append("TSK_MasterEntitiesID");
            sql.Append(" like ");
            sql.Append(Helper.ParameterToken);
            // The name ITEMNAME follows the parameter token directly, forming the placeholder for
            // the LIKE pattern.
            sql.Append("ITEMNAME ");
            sql.Append("order by ");
            sql.Append("TSK_Order");
            sql.Append(" desc ");

            IDao Dao = Context.Dao;
            // The pattern wraps itemName in % wildcards and upper-cases it, e.g. "ab" becomes
            // "%AB%", matching values of TSK_MasterEntitiesID that contain AB under the database's
            // LIKE comparison.
            IDaParameter paramItemName = Dao.CreateParameter("ITEMNAME", DbType.String, ("%" + itemName + "%").ToUpper());
            // The whole SQL text is upper-cased before it runs, table name and placeholder
            // included; the placeholder still agrees with the parameter because ITEMNAME is
            // already upper case.
            using (IDataReader data = Dao.ExecuteReader(sql.ToString().ToUpper(), new IDaParameter[] { paramItemName }))
            {
                return (TaskDefineList)new DataReaderProxy(data);
            }
        }

        /// <summary>
        /// 根据全局唯一编码获取任务定义
        /// </summary>
        /// <param name="taskSign"></param>
        /// <returns></returns>
        public TaskDefine GetTaskByCode(string taskSign)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("select");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            sql.Append("TSK_TaskSign");
            sql.Append(" = ");
            sql.Append(Helper.ParameterToken);
            // Equality on TSK_TaskSign through a parameter named after the column; the reader is
            // converted to a single TaskDefine.
            sql.Append("TSK_TaskSign");

            IDao Dao = Context.Dao;
            IDaParameter paramTaskSign = Dao.CreateParameter("TSK_TaskSign", DbType.String, taskSign);
            using (IDataReader data = Dao.ExecuteReader(sql.ToString(), new IDaParameter[] { paramTaskSign }))
            {
                return (TaskDefine)new DataReaderProxy(data);
            }
        }

        /// <summary>
        /// 获取指定任务文件描述的任务
        /// </summary>
        /// <param name="filefix"></param>
        /// <returns></returns>
        public TaskDefine GetTaskByFilefix(string filefix)
        {

            StringBuilder sql = new StringBuilder();
            sql.Append("select");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            List<IDaParameter> paramList = new List<IDaParameter>();
            IDao Dao = Context.Dao;
            // Null and empty filefix are treated alike and match rows whose TSK_FILEFIX is null or
            // of zero length, with no parameter; any other value matches by exact equality through
            // a parameter.
            if (string.IsNullOrEmpty(filefix))
            {
                // The condition follows where directly and nothing comes after it, so the or
                // between the two tests applies to the whole filter.
                sql.AppendFormat(" {0} is null or length({0}) = 0 ", "TSK_FILEFIX");
            }
            else
            {
                sql.AppendFormat(" {0} = {1}{0} ", "TSK_FILEFIX", Helper.ParameterToken);
                paramList.Add(Dao.CreateParameter("TSK_FILEFIX", DbType.String, filefix));
            }
            // In the null case paramList is empty and ExecuteReader gets a zero-length array.
            using (IDataReader data = Dao.ExecuteReader(sql.ToString(), paramList.ToArray()))
            {
                return (TaskDefine)new DataReaderProxy(data);
            }
        }


        /// <summary>
        /// 获取指定服务器下的所有任务
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        public List<TaskDefine> GetAllTaskByServer(List<Server> servers)
        {
            // A null or empty server list throws a plain Exception; without servers the where
            // clause below would be left with no condition.
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }

            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");

            // Each server adds one equality test on SERVERCODE, joined by or; e.g. two servers
            // give SERVERCODE=<token>SERVERCODE0 or SERVERCODE=<token>SERVERCODE1, bound to
            // servers[0].Code and servers[1].Code.
            int i = 0;
            List<IDaParameter> paramList = new List<IDaParameter>();
            IDao Dao = Context.Dao;
            while (i < servers.Count)
            {
                //i != 0表明现在为第i+1次进入
                if (i != 0)
                {
                    sql.Append(" or ");
                }

                // The index suffix gives each placeholder its own name, so the parameters of
                // different servers do not collide.
                sql.AppendFormat(" {0}={1}{0}{2} ", "SERVERCODE", Helper.ParameterToken, i);
                paramList.Add(Dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));

                i = i + 1;
            }
            // The trailing space of the last condition separates it from order by.
            sql.Append("order by ");
            sql.Append("TSK_Order");
            sql.Append(" desc ");

            using (IDataReader data = Context.Dao.ExecuteReader(sql.ToString(), paramList.ToArray()))
            {
                return (TaskDefineList)new DataReaderProxy(data);
            }
        }

        public List<TaskDefine> GetAllTaskByGroupName(string groupName)
        {
            // A null or empty groupName throws a plain Exception; otherwise tasks match by exact
            // TSK_GROUP_NAME, and no order by is added, so rows come in whatever order the
            // database returns.
            if (string.IsNullOrEmpty(groupName))
            {
                throw new Exception("分组名称为空，请确认！");
            }

            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            sql.Append(TaskDAO.GetTaskFieldString(1, false, true));
            sql.Append(" from ");
            sql.Append(TaskTableName);
            sql.Append(" where ");
            sql.AppendFormat(" {0} = {1}{0} ", "TSK_GROUP_NAME", Helper.ParameterToken);

            IDao Dao = Context.Dao;
            IDaParameter paramGroupName = Dao.CreateParameter("TSK_GROUP_NAME", DbType.String, groupName);
            using (IDataReader data = Dao.ExecuteReader(sql.ToString(), new IDaParameter[] { paramGroupName }))
            {
                return (TaskDefineList)new DataReaderProxy(data);
            }
        }

        /// <summary>
        /// 得到字段串
        /// </summary>
        /// <param name="isParam">字段加参数</param>
        /// <param name="withID"></param>
        /// <returns></returns>
        public static string GetTaskFieldString(int type, bool isParam, bool withID)
        {
            // The method is static, so it cannot use the instance Helper and builds its own
            // DatabaseHelper from the current context only to read ParameterToken.
            CaltaFen.Library.DAO.DatabaseHelper helper
                  = new CaltaFen.Library.DAO.DatabaseHelper(AppUtils.CurrentContext);            
            StringBuilder result = new StringBuilder();
            // Type 1 gives a comma list for select and insert: with isParam false each name is
            // preceded by a space (" TSK_ID,  TSK_Order, ..."), with isParam true by the parameter
            // token, giving placeholders named after the columns.
            if (type == 1)
            {
                string prefix = isParam ? helper.ParameterToken : " ";
                // withID adds TSK_ID at the front; without it the list has 19 entries instead of
                // 20.
                if (withID)
                {
                    result.Append(prefix).Append("TSK_ID").Append(", ");
                }
                // The columns in this branch and in the type 0 branch are in the same order as the
                // parameters in GetTaskParams; a new column has to be added to both branches and
                // there, at the same position.
                result.Append(prefix).Append("TSK_Order").Append(", ");
                result.Append(prefix).Append("TSK_Title").Append(", ");
                result.Append(prefix).Append("TSK_Description").Append(", ");
                result.Append(prefix).Append("TSK_MasterEntitiesID").Append(", ");
                result.Append(prefix).Append("TSK_FromPeriod").Append(", ");
                result.Append(prefix).Append("TSK_ToPeriod").Append(", ");
                result.Append(prefix).Append("TSK_RunOptions").Append(", ");
                result.Append(prefix).Append("TSK_WorkingGuide").Append(", ");
                result.Append(prefix).Append("TSK_TaskSign").Append(", ");
                result.Append(prefix).Append("TSK_FILEFIX").Append(", ");
                result.Append(prefix).Append("TSK_SUBMITCHECKLV").Append(", ");
                result.Append(prefix).Append("TSK_PERIODOFFSET").Append(", ");
                result.Append(prefix).Append("SERVERCODE").Append(", ");
                result.Append(prefix).Append("UPDATETIME").Append(", ");
                result.Append(prefix).Append("TSK_UseAnal").Append(", ");
                result.Append(prefix).Append("TSK_AnalSoureTaskId").Append(", ");
                result.Append(prefix).Append("TSK_GROUP_NAME").Append(", ");
                result.Append(prefix).Append("TSK_EXTENSION_PROP").Append(", ");
                // The last column has no trailing comma, so the list can be closed directly by
                // from or a closing parenthesis.
                result.Append(prefix).Append("TSK_BIG_DATA_CHANGED");
            }
            else if (type == 0)
            {
                // Type 0 gives col=<token>col assignments for an update's set clause, separated by
                // commas without spaces.
                if (withID)
                {
                    result.AppendFormat("{0}={1}{0},", "TSK_ID", helper.ParameterToken);
                }
                result.AppendFormat("{0}={1}{0},", "TSK_Order", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_Title", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_Description", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_MasterEntitiesID", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_FromPeriod", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_ToPeriod", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_RunOptions", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_WorkingGuide", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_TaskSign", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_FILEFIX", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_SUBMITCHECKLV", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_PERIODOFFSET", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "SERVERCODE", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "UPDATETIME", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_UseAnal", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_AnalSoureTaskId", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_GROUP_NAME", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0},", "TSK_EXTENSION_PROP", helper.ParameterToken);
                result.AppendFormat("{0}={1}{0}", "TSK_BIG_DATA_CHANGED", helper.ParameterToken);

            }
            // Any type other than 0 or 1 returns an empty string.
            return result.ToString();
        }

        /// <summary>
        /// 得到task的参数构成体.
        /// </summary>
        /// <param name="dao">当前环境上下文中的Dao对象</param>
        /// <param name="entity"></param>
        /// <param name="withId"></param>
        /// <returns></returns>
        private IDaParameter[] GetTaskParams(IDao dao, TaskDefine entity, bool withId)
        {
            string orderStr = string.Empty;
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            IDaParameter paramTaskId = null;
            // withId decides only whether a TSK_ID parameter is made and put first in the result.
            if (withId)
            {
                paramTaskId = dao.CreateParameter("TSK_ID", DbType.Int32, entity.ID);
            }
            // A null or empty Order gets a new string from OrderGenerator.NewStringOrder for this
            // statement only; entity.Order is not assigned, so saving the same object again
            // generates another value.
            orderStr = (String.IsNullOrEmpty(entity.Order)) ? com.miletra.util.OrderGenerator.NewStringOrder() : entity.Order;
            IDaParameter paramTaskOrder = dao.CreateParameter("TSK_Order", DbType.String, orderStr);
            IDaParameter paramTaskTitle = dao.CreateParameter("TSK_Title", DbType.String, entity.Title);
            IDaParameter paramTaskDescription = dao.CreateParameter("TSK_Description", DbType.String, entity.Description);
            IDaParameter paramTaskMasterEntitiesID = dao.CreateParameter("TSK_MasterEntitiesID", DbType.String, entity.EntitiesID);
            IDaParameter paramFromPeriod = dao.CreateParameter("TSK_FromPeriod", DbType.String, entity.FromPeriod);
            IDaParameter paramToPeriod = dao.CreateParameter("TSK_ToPeriod", DbType.String, entity.ToPeriod);
            // The enum values RunOptions and SubmitCheckLevel are cast to int and bound as Int32.
            IDaParameter paramTaskRunOptions = dao.CreateParameter("TSK_RunOptions", DbType.Int32, (int)entity.RunOptions);
            IDaParameter paramTaskWorkingGuide = dao.CreateParameter("TSK_WorkingGuide", DbType.String, entity.WorkingGuide);
            IDaParameter paramTaskSign = dao.CreateParameter("TSK_TaskSign", DbType.String, entity.TaskSign);
            IDaParameter paramTaskFileFix = dao.CreateParameter("TSK_FILEFIX", DbType.String, entity.TaskFileFix);
            IDaParameter paramTaskSubmitCheckLv = dao.CreateParameter("TSK_SUBMITCHECKLV", DbType.Int32, (int)entity.SubmitCheckLevel);
            IDaParameter paramTaskPeriodOffset = dao.CreateParameter("TSK_PERIODOFFSET", DbType.Int32, entity.TaskPeriodOffset);
            IDaParameter paramServerCode = dao.CreateParameter("SERVERCODE", DbType.String, entity.ServerCode);
            // UpdateTime is bound as it stands on entity; this method does not set it to the
            // current time.
            IDaParameter paramUpDateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, entity.UpdateTime);
            IDaParameter paramUseAnal = dao.CreateParameter("TSK_UseAnal", DbType.Int32, entity.UseAnal);
            IDaParameter paramAnalSoureTaskId = dao.CreateParameter("TSK_AnalSoureTaskId", DbType.Int32, entity.AnalSoureTaskId);
            IDaParameter paramGroupName = dao.CreateParameter("TSK_GROUP_NAME", DbType.String, entity.GroupName);
            IDaParameter paramTaskExtenPro = dao.CreateParameter("TSK_EXTENSION_PROP", DbType.String, entity.TaskExtensionProperty);
            IDaParameter paramBigDataChanged = dao.CreateParameter("TSK_BIG_DATA_CHANGED", DbType.Int32, entity.BigDataChanged);
            IDaParameter[] param;
            // Both arrays list the parameters in GetTaskFieldString's column order and differ only
            // by the leading TSK_ID parameter, 20 entries against 19.
            if (withId)
            {
                param = new IDaParameter[] { 
                                       paramTaskId, paramTaskOrder, paramTaskTitle, 
                                       paramTaskDescription, paramTaskMasterEntitiesID,paramFromPeriod, paramToPeriod, 
                                       paramTaskRunOptions, paramTaskWorkingGuide, paramTaskSign, 
                                       paramTaskFileFix, paramTaskSubmitCheckLv, paramTaskPeriodOffset, 
                                       paramServerCode, paramUpDateTime,paramUseAnal ,paramAnalSoureTaskId,paramGroupName,
                                       paramTaskExtenPro,paramBigDataChanged};
            }
            else
            {
                param = new IDaParameter[] { 
                                       paramTaskOrder, paramTaskTitle, 
                                       paramTaskDescription, paramTaskMasterEntitiesID, paramFromPeriod, paramToPeriod, 
                                       paramTaskRunOptions, paramTaskWorkingGuide, paramTaskSign, 
                                       paramTaskFileFix, paramTaskSubmitCheckLv, paramTaskPeriodOffset,
                                       paramServerCode, paramUpDateTime,paramUseAnal ,paramAnalSoureTaskId,paramGroupName,
                                       paramTaskExtenPro,paramBigDataChanged};
            }
            return param;
        }
        private string TaskTableName
        {
            get
            {
                // Resolved on every access from the task table type and the constructor's
                // ParamType, so instances made with different ParamType values can address
                // different tables.
                return ParamTableProvider.GetTableName(ParamTableType.PARAMTABLE_TYPE_TASK, _paramType);
            }
        }

    }
}

/*
 * Reads and writes task-dependency rows, each keyed by a task id and a function type and carrying
 * a text data column. The table name is resolved from the ParamType given to the constructor.
 * Every statement is built as parameterised SQL: placeholder names carry the database helper's
 * token as a prefix, and values are supplied as typed parameters. Insert runs through the
 * context's step-by-step worker, while update and lookup call the DAO directly. The existence
 * check is simply a lookup that returned something. The context, and with it the DAO, is fetched
 * afresh from AppUtils on each use.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Nep.Special;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;


namespace CaltaFen.ROL.Definitions 
{
    public class TaskDependDAO : ITaskDependDAO 
    {
        private readonly ParamType _paramType;

        #region property
        IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// A new helper is built on every access and is used here only for its ParameterToken, so
        /// building one statement creates several helpers.
        /// </summary>
        DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(Context);
            }
        }

        #endregion


        #region ctor
        
        public TaskDependDAO(ParamType paramType)
        {
            this._paramType = paramType;
        }

        #endregion

        /// <summary>
        /// Builds the two key parameters used by the lookup; the function type is passed as its
        /// numeric enum value via Convert.ToInt32.
        /// </summary>
        public IDaParameter[] FindParameter(IDao dao, int task,TaskDependFunType funType)
        {
            IDaParameter[] aryParameter = new IDaParameter[2];

            IDaParameter parameter;


            parameter = dao.CreateParameter();
            parameter.DbType = DbType.Int32;
            parameter.ParameterName = "DTS_TASK";
            parameter.Value = task;
            aryParameter[0] = parameter;

            parameter = dao.CreateParameter();
            parameter.DbType = DbType.Int32;
            parameter.ParameterName = "DTS_FUNTYPE";
            parameter.Value = System.Convert.ToInt32(funType);
            aryParameter[1] = parameter;

            return aryParameter;
        }

        /// <summary>
        /// The table depends on _paramType through ParamTableProvider.
        /// </summary>
        private String GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.TaskDepend, _paramType);
        }

        public int TaskDependInsert(ITaskDepend IDepend)
        {
            // The cast requires the concrete TaskDepend; any other ITaskDepend implementation
            // throws InvalidCastException.
            TaskDepend depend = (TaskDepend)IDepend;
            IDao dao = Context.Dao;
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" insert into ");
            sqlStr.Append(GetTableName());
            sqlStr.Append("(");
            sqlStr.Append("DTS_TASK").Append(",");
            sqlStr.Append("DTS_FUNTYPE").Append(",");
            sqlStr.Append("DTS_DATA");
            sqlStr.Append(")");
            sqlStr.Append(" values ");
            sqlStr.Append("(");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_TASK").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_FUNTYPE").Append(",");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_DATA");
            sqlStr.Append(")");

            IStepByStepWorker worker = Context.ForStepByStep();
            // The lambda ignores the worker's context argument and uses the dao captured above;
            // the method returns whatever DoStep returns.
            int retVal = worker.DoStep(context => dao.ExecuteNonQuery(sqlStr.ToString(), GetInsertParams(dao, depend)));
            return retVal;
        }

        /// <summary>
        /// Changes only DTS_DATA on the row matching the task and function type; when no row
        /// matches, nothing is inserted. It reuses the insert parameter set, which supplies all
        /// three named values the statement needs.
        /// </summary>
        public int TaskDependUpdate(ITaskDepend IDepend)
        {
            TaskDepend depend = (TaskDepend)IDepend ;
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" update ");
            sqlStr.Append(GetTableName());
            sqlStr.Append(" set ");
            sqlStr.Append("DTS_DATA").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_DATA");
            sqlStr.Append(" where ");
            sqlStr.Append("DTS_TASK").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_TASK").Append(" and ");
            sqlStr.Append("DTS_FUNTYPE").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_FUNTYPE");
            IDao dao = Context.Dao;
            return dao.ExecuteNonQuery(sqlStr.ToString(), GetInsertParams(dao, depend));
        }

		public Boolean TaskDependCheck(int task, TaskDependFunType type)
        {
            // True exactly when the lookup found at least one matching row.
            ITaskDepend depend = QueryOneTaskDepend(task,type);
            if (depend!=null)
            {
                return true;
            }
            return false;
        }

		public ITaskDepend QueryOneTaskDepend(int task, TaskDependFunType type)
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" select ");
            sqlStr.Append("*");
            sqlStr.Append(" from ");
            // Only the dependency table is read, so each matching row appears once.
            sqlStr.Append(GetTableName());
            sqlStr.Append(" where ").Append("DTS_TASK").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_TASK").Append(" and ");
            sqlStr.Append("DTS_FUNTYPE").Append("=");
            sqlStr.Append(Helper.ParameterToken).Append("DTS_FUNTYPE");
            IDao dao = Context.Dao;
            TaskDepend depend = null;
            using (IDataReader reader = dao.ExecuteReader(sqlStr.ToString(), FindParameter(dao,task,type)))
            {
                // Each row overwrites depend, so with several matches the last row read is
                // returned; with none, the result stays null.
                while (reader.Read())
                {
                    depend = new TaskDepend();
                    // Values go through ToString before conversion, so a DBNull key would become
                    // an empty string and make Convert.ToInt32 throw FormatException.
                    depend.TaskId = System.Convert.ToInt32(reader["DTS_TASK"].ToString());
                    depend.FunType = (TaskDependFunType)System.Convert.ToInt32(reader["DTS_FUNTYPE"].ToString());
                    // A DBNull data column comes back as an empty string, not null.
                    depend.Data = reader["DTS_DATA"].ToString();

                }
            }
            return depend;
        }
        /// <summary>
        /// Shared by insert and update: task and function type as Int32 and data as String, in that
        /// order.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, TaskDepend qDepend)
        {
            IDaParameter[] aryParameter = new IDaParameter[3];

            IDaParameter parameter;

            parameter = dao.CreateParameter();
            parameter.DbType = DbType.Int32;
            parameter.ParameterName = "DTS_TASK";
            parameter.Value = qDepend.TaskId;
            aryParameter[0] = parameter;

            parameter = dao.CreateParameter();
            parameter.DbType = DbType.Int32;
            parameter.ParameterName = "DTS_FUNTYPE";
            parameter.Value = System.Convert.ToInt32(qDepend.FunType);
            aryParameter[1] = parameter;

            parameter = dao.CreateParameter();
            parameter.DbType = DbType.String;
            parameter.ParameterName = "DTS_DATA";
            parameter.Value = qDepend.Data;
            aryParameter[2] = parameter;

            return aryParameter;
        }
    }
}

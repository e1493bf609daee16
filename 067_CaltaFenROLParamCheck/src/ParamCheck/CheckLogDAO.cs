/*
 * Keeps check log rows in one table through the current context's IDao, creating and dropping that
 * table on request. The Columns array is the single source of column order: inserts and updates
 * build their SQL from it, Parameters names one parameter per column, and Read takes values by
 * position in the same order, so a new column goes into all three. Ids for new rows come from a
 * database sequence, and each job's rows are grouped by its Guid stored as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using C = CaltaFen.ROL.ParamCheck.ParamCheck.CheckLogTableFieldConst;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    /// <summary>
    /// The check log rows in SYS_CHECKLOGTABLE, numbered from the sequence SEQ_CHECKLOG; the job id
    /// is stored as its text. Values go as parameters in the database's own token (SQL_PARAM_MARK is
    /// Oracle's).
    /// </summary>
    public class CheckLogDAO : ICheckLogDAO
    {
        /// <summary>
        /// Read indexes the reader by position in this order: JobId is 0, Id is 1 and
        /// ExceptionUpdateType is 12.
        /// </summary>
        private static readonly string[] Columns =
        {
            C.CL_JobId, C.CL_Id, C.CL_ObjectCode, C.CL_ObjectId, C.CL_ObjectTitle, C.CL_ErrorInfo, C.CL_Serverity,
            C.CL_EntityType, C.CL_CheckTime, C.CL_ObjectType, C.CL_OwnerObjID, C.CL_ExceptionNum, C.CL_ExceptionUpdateType
        };

        /// <summary>
        /// Taken from AppUtils.CurrentContext on every access; each method copies it once into a
        /// local so one call uses one IDao.
        /// </summary>
        private static IDao Dao
        {
            get { return AppUtils.CurrentContext.Dao; }
        }

        public void CreateCheckLogTable()
        {
            // Does nothing when the table exists, so it can be called on every start; an existing
            // table keeps its old column types.
            if (Dao.ExistsTable(C.CHECK_LOG_TABLE_NAME))
                return;
            Dao.ExecuteNonQuery("create table " + C.CHECK_LOG_TABLE_NAME + " (" + C.CL_JobId + " VARCHAR(36), " + C.CL_Id + " INTEGER, "
                + C.CL_ObjectCode + " VARCHAR(100), " + C.CL_ObjectId + " INTEGER, " + C.CL_ObjectTitle + " VARCHAR(300), "
                + C.CL_ErrorInfo + " VARCHAR(1000), " + C.CL_Serverity + " INTEGER, " + C.CL_EntityType + " INTEGER, "
                + C.CL_CheckTime + " DATE, " + C.CL_ObjectType + " INTEGER, " + C.CL_OwnerObjID + " VARCHAR(100), "
                + C.CL_ExceptionNum + " VARCHAR(20), " + C.CL_ExceptionUpdateType + " INTEGER)");
        }

        public bool ClearCheckLogTable()
        {
            // Returns true whether or not any rows were there.
            Dao.ExecuteNonQuery("delete from " + C.CHECK_LOG_TABLE_NAME);
            return true;
        }

        public bool DeleteCheckLogTable()
        {
            // False when there is no table to drop.
            if (!Dao.ExistsTable(C.CHECK_LOG_TABLE_NAME))
                return false;
            Dao.ExecuteNonQuery("drop table " + C.CHECK_LOG_TABLE_NAME);
            return true;
        }

        public bool InsertCheckLog(CheckLog checkLog)
        {
            IDao dao = Dao;
            // Called before any value is read, so whatever it sets on the log is what gets stored.
            checkLog.CheckCompleted();
            // Only an id of zero or less draws a new number from the sequence; a positive id is
            // stored as given.
            if (checkLog.Id <= 0)
            {
                // The sequence expression comes from DatabaseHelper for the current context and is
                // selected from dual.
                checkLog.Id = Convert.ToInt32(dao.ExecuteScalar("select " + new DatabaseHelper(AppUtils.CurrentContext)
                    .GetNextSequenceValueSqlBySeqName(C.CHECK_LOG_SEQ_NAME) + " from dual"));
            }
            StringBuilder sql = new StringBuilder("insert into ").Append(C.CHECK_LOG_TABLE_NAME).Append(" (")
                .Append(string.Join(",", Columns)).Append(") values (");
            for (int i = 0; i < Columns.Length; i++)
            {
                // Each placeholder is the parameter token followed by the column name: with token
                // ':' and columns A, B the statement ends values (:A,:B), which is how Parameters
                // names its values.
                sql.Append(i == 0 ? "" : ",").Append(dao.DatabaseParameterToken).Append(Columns[i]);
            }
            sql.Append(")");
            return dao.ExecuteNonQuery(sql.ToString(), Parameters(dao, checkLog)) > 0;
        }

        public bool InsertCheckLogs(List<CheckLog> checkLogs)
        {
            bool all = true;
            foreach (CheckLog log in checkLogs)
            {
                // Inserts every log even after one returns false; the result is true only if all
                // succeeded, and true for an empty list.
                all &= InsertCheckLog(log);
            }
            return all;
        }

        public CheckLog GetCheckLogById(int LogId)
        {
            IDao dao = Dao;
            List<CheckLog> logs = Read(dao, " where " + C.CL_Id + "=" + dao.DatabaseParameterToken + C.CL_Id,
                dao.CreateParameter(C.CL_Id, DbType.Int32, LogId));
            // Null when no row has that id.
            return logs.Count == 0 ? null : logs[0];
        }

        public List<CheckLog> GetCheckLogs(Guid mJobId)
        {
            IDao dao = Dao;
            // The Guid is compared as its ToString text, the same form Parameters writes; rows
            // come back in id order.
            return Read(dao, " where " + C.CL_JobId + "=" + dao.DatabaseParameterToken + C.CL_JobId + " order by " + C.CL_Id,
                dao.CreateParameter(C.CL_JobId, DbType.String, mJobId.ToString()));
        }

        public bool DeleteCheckLog(int LogId)
        {
            IDao dao = Dao;
            return dao.ExecuteNonQuery("delete from " + C.CHECK_LOG_TABLE_NAME + " where " + C.CL_Id + "=" + dao.DatabaseParameterToken + C.CL_Id,
                dao.CreateParameter(C.CL_Id, DbType.Int32, LogId)) > 0;
        }

        public bool UpdateCheckLog(CheckLog checkLog)
        {
            IDao dao = Dao;
            checkLog.CheckCompleted();
            StringBuilder sql = new StringBuilder("update ").Append(C.CHECK_LOG_TABLE_NAME).Append(" set ");
            for (int i = 0; i < Columns.Length; i++)
            {
                // Sets every column, id included; the where clause uses the same CL_Id parameter,
                // so the row is matched by the log's current Id and that id is written back
                // unchanged.
                sql.Append(i == 0 ? "" : ",").Append(Columns[i]).Append("=").Append(dao.DatabaseParameterToken).Append(Columns[i]);
            }
            sql.Append(" where ").Append(C.CL_Id).Append("=").Append(dao.DatabaseParameterToken).Append(C.CL_Id);
            return dao.ExecuteNonQuery(sql.ToString(), Parameters(dao, checkLog)) > 0;
        }

        public bool DeleteCheckLogByJobID(Guid jobID)
        {
            IDao dao = Dao;
            dao.ExecuteNonQuery("delete from " + C.CHECK_LOG_TABLE_NAME + " where " + C.CL_JobId + "=" + dao.DatabaseParameterToken + C.CL_JobId,
                dao.CreateParameter(C.CL_JobId, DbType.String, jobID.ToString()));
            // Returns true even when the job had no rows.
            return true;
        }

        public bool DeleteAllCheckLogs()
        {
            // Same as ClearCheckLogTable: removes every row of every job.
            return ClearCheckLogTable();
        }

        private static IDaParameter[] Parameters(IDao dao, CheckLog log)
        {
            // Names equal the column names so each value binds to the placeholder built from
            // Columns; enums go as their int values and the job id as Guid text.
            return new[]
            {
                dao.CreateParameter(C.CL_JobId, DbType.String, log.JobId.ToString()),
                dao.CreateParameter(C.CL_Id, DbType.Int32, log.Id),
                dao.CreateParameter(C.CL_ObjectCode, DbType.String, log.ObjectCode),
                dao.CreateParameter(C.CL_ObjectId, DbType.Int32, log.ObjectId),
                dao.CreateParameter(C.CL_ObjectTitle, DbType.String, log.ObjectTitle),
                dao.CreateParameter(C.CL_ErrorInfo, DbType.String, log.ErrorInfo),
                dao.CreateParameter(C.CL_Serverity, DbType.Int32, (int)log.Serverity),
                dao.CreateParameter(C.CL_EntityType, DbType.Int32, (int)log.EntityType),
                dao.CreateParameter(C.CL_CheckTime, DbType.DateTime, log.CheckTime),
                dao.CreateParameter(C.CL_ObjectType, DbType.Int32, (int)log.ObjectType),
                dao.CreateParameter(C.CL_OwnerObjID, DbType.String, log.OwnerObjID),
                dao.CreateParameter(C.CL_ExceptionNum, DbType.String, log.ExceptionNum),
                dao.CreateParameter(C.CL_ExceptionUpdateType, DbType.Int32, (int)log.ExceptionUpdateType)
            };
        }

        private static List<CheckLog> Read(IDao dao, string where, params IDaParameter[] parameters)
        {
            List<CheckLog> logs = new List<CheckLog>();
            using (IDataReader dr = dao.ExecuteReader("select " + string.Join(",", Columns) + " from " + C.CHECK_LOG_TABLE_NAME + where, parameters))
            {
                while (dr.Read())
                {
                    logs.Add(new CheckLog
                    {
                        JobId = new Guid(Convert.ToString(dr[0])),
                        Id = Convert.ToInt32(dr[1]),
                        ObjectCode = dr.IsDBNull(2) ? null : Convert.ToString(dr[2]),
                        ObjectId = dr.IsDBNull(3) ? 0 : Convert.ToInt32(dr[3]),
                        ObjectTitle = dr.IsDBNull(4) ? null : Convert.ToString(dr[4]),
                        ErrorInfo = dr.IsDBNull(5) ? null : Convert.ToString(dr[5]),
                        Serverity = (Enum.Serverity)Convert.ToInt32(dr[6]),
                        EntityType = (Enum.MasterEntityType)Convert.ToInt32(dr[7]),
                        CheckTime = dr.IsDBNull(8) ? DateTime.MinValue : Convert.ToDateTime(dr[8]),
                        ObjectType = (ObjType)Convert.ToInt32(dr[9]),
                        OwnerObjID = dr.IsDBNull(10) ? null : Convert.ToString(dr[10]),
                        ExceptionNum = dr.IsDBNull(11) ? null : Convert.ToString(dr[11]),
                        ExceptionUpdateType = (ExceptionUpdateType)Convert.ToInt32(dr[12])
                    });
                }
            }
            return logs;
        }
    }
}

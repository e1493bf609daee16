/*
 * Reads and writes the approval status of a data environment, which is identified by entity key,
 * task id, period and data area, across three tables joined on GUID. The read methods bind four
 * named parameters to one of two prebuilt query strings. The batch variants create one command and
 * rebind only the entity-key parameter for each key. Every method turns a null or empty data area
 * into "0", so reads and writes select the same rows. Stored integer statuses go through
 * DBValueToApprovalStatus, and a missing row reads as UnApprovaled. Updates run one PL/SQL block
 * that creates the environment row when it is missing and appends a history row in either case.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataState.FinalAccountsStatus;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.DataState.Dao
{
    class FinalAccountsStatusDao
    {
        /// <summary>
        /// Arguments 2 to 9 pair each column name with its bind name, giving for example
        /// EntityKey=:entityKey. The left join lets the where clause filter on environment columns.
        /// The constants used here are compile-time values, so it does not matter that they are
        /// declared below.
        /// </summary>
        private readonly string queryApprovalStatusString = 
            string.Format("select STATUS from {0}  A left join {1}  B on A.GUID=B.GUID where {2}=:{3} and {4}=:{5} and {6}=:{7} and {8}=:{9}",
            ApprovalStatusTable, EnvironmentDataTable, TN_EntityKey, PN_EntityKey, TN_TaskId, PN_TaskId, TN_Period, PN_Period, TN_DataArea, PN_DataArea);
        /// <summary>
        /// Uses the same filter as the status query but reads the history table, newest OperateTime
        /// first, so the first row read is the latest change.
        /// </summary>
        private readonly string queryApprovalRecordString =
            string.Format("select A.STATUS, A.ACTOR, A.OPERATETIME from {0}  A left join {1}  B on A.GUID=B.GUID where {2}=:{3} and {4}=:{5} and {6}=:{7} and {8}=:{9} order by A.OperateTime desc",
            ApprovalRecordTable, EnvironmentDataTable, TN_EntityKey, PN_EntityKey, TN_TaskId, PN_TaskId, TN_Period, PN_Period, TN_DataArea, PN_DataArea);

        const string ApprovalStatusTable = "SYS_APPROVALSTATUS";
        const string ApprovalRecordTable = "SYS_APPROVALHISTORY";
        const string EnvironmentDataTable = "SYS_DATAENVIRONMENT";

        #region 查询列名常量
        /// <summary>
        /// These are unqualified column names used in the where clauses of the two query strings
        /// above.
        /// </summary>
        const string TN_EntityKey = "EntityKey";
        const string TN_TaskId = "TaskId";
        const string TN_Period = "Period";
        const string TN_DataArea = "DataArea";
        #endregion

        #region 查询参数名常量
        /// <summary>
        /// These are bind names, and each must match the name given to dao.CreateParameter for its
        /// placeholder.
        /// </summary>
        const string PN_EntityKey = "entityKey";
        const string PN_TaskId = "taskId";
        const string PN_Period = "period";
        const string PN_DataArea = "dataArea";
        #endregion

        /// <summary>
        /// Finds the environment GUID for the four keys. If one exists, the block updates the
        /// status row or inserts one, then logs history. Otherwise it generates a GUID with
        /// SYS_GUID, inserts the environment, status and history rows, and all these writes run in
        /// one round trip.
        /// </summary>
        private const string updateApprovalStatusString = "DECLARE  num INT; statusNum INT;" +
            "   guidValue RAW(16);  newGUID RAW(16);" +
            "   BEGIN   SELECT COUNT(*) INTO num FROM SYS_DATAENVIRONMENT WHERE ENTITYKEY = :ENTITYKEY AND TASKID = :TASKID AND PERIOD = :PERIOD AND DATAAREA = :DATAAREA;" +
            "  IF num > 0 THEN" +
            "  SELECT GUID INTO guidValue FROM SYS_DATAENVIRONMENT WHERE ENTITYKEY = :ENTITYKEY AND TASKID = :TASKID AND PERIOD = :PERIOD AND DATAAREA = :DATAAREA;" +
            "  SELECT COUNT(*) INTO statusNum FROM SYS_APPROVALSTATUS WHERE GUID = guidValue;" +
            "  IF statusNum > 0 THEN" +
            "  UPDATE SYS_APPROVALSTATUS SET STATUS = :newStatus WHERE GUID = guidValue;" +
            "  ELSE" +
            "  INSERT INTO SYS_APPROVALSTATUS(GUID , STATUS) VALUES (guidValue, :newStatus);" +
            "  END IF;" +
            "  INSERT INTO SYS_APPROVALHISTORY(GUID, STATUS, ACTOR, OPERATETIME) VALUES (guidValue, :newStatus, :actor, SYSTIMESTAMP);" +
            "  ELSE" +
            "  SELECT SYS_GUID() INTO newGUID FROM DUAL;" +
            "  INSERT INTO SYS_DATAENVIRONMENT(GUID, ENTITYKEY, TASKID, PERIOD, DATAAREA) VALUES (newGUID, :ENTITYKEY, :TASKID, :PERIOD, :DATAAREA);" +
            "  INSERT INTO SYS_APPROVALSTATUS(GUID , STATUS) VALUES (newGUID, :NEWSTATUS);" +
            "  INSERT INTO SYS_APPROVALHISTORY(GUID, STATUS, ACTOR, OPERATETIME) VALUES (newGUID, :NEWSTATUS, :ACTOR, SYSTIMESTAMP);" +
            "  END IF;" +
            "" +
            "  END;";
        /// <summary>
        /// Returns the status of one environment, reading only the first matching row.
        /// </summary>
        public ApprovalStatus GetApprovalStatusValue(string entityKey, int taskId, string period, string dataArea)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            IDaParameter parEntityKey = dao.CreateParameter(PN_EntityKey, DbType.String, entityKey); //构造sql参数
            IDaParameter parTaskId = dao.CreateParameter(PN_TaskId, DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter(PN_Period, DbType.String, period);
            // An empty data area is stored and queried as "0"; every method here uses the same
            // substitution.
            IDaParameter parDataArea = dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);


            // This value is returned when no status row exists for the keys.
            ApprovalStatus status = ApprovalStatus.UnApprovaled;

            using (var reader = dao.ExecuteReader(queryApprovalStatusString, parEntityKey, parTaskId, parPeriod, parDataArea))
            {
                if (reader.Read())
                {
                    int idata;
                    // If the text does not parse, idata stays 0; a DBNull reads as "" here.
                    // DBValueToApprovalStatus then maps 0 to UnKnown.
                    int.TryParse(reader["STATUS"].ToString(), out idata);
                    status = DBValueToApprovalStatus(idata);
                }
            }

            return status;
        }

        /// <summary>
        /// Looks up each key with one reused command. Duplicate keys make Dictionary.Add throw, and
        /// a null key throws ArgumentNullException.
        /// </summary>
        public Dictionary<string, ApprovalStatus> GetApprovalStatusValues(IList<string> entityKeys,
            int taskId, string period, string dataArea)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            // This starts as null because its value is set for each key inside the loop below.
            IDaParameter parEntityKey = dao.CreateParameter(PN_EntityKey, DbType.String, null); //构造sql参数
            IDaParameter parTaskId = dao.CreateParameter(PN_TaskId, DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter(PN_Period, DbType.String, period);
            IDaParameter parDataArea = dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);

            Dictionary<string, ApprovalStatus> result = new Dictionary<string, ApprovalStatus>();

            // The four parameters are attached once, and each pass of the loop changes only the
            // entity key value.
            using (var com = dao.CreateCommand(queryApprovalStatusString))
            {
                var pCol = com.Parameters;
                pCol.Add(parEntityKey);
                pCol.Add(parTaskId);
                pCol.Add(parPeriod);
                pCol.Add(parDataArea);

                foreach (string entityKey in entityKeys)
                {
                    parEntityKey.Value = entityKey;

                    ApprovalStatus status = ApprovalStatus.UnApprovaled;

                    // Each reader is disposed before the next execution of the same command.
                    using (var reader = dao.ExecuteReader(com))
                    {
                        if (reader.Read())
                        {
                            int idata;
                            int.TryParse(reader["STATUS"].ToString(), out idata);
                            status = DBValueToApprovalStatus(idata);
                        }
                    }
                    result.Add(entityKey, status);
                }
            }
            return result;
        }

        /// <summary>
        /// Because of the descending order, the first row is the most recent history entry. When
        /// there is no row, Operator and OperateTime keep their ApprovalRecord defaults.
        /// </summary>
        public ApprovalRecord GetApprovalRecord(string entityKey, int taskId, string period, string dataArea)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            IDaParameter parEntityKey = dao.CreateParameter(PN_EntityKey, DbType.String, entityKey);
            IDaParameter parTaskId = dao.CreateParameter(PN_TaskId, DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter(PN_Period, DbType.String, period);
            IDaParameter parDataArea = dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);

            ApprovalRecord result = new ApprovalRecord();

            using (var reader = dao.ExecuteReader(queryApprovalRecordString, parEntityKey, parTaskId, parPeriod, parDataArea))
            {
                result.Status = ApprovalStatus.UnApprovaled;

                if (reader.Read())
                {
                    result.Operator = reader["ACTOR"].ToString();

                    int idata;
                    int.TryParse(reader["STATUS"].ToString(), out idata);
                    result.Status = DBValueToApprovalStatus(idata);
                    // The column is parsed from its string form, so the result depends on the
                    // current culture; an empty or DBNull value makes Parse throw FormatException.
                    result.OperateTime = DateTime.Parse(reader["OPERATETIME"].ToString());
                }

            }

            return result;
        }

        /// <summary>
        /// Works like GetApprovalStatusValues but returns the latest history record per key,
        /// reusing one command.
        /// </summary>
        public Dictionary<string, ApprovalRecord> GetApprovalRecords(IList<string> entityKeys, int taskId, string period, string dataArea)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            IDaParameter parEntityKey = dao.CreateParameter(PN_EntityKey, DbType.String, null); //构造sql参数
            IDaParameter parTaskId = dao.CreateParameter(PN_TaskId, DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter(PN_Period, DbType.String, period);
            IDaParameter parDataArea = dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);

            Dictionary<string, ApprovalRecord> result = new Dictionary<string, ApprovalRecord>();

            using (var com = dao.CreateCommand(queryApprovalRecordString))
            {
                var pCol = com.Parameters;
                pCol.Add(parEntityKey);
                pCol.Add(parTaskId);
                pCol.Add(parPeriod);
                pCol.Add(parDataArea);

                foreach (string entityKey in entityKeys)
                {
                    // A new record is created for each key so no field carries over from the
                    // previous key.
                    ApprovalRecord record = new ApprovalRecord();

                    parEntityKey.Value = entityKey;
                    using (var reader = dao.ExecuteReader(com))
                    {
                        record.Status = ApprovalStatus.UnApprovaled;

                        if (reader.Read())
                        {
                            record.Operator = reader["ACTOR"].ToString();

                            int idata;
                            int.TryParse(reader["STATUS"].ToString(), out idata);
                            record.Status = DBValueToApprovalStatus(idata);
                            record.OperateTime = DateTime.Parse(reader["OPERATETIME"].ToString());
                        }

                    }

                    result.Add(entityKey, record);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every history entry for one environment, newest first, or an empty list when
        /// there are none.
        /// </summary>
        public List<ApprovalRecord> GetAllApprovalRecords(string entityKey, int taskId, string period, string dataArea)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            IDaParameter parEntityKey = dao.CreateParameter(PN_EntityKey, DbType.String, entityKey);
            IDaParameter parTaskId = dao.CreateParameter(PN_TaskId, DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter(PN_Period, DbType.String, period);
            IDaParameter parDataArea = dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);

            List<ApprovalRecord> result = new List<ApprovalRecord>();

            using (var reader = dao.ExecuteReader(queryApprovalRecordString, parEntityKey, parTaskId, parPeriod, parDataArea))
            {
                while (reader.Read())
                {
                    ApprovalRecord approvalRecord = new ApprovalRecord ();
                    approvalRecord.Status = ApprovalStatus.UnApprovaled;
                    approvalRecord.Operator = reader["ACTOR"].ToString();

                    int idata;
                    int.TryParse(reader["STATUS"].ToString(), out idata);
                    approvalRecord.Status = DBValueToApprovalStatus(idata);
                    approvalRecord.OperateTime = DateTime.Parse(reader["OPERATETIME"].ToString());
                    result.Add(approvalRecord);
                }
            }
            return result;
        }


        /// <summary>
        /// Writes a new status and a history entry through the PL/SQL block above. The parameter
        /// names are upper-case to match its binds.
        /// </summary>
        public void UpadteApprovalStatus(string entityKey, int taskId, string period, string dataArea, ApprovalRecord updateRecord)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            IDaParameter parEntityKey = dao.CreateParameter("ENTITYKEY", DbType.String, entityKey);
            IDaParameter parTaskId = dao.CreateParameter("TASKID", DbType.Int32, taskId);
            IDaParameter parPeriod = dao.CreateParameter("PERIOD", DbType.String, period);
            IDaParameter parDataArea = dao.CreateParameter("DATAAREA", DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea);

            // The status is stored as the enum's integer value, and reads pass it back through
            // DBValueToApprovalStatus.
            IDaParameter parNewStatus = dao.CreateParameter("NEWSTATUS", DbType.Int32, (int)updateRecord.Status);
            IDaParameter parActor = dao.CreateParameter("ACTOR", DbType.String, updateRecord.Operator);
            dao.ExecuteNonQuery(updateApprovalStatusString, parEntityKey, parTaskId, parPeriod, parDataArea, parNewStatus, parActor);
        }


        /// <summary>
        /// Counts how many of the given keys have exactly the given status for the task, period and
        /// data area. Keys with no status row are not counted.
        /// </summary>
        public int GetStatusCount(IList<string> entityKeys,
          int taskId, string period, string dataArea, ApprovalStatus status)
        {
            var dao = AppUtils.CurrentContext.Dao; //获取Dao对象
            int result = 0;
            List<IDaParameter> parameters = new List<IDaParameter>();
            parameters.Add(dao.CreateParameter(PN_Period, DbType.String, period));
            parameters.Add(dao.CreateParameter(PN_DataArea, DbType.String, string.IsNullOrEmpty(dataArea) ? "0" : dataArea));
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("(");
            int keyIndex = 0;
            foreach (string entityKey in entityKeys)
            {
                // Post-increment numbers the binds from 0. For keys ["A","B"] the list becomes
                // "(:entityKey0,:entityKey1)".
                string keyName = PN_EntityKey + keyIndex++;
                strBuilder.Append(":" + keyName);
                strBuilder.Append(",");
                parameters.Add(dao.CreateParameter(keyName, DbType.String, entityKey));
            }
            // Drops the comma after the last bind name. This expects at least one key; with none,
            // it removes the opening parenthesis instead.
            strBuilder.Remove(strBuilder.Length - 1, 1);
            strBuilder.Append(")");
           
            // taskId and status are integers written into the text directly, while period, data
            // area and the keys are bound.
            string sqlText = string.Format ("SELECT COUNT(*) COUNTNUM " +
                " FROM sys_approvalstatus A LEFT JOIN sys_dataenvironment B ON A.GUID = B.GUID " +
                "WHERE B.TASKID = {0} AND B.PERIOD = :{1} AND B.DATAAREA =:{2} AND A.STATUS = {3} AND B.ENTITYKEY IN {4}",
                taskId, PN_Period, PN_DataArea, (int)status, strBuilder);
            using (var reader = dao.ExecuteReader(sqlText, parameters.ToArray()))
            {
                if (reader.Read())
                {
                    // result stays 0 if COUNTNUM does not parse.
                    int.TryParse(reader["COUNTNUM"].ToString(), out result); ;
                }
            }
            return result;
        }


        /// <summary>
        /// Maps stored codes 1 to 4 to their statuses. Any other value, including 0 from a failed
        /// parse, becomes UnKnown.
        /// </summary>
        private ApprovalStatus DBValueToApprovalStatus(int value)
        {
            switch (value)
            {
                case 1:
                    return ApprovalStatus.UnApprovaled;
                case 2:
                    return ApprovalStatus.Approvaled;
                case 3:
                    return ApprovalStatus.Confirmed;
                case 4:
                    return ApprovalStatus.Canceled;
                default:
                    return ApprovalStatus.UnKnown;
            }
        }


    }
}

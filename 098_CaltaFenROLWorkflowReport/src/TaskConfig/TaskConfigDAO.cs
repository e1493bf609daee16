/*
 * Reads task flow configurations from SYS_TASKCONFIG through the current context's IDao and turns
 * each row into a TaskConfig. Every public query builds its SQL from the column constants and
 * binds its values as named parameters through Param and CreateParameter. It then hands both to
 * the private Query, which maps the rows and turns database nulls into null strings or zero. Unit
 * membership comes from joining SYS_TASKIDCONFIG_DW on TCID, both to pick a configuration for a
 * unit and period and to compare the units of two configurations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
    /// <summary>
    /// 读取 SYS_TASKCONFIG 中的任务流程配置，配置的单位在 SYS_TASKIDCONFIG_DW 中（按 TCID 关联）。
    /// </summary>
    public class TaskConfigDAO
    {
        public const string TableName = "SYS_TASKCONFIG";
        public const string TCID = "TCID";
        public const string TASKID = "TASKID";
        public const string CONFIGTITLE = "CONFIGTITLE";
        public const string WORKFLOWID = "WORKFLOWID";
        public const string PLANTASKID = "PLANTASKID";
        public const string STARTPERIOD = "STARTPERIOD";
        public const string ENDPERIOD = "ENDPERIOD";
        public const string UINTASWHOLE = "UINTASWHOLE";
        public const string TC_USER = "TC_USER";
        public const string ROLEKEY = "ROLEKEY";

        private IDao dao;

        public TaskConfigDAO()
        {
            // The IDao is taken once, from the context that is current when the DAO is built, and
            // is kept for every later query.
            dao = CaltaFen.Nep.AppUtils.CurrentContext.Dao;
        }

        private string Param(string name)
        {
            // Prefixes the name with the database's parameter token, so the placeholders in the
            // SQL match the names given to CreateParameter.
            return dao.DatabaseParameterToken + name;
        }

        public List<TaskConfig> QueryAll()
        {
            // Every configuration, in the order the database returns them.
            return Query("select * from " + TableName);
        }

        public TaskConfig QueryById(string tcid)
        {
            List<TaskConfig> configs = Query("select * from " + TableName + " where " + TCID + "=" + Param("TCID"),
                dao.CreateParameter("TCID", DbType.String, tcid));
            // Null when no row has that TCID; if several do, the first returned is used.
            return configs.Count > 0 ? configs[0] : null;
        }

        public List<TaskConfig> QueryTaskConfigByTaskId(int taskId)
        {
            return Query("select * from " + TableName + " where " + TASKID + "=" + Param("TASKID"),
                dao.CreateParameter("TASKID", DbType.Int32, taskId));
        }

        /// <summary>
        /// 任务中包含该单位、且期间落在起止期间内的配置（起止期间为空表示不限），按 TCID 取第一个
        /// </summary>
        public TaskConfig QueryConfigByTaskIdAndUnit(int taskId, string unit, string period)
        {
            // Selecting c.* returns only SYS_TASKCONFIG's columns, which are the ones Query maps.
            // A null STARTPERIOD or ENDPERIOD leaves that side open, and both bounds are
            // inclusive, so a period equal to either bound still matches.
            string sql = "select c.* from " + TableName + " c inner join " + dalSYS_TASKIDCONFIG_DW.ConstTableName + " d on c." + TCID + "=d." + TCID
                + " where c." + TASKID + "=" + Param("TASKID") + " and d." + dalSYS_TASKIDCONFIG_DW.DWZDM + "=" + Param("DWZDM")
                + " and (c." + STARTPERIOD + " is null or c." + STARTPERIOD + "<=" + Param("P1") + ")"
                + " and (c." + ENDPERIOD + " is null or c." + ENDPERIOD + ">=" + Param("P2") + ")"
                + " order by c." + TCID;
            // The same period is bound twice, as P1 and P2, with one name for each comparison.
            List<TaskConfig> configs = Query(sql,
                dao.CreateParameter("TASKID", DbType.Int32, taskId),
                dao.CreateParameter("DWZDM", DbType.String, unit),
                dao.CreateParameter("P1", DbType.String, period),
                dao.CreateParameter("P2", DbType.String, period));
            return configs.Count > 0 ? configs[0] : null;
        }

        /// <summary>
        /// 两个配置没有共同的单位时为 true
        /// </summary>
        public bool CheckSameUnit(string tcid1, string tcid2)
        {
            // The self-join on the unit code counts the pairs of rows, one from each
            // configuration, that share a unit. For example, units X and Y against unit Y alone
            // count 1, so the result is false; disjoint unit sets count 0, so the result is true.
            string sql = "select count(*) from " + dalSYS_TASKIDCONFIG_DW.ConstTableName + " a inner join " + dalSYS_TASKIDCONFIG_DW.ConstTableName
                + " b on a." + dalSYS_TASKIDCONFIG_DW.DWZDM + "=b." + dalSYS_TASKIDCONFIG_DW.DWZDM
                + " where a." + TCID + "=" + Param("TCID1") + " and b." + TCID + "=" + Param("TCID2");
            DataTable table = dao.ExecuteDataSet(sql,
                dao.CreateParameter("TCID1", DbType.String, tcid1),
                dao.CreateParameter("TCID2", DbType.String, tcid2)).Tables[0];
            // count(*) always returns exactly one row, so Rows[0] exists.
            return Convert.ToInt32(table.Rows[0][0]) == 0;
        }

        private List<TaskConfig> Query(string sql, params IDaParameter[] parameters)
        {
            List<TaskConfig> result = new List<TaskConfig>();
            // Cells are read by column name, so the SQL must return every column mapped below.
            DataTable table = dao.ExecuteDataSet(sql, parameters).Tables[0];
            foreach (DataRow row in table.Rows)
            {
                TaskConfig config = new TaskConfig();
                config.TCID = ToStr(row[TCID]);
                config.TASKID = ToInt(row[TASKID]);
                config.ConfigTitle = ToStr(row[CONFIGTITLE]);
                config.WORKFLOWID = ToStr(row[WORKFLOWID]);
                config.PlanTaskID = ToInt(row[PLANTASKID]);
                config.StartPeriod = ToStr(row[STARTPERIOD]);
                config.EndPeriod = ToStr(row[ENDPERIOD]);
                config.UintAsWhole = ToInt(row[UINTASWHOLE]);
                config.TC_USER = ToStr(row[TC_USER]);
                config.RoleKey = ToInt(row[ROLEKEY]);
                result.Add(config);
            }
            return result;
        }

        private static string ToStr(object value)
        {
            // A database null becomes null.
            return value == null || value == DBNull.Value ? null : Convert.ToString(value);
        }

        private static int ToInt(object value)
        {
            // A database null becomes 0, the same as a stored zero.
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}

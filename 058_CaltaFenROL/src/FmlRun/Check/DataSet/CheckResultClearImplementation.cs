/*
 * Scheduled-task job that deletes check records older than a configured number of days. Run reads
 * the day count from the first element of its list argument and sets the cutoff to now minus that
 * many days. It then passes the cutoff and the current context to the static delete routine, which
 * issues four SQL deletes in a fixed order. GetRunLog returns an empty string.
 */
using System;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.TaskSetting;

namespace CaltaFen.ROL.FmlRun.Check.DataSet
{

    /// <summary>
    /// 计划任务-清理审核结果实现类
    /// </summary>
    public class CheckResultClearImplementation : IExecutePlanTask
    {
        public object GetParameter(int planTaskId)
        {
            string result = new CommonMethod().GetTaskTypeSetInfo<string>(planTaskId);  
            return result;
        }

        public void Run(object o)
        {
            //参数字符传为天数
            int newdata = 0;
            DateTime deadlineTime;
            try
            {
                // Example: a first element of "30" gives a cutoff 30 days before now, while a
                // negative value puts the cutoff in the future. A null argument, an empty list or
                // non-integer text all end in the catch as one Exception with the days-not-set
                // message.
                newdata = int.Parse(((System.Collections.IList) o)[0].ToString());
                deadlineTime = System.DateTime.Now.AddDays(-newdata);
            }
            catch (System.Exception Ex)
            {
                throw new Exception("计划任务清理审核天数未设置!" + Ex.Message );
            }
            string errorMsg = string.Empty;
            DelCheckRecordBeforeTime(deadlineTime, AppUtils.CurrentContext);

            if (!string.IsNullOrEmpty(errorMsg))
            {
                throw new System.Exception(errorMsg);
            }

        }

        public string GetRunLog(object o)
        {
            string log = string.Empty;

            return log;
        }


        private static void DelCheckRecordBeforeTime(DateTime deadlineTime, IContext context)
        {
            var dao = context.Dao;
            String deadTimeStr = "";
            // In .NET, MM is month and mm is minutes, and HH gives 24-hour time to match the hh24
            // mask of to_date, so 2 PM becomes 14.
            deadTimeStr = deadlineTime.ToString("yyyy-MM-dd HH:mm:ss");  //注意大小写
            StringBuilder sb = new StringBuilder();

            // The three detail tables are cleared first because their subqueries find the old
            // check_id values in sys_check. Deleting from sys_check first would leave those rows
            // unmatched.
            sb.Append("delete from sys_check_entity where sys_check_entity.check_id in(select check_id from sys_check where sys_check.CHECK_TIME <= to_date('")
                .Append(deadTimeStr)
                .Append("','yyyy-mm-dd hh24:mi:ss'))");
            dao.ExecuteNonQuery(sb.ToString());

            sb.Length = 0;
            sb.Append("delete from sys_check_errorinfo where sys_check_errorinfo.check_id in(select check_id from sys_check where sys_check.CHECK_TIME <= to_date('")
                .Append(deadTimeStr)
                .Append("','yyyy-mm-dd hh24:mi:ss'))");
            dao.ExecuteNonQuery(sb.ToString());

            sb.Length = 0;
            sb.Append("delete from sys_check_formula where sys_check_formula.check_id in(select check_id from sys_check where sys_check.CHECK_TIME <= to_date('")
                .Append(deadTimeStr)
                .Append("','yyyy-mm-dd hh24:mi:ss'))");
            dao.ExecuteNonQuery(sb.ToString());

            sb.Length = 0;
            sb.Append("delete from sys_check where CHECK_TIME <= to_date('")
                .Append(deadTimeStr)
                .Append("','yyyy-mm-dd hh24:mi:ss') ");
            dao.ExecuteNonQuery(sb.ToString());

            sb.Length = 0;
        }
    }
}

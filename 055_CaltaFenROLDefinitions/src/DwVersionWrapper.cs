/*
 * Moves the earliest version start date of the dw rows that have one dwzdm code back to a target
 * date. The period overload converts a period string to a date with PeriodWrapper.GetLastestDate
 * and then calls the DateTime overload.
 */
using System;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;


namespace CaltaFen.ROL.Definitions
{
    class DwVersionWrapper
    {
        private static IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }
        public static void ExtendDwVersionTo(String dwzdm, String period)
        {
            com.miletra.period.PeriodWrapper pw = new com.miletra.period.PeriodWrapper(period);
            ExtendDwVersionTo(dwzdm, pw.GetLastestDate());
        }
        public static void ExtendDwVersionTo(String dwzdm, DateTime dateTime)
        {
            IDao dao = Context.Dao;
            String token = dao.DatabaseParameterToken;
            // Grouping on the single filtered code yields at most one row, holding that code's
            // earliest sys_ver_begin.
            String sql = "select min(sys_ver_begin) from dw where dwzdm=" + token + "dwzdm group by dwzdm";
            DataSet ds;
            using (IDaCommand cmd = dao.CreateCommand(sql))
            {
                cmd.Parameters.Add("dwzdm", DbType.String, dwzdm);
                ds = dao.ExecuteDataSet(cmd);
            }
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                DateTime minDt = (DateTime)dr[0];
                // A minimum that equals the target date is rewritten as well; a minimum that is
                // already earlier is left alone.
                if (minDt >= dateTime)
                {
                    // Both dates are written as day-only TO_DATE literals, so a time of day on the
                    // target date is dropped and only rows whose begin date equals the minimum's
                    // date part are matched.
                    String updateSql = "update dw set sys_ver_begin = TO_DATE('" + dateTime.ToString("yyyy-MM-dd") + "','yyyy-mm-dd') where dwzdm=" + token + "dwzdm and sys_ver_begin=to_date('" + minDt.ToString("yyyy-MM-dd") + "','yyyy-mm-dd')";
                    using (IDaCommand updateCmd = dao.CreateCommand(updateSql))
                    {
                        updateCmd.Parameters.Add("dwzdm", DbType.String, dwzdm);
                        dao.ExecuteNonQuery(updateCmd);
                    }
                }
            }
        }
    }
}

/*
 * Reads, adds and deletes SYS_VERSION rows that record numbered history versions for a task,
 * period, data-area string and form. Every method takes the data access object from the current
 * application context and builds named parameters. It then either executes a reader that it closes
 * itself or runs a non-query. The readers map seven columns by position into HistoryVersion, so
 * they rely on the table's column order matching the insert's column list. AddHistoryVersion calls
 * GetLastHistoryVersion first to pick the next version number. The delete methods cover a single
 * row, one form's versions, a task and period, or a whole task.
 */
using System;
using System.Data;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史版本DAO
    /// </summary>
    internal sealed class HistoryVersionDAO
    {
        #region 单例
        /// <summary>
        /// The nested class holds the one shared instance in a static readonly field, and the
        /// private constructor below stops other code from creating more.
        /// </summary>
        private class Nested
        {
            internal static readonly HistoryVersionDAO instance = new HistoryVersionDAO();
        }

        private HistoryVersionDAO() { }

        /// <summary>
        /// 获取实例
        /// </summary>
        public static HistoryVersionDAO Instance
        {
            get { return Nested.instance; }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 获取指定历史版本对象
        /// </summary>
        /// <param name="versionguid">版本ID</param>
        /// <returns>版本对象</returns>
        public HistoryVersion GetHistoryVersion(Guid versionguid)
        {
            // The data access object is fetched from the current context on each call rather than
            // stored, so each call uses whatever object that context holds at the time.
            IDao dao = AppUtils.CurrentContext.Dao;
            string sql = "SELECT * FROM SYS_VERSION WHERE V_ID = :ID";
            IDaParameter param1 = dao.CreateParameter("ID", DbType.String, versionguid);
            // The reader is owned here: the finally block below closes it on every path, including
            // the early return and a rethrown error.
            IDataReader reader = dao.ExecuteReader(sql, param1);

            try
            {
                if (reader.Read())
                {
                    // Columns are read by position (0 ID, 1 version number, 2 task ID, 3 period, 4
                    // data-area info, 5 form ID, 6 creation time), each through its string form,
                    // so a null or malformed value makes a parse throw and lands in the catch.
                    HistoryVersion result = new HistoryVersion(new Guid(reader[0].ToString()), int.Parse(reader[1].ToString()),
                        int.Parse(reader[2].ToString()), reader[3].ToString(), reader[4].ToString(),
                        int.Parse(reader[5].ToString()), DateTime.Parse(reader[6].ToString()));

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing is rethrown as a general exception with a
                // fixed message, keeping the original as the inner exception.
                throw new Exception("读取版本信息出现错误。", ex);
            }
            finally
            {
                reader.Close();
            }

            // Reached only when no row has this ID, so callers get null rather than an exception.
            return null;
        }

        /// <summary>
        /// 获取指定任务、报表定义、数据区域下的历史版本集合
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        /// <returns>历史版本集合</returns>
        public HistoryVersion[] GetHistoryVersions(int taskid, string period, string datakeyinfo, int formid)
        {
            List<HistoryVersion> versions = new List<HistoryVersion>();

            IDao dao = AppUtils.CurrentContext.Dao;
            // Descending order on V_NUMBER puts the newest version first in the returned array.
            string sql = "SELECT * FROM SYS_VERSION WHERE V_TASKID = :TASKID AND V_PERIOD = :PERIOD AND V_DATAKEYINFO = :DATAKEYINFO AND V_FORMID = :FORMID ORDER BY V_NUMBER DESC";
            IDaParameter param1 = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter param2 = dao.CreateParameter("PERIOD", DbType.String, period);
            IDaParameter param3 = dao.CreateParameter("DATAKEYINFO", DbType.String, datakeyinfo);
            IDaParameter param4 = dao.CreateParameter("FORMID", DbType.Int32, formid);
            IDataReader reader = dao.ExecuteReader(sql, param1, param2, param3, param4);

            try
            {
                // Every matching row is added; with no match the loop never runs and an empty
                // array, not null, is returned.
                while (reader.Read())
                {
                    HistoryVersion version = new HistoryVersion(new Guid(reader[0].ToString()), int.Parse(reader[1].ToString()),
                        int.Parse(reader[2].ToString()), reader[3].ToString(), reader[4].ToString(),
                        int.Parse(reader[5].ToString()), DateTime.Parse(reader[6].ToString()));

                    versions.Add(version);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("读取版本信息出现错误。", ex);
            }
            finally
            {
                reader.Close();
            }

            return versions.ToArray();
        }

        /// <summary>
        /// 获取指定任务、报表定义、数据区域下最新的历史版本对象
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        /// <returns>最新的历史版本对象</returns>
        public HistoryVersion GetLastHistoryVersion(int taskid, string period, string datakeyinfo, int formid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Same filter and descending order as GetHistoryVersions, so the first row read is the
            // one with the highest version number.
            string sql = "SELECT * FROM SYS_VERSION WHERE V_TASKID = :TASKID AND V_PERIOD = :PERIOD AND V_DATAKEYINFO = :DATAKEYINFO AND V_FORMID = :FORMID ORDER BY V_NUMBER DESC";
            IDaParameter param1 = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter param2 = dao.CreateParameter("PERIOD", DbType.String, period);
            IDaParameter param3 = dao.CreateParameter("DATAKEYINFO", DbType.String, datakeyinfo);
            IDaParameter param4 = dao.CreateParameter("FORMID", DbType.Int32, formid);
            IDataReader reader = dao.ExecuteReader(sql, param1, param2, param3, param4);

            try
            {
                // Only the first row is read; the rest are left unread when the reader is closed.
                if (reader.Read())
                {
                    HistoryVersion result = new HistoryVersion(new Guid(reader[0].ToString()), int.Parse(reader[1].ToString()),
                        int.Parse(reader[2].ToString()), reader[3].ToString(), reader[4].ToString(),
                        int.Parse(reader[5].ToString()), DateTime.Parse(reader[6].ToString()));

                    return result;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("读取版本信息出现错误。", ex);
            }
            finally
            {
                reader.Close();
            }

            // Null when the combination has no versions yet, which AddHistoryVersion treats as the
            // start of numbering.
            return null;
        }

        /// <summary>
        /// 新增历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        public void AddHistoryVersion(int taskid, string period, string datakeyinfo, int formid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            string sql = "INSERT INTO SYS_VERSION (V_ID,V_NUMBER,V_TASKID,V_PERIOD,V_DATAKEYINFO,V_FORMID,V_CREATETIME) VALUES(:ID,:NUMBER,:TASKID,:PERIOD,:DATAKEYINFO,:FORMID,:CREATETIME)";
            // A new random GUID in text form becomes the row ID, the same form
            // DeleteHistoryVersion matches against.
            IDaParameter param1 = dao.CreateParameter("ID", DbType.String, Guid.NewGuid().ToString());
            IDaParameter param2 = dao.CreateParameter("NUMBER", DbType.Int32, 0);
            // The latest version for the same task, period, data area and form decides the number:
            // with versions 1 to 3 present, last.VersionNumber is 3 and the new row gets 4; with
            // none, it gets 1, so the 0 given at creation is always replaced.
            HistoryVersion last = this.GetLastHistoryVersion(taskid, period, datakeyinfo, formid);
            if (last != null)
            {
                param2.Value = last.VersionNumber + 1;
            }
            else
            {
                param2.Value = 1;
            }

            IDaParameter param3 = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter param4 = dao.CreateParameter("PERIOD", DbType.String, period);
            IDaParameter param5 = dao.CreateParameter("DATAKEYINFO", DbType.String, datakeyinfo);
            IDaParameter param6 = dao.CreateParameter("FORMID", DbType.Int32, formid);
            // The creation time is the local clock of this process at the moment of insertion.
            IDaParameter param7 = dao.CreateParameter("CREATETIME", DbType.DateTime, DateTime.Now);
            dao.ExecuteNonQuery(sql, param1, param2, param3, param4, param5, param6, param7);
        }

        /// <summary>
        /// 删除指定历史版本
        /// </summary>
        /// <param name="versionguid">版本ID</param>
        public void DeleteHistoryVersion(string versionguid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            string sql = "DELETE FROM SYS_VERSION WHERE V_ID = :ID";
            // The ID is passed as given and must equal the stored V_ID text for a row to be
            // removed.
            IDaParameter param1 = dao.CreateParameter("ID", DbType.String, versionguid);
            dao.ExecuteNonQuery(sql, param1);
        }

        /// <summary>
        /// 删除指定任务、报表定义、数据区域下的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        /// <param name="datakeyinfo">数据区域信息</param>
        /// <param name="formid">报表定义ID</param>
        public void DeleteHistoryVersions(int taskid, string period, string datakeyinfo, int formid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Removes every version of one task, period, data area and form, the same set
            // GetHistoryVersions returns.
            string sql = "DELETE FROM SYS_VERSION WHERE V_TASKID = :TASKID AND V_PERIOD = :PERIOD AND V_DATAKEYINFO = :DATAKEYINFO AND V_FORMID = :FORMID";
            IDaParameter param1 = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter param2 = dao.CreateParameter("PERIOD", DbType.String, period);
            IDaParameter param3 = dao.CreateParameter("DATAKEYINFO", DbType.String, datakeyinfo);
            IDaParameter param4 = dao.CreateParameter("FORMID", DbType.Int32, formid);

            dao.ExecuteNonQuery(sql, param1, param2, param3, param4);
        }

        /// <summary>
        /// 删除指定任务、时间点下的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        /// <param name="period">时间点</param>
        public void DeleteHistoryVersions(int taskid, string period)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Broader scope: every data area and form under this task and period.
            string sql = "DELETE FROM SYS_VERSION WHERE V_TASKID = :TASKID AND V_PERIOD = :PERIOD";
            IDaParameter param1 = dao.CreateParameter("TASKID", DbType.Int32, taskid);
            IDaParameter param2 = dao.CreateParameter("PERIOD", DbType.String, period);

            dao.ExecuteNonQuery(sql, param1, param2);
        }

        /// <summary>
        /// 删除指定任务下的历史版本
        /// </summary>
        /// <param name="taskid">任务ID</param>
        public void DeleteHistoryVersions(int taskid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Broadest scope: every version row of the task, whatever its period, data area or
            // form.
            string sql = "DELETE FROM SYS_VERSION WHERE V_TASKID = :TASKID";
            IDaParameter param1 = dao.CreateParameter("TASKID", DbType.Int32, taskid);

            dao.ExecuteNonQuery(sql, param1);
        }
        #endregion
    }
}

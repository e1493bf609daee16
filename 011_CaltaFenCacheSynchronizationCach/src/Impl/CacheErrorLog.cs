/*
 * Records cache-synchronization errors in two ways: InsertErrorLog adds a row to the CacheErrorLog
 * table through the caller's context, and WriteErrorLog appends a text block to a daily file under
 * the configured log directory. WriteErrorLog makes sure the directory and the day's file exist.
 * It then passes the full path to WriteLineLog, which opens the file in append mode once per
 * entry. Database failures go to context.MarkException and are not rethrown, while file failures
 * are not caught here. Dispose does nothing, so wrapping an instance in using only limits its
 * scope.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.IO;
using CaltaFen.CacheSynchronization.CacheSynLib.Interface;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.JavaLib.CacheSynchronization;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    /// <summary>
    /// 缓存同步的错误日志
    /// </summary>
    public class CacheErrorLog : ICacheErrorLog
    {
        #region 插入错误日志
        /// <summary>
        /// 插入错误日志
        /// </summary>
        /// <param name="errorType">错误类型</param>
        /// <param name="errorLogInfo">错误信息</param>
        /// <param name="errorLogStackTrace">堆栈信息</param>
        /// <param name="errorLogSource">错误来源</param>
        /// <param name="errorLogTime">出现错误时间</param>
        /// <param name="context">上下文环境</param>
        public void InsertErrorLog(string errorType, string errorLogInfo, string errorLogStackTrace, string errorLogSource, DateTime errorLogTime, IContext context)
        {
            // The data access object comes from the caller's context, so the insert goes through
            // whatever connection that context supplies rather than one opened here.
            IDao dao = context.Dao;
            try
            {

                StringBuilder strInsert = new StringBuilder();
                strInsert.Append(string.Format("insert into {0}(ErrorLogType,ErrorLogInfo,ErrorLogStackTrace,ErrorLogTime) ", "CacheErrorLog"));
                // The colon-prefixed names are bound by name to the parameters p1 to p4 created
                // below.
                strInsert.Append(string.Format(" values(:ErrorLogType, :ErrorLogInfo, :ErrorLogStackTrace,:ErrorLogTime)"));
                IDaParameter p1 = dao.CreateParameter("ErrorLogType", DbType.String, errorType);
                IDaParameter p2 = dao.CreateParameter("ErrorLogInfo", DbType.String, errorLogInfo);
                IDaParameter p3 = dao.CreateParameter("ErrorLogStackTrace", DbType.String, errorLogStackTrace);
                IDaParameter p4 = dao.CreateParameter("ErrorLogTime", DbType.DateTime, errorLogTime);
                dao.ExecuteNonQuery(strInsert.ToString(), p1, p2, p3, p4);
            }
            catch (Exception ex)
            {
                // The exception is handed to the context and not rethrown, so this method never
                // throws database errors back to its caller.
                context.MarkException(ex);

            }
        }
        #endregion

        #region 创建日志文件
        /// <summary>
        /// 创建日志文件
        /// </summary>
        /// <param name="errorType">错误类型</param>
        /// <param name="errorLogInfo">错误信息</param>
        /// <param name="errorLogStackTrace">堆栈信息</param>
        /// <param name="errorLogSource">错误来源</param>
        /// <param name="errorLogTime">出现错误时间</param>
        public void WriteErrorLog(string errorType, string errorLogInfo, string errorLogStackTrace, string errorLogSource, DateTime errorLogTime)
        {
            string path = CacheSynParameter.CacheSynErrorLogPath;//日志路径
            // The file name starts with today's date from the clock at write time, in yyyy-MM-dd
            // form followed by CacheErrorLog.txt, so one file collects all errors of a day. The
            // leading backslash is what separates it from the directory, because the two are
            // joined by plain string concatenation.
            string pathFile = "\\" + System.DateTime.Now.ToString("yyyy-MM-dd") + "CacheErrorLog.txt";//日志文件
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path); //新建文件夹
            }
            if (!File.Exists(path + pathFile))
            {
                // File.Create returns an open stream; the empty using block closes it at once so
                // the StreamWriter in WriteLineLog can open the file.
                using (File.Create(path + pathFile))   //创建文件
                {
                }
            }
            WriteLineLog(path + pathFile, errorType, errorLogInfo, errorLogStackTrace, errorLogSource, errorLogTime);
        }

        #region 写一行日志
        /// <summary>
        /// 往文件里写一行日志
        /// </summary>
        /// <param name="writePath">写文件的路径</param>
        /// <param name="errorType">错误类型</param>
        /// <param name="errorLogInfo">错误信息</param>
        /// <param name="errorLogStackTrace">堆栈信息</param>
        /// <param name="errorLogSource">错误来源</param>
        /// <param name="errorLogTime">出现错误时间</param>
        private void WriteLineLog(string writePath, string errorType, string errorLogInfo, string errorLogStackTrace, string errorLogSource, DateTime errorLogTime)
        {
            // The header shows errorLogTime in the current culture's default format between runs
            // of dashes, marking where each entry starts in the shared daily file.
            string logTitle = "－－－－－－－－－－－－－－－－－－－－－－－－－－－－－－" + errorLogTime.ToString() + "－－－－－－－－－－－－－－－－－－－－－－－－－－";
            // The true argument opens the file for appending, so earlier entries of the day are
            // kept; each entry opens and closes the file once.
            using (StreamWriter sw = new StreamWriter(writePath, true, Encoding.UTF8))
            {
                sw.WriteLine(logTitle);
                sw.WriteLine("错误信息:");
                sw.WriteLine("出错的方法名称" + errorType);
                sw.WriteLine("堆栈:" + errorLogStackTrace);
                sw.WriteLine("错误消息:" + errorLogInfo);
                sw.WriteLine("错误来源:" + errorLogSource);
            }
        }
        #endregion
        #endregion


        public void Dispose()
        {
            
        }
    }
}

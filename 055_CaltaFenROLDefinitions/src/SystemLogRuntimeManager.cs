/*
 * Serves system-log queries and deletions from runtime storage, passing each call mostly unchanged
 * to a log DAO created in the constructor. Sort order reaches the DAO as a "desc" or "asc" string.
 * Two members are marked obsolete as errors. One buffers entries in a static list shared by every
 * instance and flushes whole batches to the DAO, gated by the WriteSystemLog app setting. The
 * other hands a single entry to a LogWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Library.DAO;
using CaltaFen.Library.Entity;


namespace CaltaFen.ROL.Definitions
{
    public class SystemLogRuntimeManager : ISystemLogRuntimeController
    {
        private ISystemLogDAO m_systemLogDAO;

        /// <summary>
        /// Static lock object, so all instances serialise their access to the shared buffer below.
        /// </summary>
        private static readonly object LockObj = new object();

        /// <summary>
        /// Pending entries, shared across instances. A flush swaps in a fresh list instead of
        /// clearing this one, so later adds cannot reach the batch handed to the DAO.
        /// </summary>
        private static List<ISystemLog> LogInfoList = new List<ISystemLog>(1000);

        public SystemLogRuntimeManager()
        {
            m_systemLogDAO = new SystemLogDAO(ParamType.RuntimeStorage);
        }


        /// <summary>
        /// 按选择的id数组查询全体日志
        /// </summary>
        /// <param name="aryLogId"></param>
        /// <returns></returns>
        public IList<ISystemLog> QueryLogItems(string[] aryLogId)
        {
            return m_systemLogDAO.QueryLogItems(aryLogId);
        }

        /// <summary>
        /// 按查询条件获得日志Id编号
        /// </summary>
        /// <param name="condition"> 日志查询条件</param>
        /// <param name="user">用户id</param>
        /// <param name="aryLogId">对象类型数组</param>
        /// <param name="ordertype"> 排序方式</param>
        /// <returns></returns>
        public IList<int> QueryLogsIdByCondition(ISystemLogCondition condition, int user, string[] aryLogId, string ordertype)
        {
            return m_systemLogDAO.QueryLogsIdByCondition(condition, user, aryLogId, ordertype);
        }



        /// <summary>
        /// The true flag makes any call to this method a compile error, not just a warning.
        /// </summary>
        [Obsolete("不再支持", true)]
        public bool AddLogInfo(ISystemLog LogDataList, bool isSaveNow)
        {
            if (IsWriteLogOpen())
            {
                List<ISystemLog> waitToSaveLogInfoList=null;
                lock (LockObj)
                {
                    if (LogDataList!=null)
                    {
                        // A null entry is not buffered, but the call can still trigger a flush
                        // when isSaveNow is set.
                        LogInfoList.Add(LogDataList);
                    }
                    // Flushes at the capacity of 1000 or on demand. For example, with 999 pending,
                    // the 1000th add swaps the list out. With isSaveNow and nothing pending, an
                    // empty list is still passed on.
                    if (LogInfoList.Count>=1000 || isSaveNow)
                    {
                        waitToSaveLogInfoList = LogInfoList;
                        LogInfoList = new List<ISystemLog>(1000);
                    }
                }
                // The DAO insert runs outside the lock, so other callers can keep buffering while
                // the batch is written.
                if (waitToSaveLogInfoList!=null)
                {

                    try
                    {
                        m_systemLogDAO.InsertLogToDb(waitToSaveLogInfoList);
                    }
                    catch
                    {
                    }
                }
            }
            // Returns true on every path, including when logging is switched off.
            return true;
        }

        /// <summary>
        /// 与配置中心的日志写日志选项做关联
        /// </summary>
        /// <returns></returns>
        private bool IsWriteLogOpen()
        {
            string writeLogFlog = System.Configuration.ConfigurationManager.AppSettings["WriteSystemLog"];
            // A missing setting leaves logging on.
            if (writeLogFlog == null)
            {
                return true;
            }
            // The value is trimmed and lower-cased, so " FALSE " turns logging off, while any
            // other value such as "0" or "no" leaves it on.
            writeLogFlog = writeLogFlog.Trim().ToLower();
            return !"false".Equals(writeLogFlog);
        }
        /// <summary>
        /// 按查询条件获得日志对象列表
        /// </summary>
        /// <param name="ICondition">日志查询条件</param>
        /// <param name="user">用户id</param>
        /// <param name="findtype">查询类型</param>
        /// <returns></returns>
        public IList<ISystemLog> FindLogsByCondition(ISystemLogCondition ICondition, int user, string findtype)
        {
            // This overload always asks for descending order; the four-argument overload lets the
            // caller choose.
            return m_systemLogDAO.FindLogsByCondition(ICondition, user, findtype, "desc");
        }

        /// <summary>
        /// 按条件获得记录数
        /// </summary>
        /// <param name="ICondition"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public int GetLogCountByCondition(ISystemLogCondition ICondition, int user)
        {
            return m_systemLogDAO.GetLogCountByCondition(ICondition, user);
        }
        /// <summary>
        /// 按查询条件删除日志列表
        /// </summary>
        /// <param name="LogList">日志Id的编号数组</param>
        public void DeleteLogByID(int[] LogList)
        {
            // Issues one DAO delete per id, in array order. An empty array does nothing, and a
            // null array throws ArgumentNullException from Count().
            for (int i = 0; i < LogList.Count(); i++)
            {
                m_systemLogDAO.DeleteLogByID(LogList[i]);
            }

        }
        /// <summary>
        /// 删除全部的系统日志列表
        /// </summary>
        /// <returns></returns>
        public int DeleteAllLog()
        {
            return m_systemLogDAO.DeleteAll();
        }

        /// <summary>
        /// 按查询条件删除系统日志
        /// </summary>
        /// <param name="ICondition"></param>
        /// <returns></returns>
        public int DeleteByCondition(ISystemLogCondition ICondition)
        {
            return m_systemLogDAO.DeleteByCondition(ICondition);
        }
        /// <summary>
        /// 删除某一时间之前的日志列表
        /// </summary>
        /// <param name="dateTime">日志时间</param>
        /// <returns></returns>
        public int DeleteLogBeforTime(string dateTime)
        {
            // Only EndTime is set on a new LogCondition, so the DAO's condition delete gets that
            // time bound plus whatever defaults LogCondition holds for its other fields.
            ISystemLogCondition ICondition = new LogCondition();
            ICondition.EndTime = dateTime;
            return m_systemLogDAO.DeleteByCondition(ICondition);
        }
        /// <summary>
        /// 根据日志 ID获得日志对象
        /// </summary>
        /// <param name="logid">日志记录的Id</param>
        /// <returns></returns>
        public ISystemLog FindLogByID(int logid)
        {
            return m_systemLogDAO.FindLogByID(logid);
        }
        /// <summary>
        /// 获得日志类型的显示文本
        /// </summary>
        /// <param name="kind">日志大类</param>
        /// <returns></returns>
        public string GetKindName(string kind)
        {
            return m_systemLogDAO.GetKindName(kind);
        }

        /// <summary>
        /// 获得所有的任务列表
        /// </summary>
        /// <returns></returns>
        public IList<TaskDefine> GetAllTaskDefine()
        {
            return m_systemLogDAO.GetAllTaskDefine();
        }
        /// <summary>
        /// 获得所有的数据区定义
        /// </summary>
        /// <returns></returns>
        public IList<DataAreaDefine> GetAllDataArea()
        {
            return m_systemLogDAO.GetAllDataArea();
        }
        /// <summary>
        /// Also obsolete as an error. It stamps the entry with the current local time and the fixed
        /// string "0" before passing it to LogWriter.
        /// </summary>
        [Obsolete("不再支持", true)]
        public void WriteLog(LogKind logKind, string description, string detail, int userId, string moduleName)
        {
            LogWriter writer = new LogWriter();
            writer.WriteLog(logKind,description,detail,userId,moduleName,DateTime.Now,"0");
        }

        /// <summary>
        /// 按查询条件获得日志对象列表
        /// </summary>
        /// <param name="ICondition">日志查询条件</param>
        /// <param name="user">用户id</param>
        /// <param name="findtype">查询类型</param>
        /// <param name="isDesc">是否降序</param>
        /// <returns></returns>
        public IList<ISystemLog> FindLogsByCondition(ISystemLogCondition ICondition, int user, string findtype,bool isDesc)
        {
            // Maps true to "desc" and false to "asc" before calling the DAO.
            return m_systemLogDAO.FindLogsByCondition(ICondition, user, findtype, isDesc?"desc":"asc");
        }
    }
}

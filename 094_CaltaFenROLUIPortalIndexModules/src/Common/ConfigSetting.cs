/*
 * Tracks who is online and how many visits have happened in total. Online sessions live in one
 * static HashSet for the whole process, guarded by a lock. The visit total lives in the database
 * sequence "HistoryUserCount". AddViewerCount records a session and advances the sequence,
 * DecViewerCount drops the session, and GetHistoryCount reads the sequence's current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.Log;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{
    public class ConfigSetting
    {
        /// <summary>
        /// 当前登录的用户SessionId
        /// </summary>
        private static HashSet<string> _CrrrentUserSessions = new HashSet<string>();

        private static object CurrentUserCountLockObj = new object();

        /// <summary>
        /// 增加当前登陆者
        /// </summary>
        public static void AddViewerCount(string sessionId)
        {
            lock (CurrentUserCountLockObj)
            {
                // Any exception, including a database failure while advancing the sequence, is
                // discarded, and the caller sees no error.
                try
                {
                    _CrrrentUserSessions.Add(sessionId);
                    // Runs even when the session id was already present, so the total counts
                    // calls, not distinct sessions.
                    AddHistoryCount();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 减少当前登陆者
        /// </summary>
        /// <param name="sessionId"></param>
        public static void DecViewerCount(string sessionId)
        {
            lock (CurrentUserCountLockObj)
            {
                try
                {
                    _CrrrentUserSessions.Remove(sessionId);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// 获取当前登录的用户数
        /// </summary>
        /// <returns></returns>
        public static int GetOnlineCount()
        {
            return _CrrrentUserSessions.Count;
        }

        private static void AddHistoryCount()
        {
            // Selecting the next value is what advances the sequence; the returned number is not
            // used.
            var sql = @"select " + new DatabaseHelper(AppUtils.CurrentContext).GetNextSequenceValueSql("HistoryUserCount") + "from dual";
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteScalar(sql);
        }

        public static int GetHistoryCount()
        {
            var sql = @"select " + new DatabaseHelper(AppUtils.CurrentContext).GetCurrentSequenceValueSql("HistoryUserCount") + "from dual";
            IDao dao = AppUtils.CurrentContext.Dao;
            try
            {
                return int.Parse((dao.ExecuteScalar(sql)).ToString());
            }
            catch (Exception)
            {
                // If reading the current value throws, the sequence is advanced once and read
                // again; a second failure reaches the caller. This recovery also adds one to the
                // total.
                AddHistoryCount();
            }
            return int.Parse((dao.ExecuteScalar(sql)).ToString());
        }

    }
}

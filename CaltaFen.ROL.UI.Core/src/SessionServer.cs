/*
 * Issues session ids and keeps a user-data dictionary per session in memory. Every access locks
 * the session table because several clients may call the object at once. A session lasts until
 * RelsaseSession removes it.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 会话服务：发放会话号并保存各会话的用户数据。
    /// </summary>
    public class SessionServer : MarshalByRefObject
    {
        private readonly Dictionary<String, Dictionary<String, Object>> _sessions = new Dictionary<String, Dictionary<String, Object>>();

        /// <summary>新建会话，返回会话号。</summary>
        public String NewSession()
        {
            // Format "N" gives 32 hexadecimal digits without hyphens.
            var sessionId = Guid.NewGuid().ToString("N");
            lock (_sessions)
            {
                _sessions.Add(sessionId, new Dictionary<String, Object>());
            }
            return sessionId;
        }

        /// <summary>会话是否存在。</summary>
        public Boolean Exists(String sessionId)
        {
            // A null id is answered without taking the lock; the engine relies on Exists(null)
            // being false.
            if (sessionId == null) return false;
            lock (_sessions)
            {
                return _sessions.ContainsKey(sessionId);
            }
        }

        /// <summary>取会话的用户数据，会话不存在时返回 null。</summary>
        public Dictionary<String, Object> GetUserData(String sessionId)
        {
            if (sessionId == null) return null;
            lock (_sessions)
            {
                Dictionary<String, Object> data;
                return _sessions.TryGetValue(sessionId, out data) ? data : null;
            }
        }

        /// <summary>释放会话。</summary>
        public void RelsaseSession(String sessionId)
        {
            // A null id or an unknown id does nothing.
            if (sessionId == null) return;
            lock (_sessions)
            {
                _sessions.Remove(sessionId);
            }
        }

        /// <summary>远程对象不过期。</summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}

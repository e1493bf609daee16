/*
 * Two interchangeable caches keep the entity and check-user dictionaries of a check query under a
 * string guid. CheckQueryCach uses one static, lock-guarded dictionary for the whole process,
 * while CheckQueryCachWithSession stores the entry in the caller's HttpSessionState. Both create a
 * CheckQueryInfo on the first Set for a guid and update one of its two fields on later Sets,
 * leaving the other field as it was. Get methods return null for an unknown guid, and ReleaseCach
 * drops the entry. CheckQueryCachManager.NewInstance picks the implementation from its flag and
 * session object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;

namespace CaltaFen.ROL.FmlRun.Common
{
    /// <summary>
    /// 公式检查查询条件缓存
    /// </summary>
    class CheckQueryCach : ICheckQueryCachOper
    {
        /// <summary>
        /// A static map shared by every request and user in the process, used only under its own
        /// lock. Entries stay until ReleaseCach is called for them.
        /// </summary>
        private static Dictionary<string, CheckQueryInfo> _instance;
        static CheckQueryCach()
        {
            _instance = new Dictionary<string, CheckQueryInfo>();
        }

        public void SetEntityInfos(string guid, Dictionary<string, string> entityInfos)
        {
            // Every method locks the same static dictionary, so concurrent requests cannot
            // interleave lookups and inserts.
            lock (_instance)
            {
                CheckQueryInfo queryInfo = null;
                if (!_instance.TryGetValue(guid, out queryInfo))
                {
                    queryInfo = new CheckQueryInfo();
                }
                // Only EntityInfos is replaced, so CheckUserInfos stored earlier for the same guid
                // is kept.
                queryInfo.EntityInfos = entityInfos;
                _instance[guid] = queryInfo;
            }
        }

        public Dictionary<string, string> GetEntityInfos(string guid)
        {
            lock (_instance)
            {
                CheckQueryInfo queryInfo = null;
                if (_instance.TryGetValue(guid, out queryInfo))
                {
                    // The stored dictionary instance itself is returned, so changes a caller makes
                    // to it are seen by later readers of this guid.
                    return queryInfo.EntityInfos;
                }
                return null;
            }
        }

        public string[] GetEntityKeys(string guid)
        {
            lock (_instance)
            {
                CheckQueryInfo queryInfo = null;
                if (_instance.TryGetValue(guid, out queryInfo))
                {
                    // Requires that SetEntityInfos stored a non-null dictionary for this guid. An
                    // entry created only by SetCheckUserInfos has null EntityInfos, and reading
                    // Keys on it throws.
                    return queryInfo.EntityInfos.Keys.ToArray();
                }
                return null;
            }
        }

        public void SetCheckUserInfos(string guid, Dictionary<string, string> userInfos)
        {
            lock (_instance)
            {
                CheckQueryInfo queryInfo = null;
                if (!_instance.TryGetValue(guid, out queryInfo))
                {
                    queryInfo = new CheckQueryInfo();
                }
                queryInfo.CheckUserInfos = userInfos;
                _instance[guid] = queryInfo;
            }
        }

        public Dictionary<string, string> GetCheckUserInfos(string guid)
        {
            lock (_instance)
            {
                CheckQueryInfo queryInfo = null;
                if (_instance.TryGetValue(guid, out queryInfo))
                {
                    return queryInfo.CheckUserInfos;
                }
                return null;
            }
        }

        public void ReleaseCach(string guid)
        {
            lock (_instance)
            {
                // Releasing an unknown guid does nothing.
                if (_instance.ContainsKey(guid))
                {
                    _instance.Remove(guid);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the same per-guid CheckQueryInfo in one user's session, so entries are visible only
    /// within that session.
    /// </summary>
    class CheckQueryCachWithSession : ICheckQueryCachOper
    {
        private HttpSessionState _sessionState;

        public CheckQueryCachWithSession(HttpSessionState sessionState)
        {
            this._sessionState = sessionState;
        }

        public void SetEntityInfos(string guid, Dictionary<string, string> entityInfos)
        {
            CheckQueryInfo queryInfo = null;
            if (this._sessionState[guid] != null)
            {
                // A session value under this key that is not a CheckQueryInfo gives null here and
                // is replaced by a new entry.
                queryInfo = this._sessionState[guid] as CheckQueryInfo;
            }
            if (queryInfo == null)
            {
                queryInfo = new CheckQueryInfo();
            }
            queryInfo.EntityInfos = entityInfos;
            // The entry is written back so that a newly created CheckQueryInfo is actually stored
            // in the session.
            this._sessionState[guid] = queryInfo;
        }

        public Dictionary<string, string> GetEntityInfos(string guid)
        {
            if (this._sessionState[guid] == null)
            {
                return null;
            }
            CheckQueryInfo queryInfo = this._sessionState[guid] as CheckQueryInfo;
            if (queryInfo == null)
            {
                return null;
            }
            return queryInfo.EntityInfos;
        }

        public string[] GetEntityKeys(string guid)
        {
            if (this._sessionState[guid] == null)
            {
                return null;
            }
            CheckQueryInfo queryInfo = this._sessionState[guid] as CheckQueryInfo;
            if (queryInfo == null)
            {
                return null;
            }
            // Same precondition as in CheckQueryCach: EntityInfos must have been set for this
            // guid.
            return queryInfo.EntityInfos.Keys.ToArray();
        }

        public void SetCheckUserInfos(string guid, Dictionary<string, string> userInfos)
        {
            CheckQueryInfo queryInfo = null;
            if (this._sessionState[guid] != null)
            {
                queryInfo = this._sessionState[guid] as CheckQueryInfo;
            }
            if (queryInfo == null)
            {
                queryInfo = new CheckQueryInfo();
            }
            queryInfo.CheckUserInfos = userInfos;
            this._sessionState[guid] = queryInfo;
        }

        public Dictionary<string, string> GetCheckUserInfos(string guid)
        {
            if (this._sessionState[guid] == null)
            {
                return null;
            }
            CheckQueryInfo queryInfo = this._sessionState[guid] as CheckQueryInfo;
            if (queryInfo == null)
            {
                return null;
            }
            return queryInfo.CheckUserInfos;
        }

        public void ReleaseCach(string guid)
        {
            if (this._sessionState[guid] != null)
            {
                this._sessionState.Remove(guid);
            }
        }
    }

    public class CheckQueryCachManager
    {
        /// <summary>
        /// When isSession is false, sessionObj is ignored and every returned object shares the one
        /// static map. When it is true, sessionObj must be an HttpSessionState, and any other
        /// value, null or not, throws NullReferenceException.
        /// </summary>
        public static ICheckQueryCachOper NewInstance(bool isSession, object sessionObj)
        {
            if (!isSession)
            {
                return new CheckQueryCach();
            }
            if (sessionObj is HttpSessionState)
            {
                return new CheckQueryCachWithSession((HttpSessionState)sessionObj);
            }
            throw new NullReferenceException("传入参数错误！");
        }
    }
}

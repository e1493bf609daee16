/*
 * Chooses a cache backend in its constructor by the same rules as
 * CheckQueryCachManager.NewInstance, the static process-wide map or the given session, and
 * forwards each Get and Set call to it. No release method is exposed here, so entries in the
 * static map stay until CheckQueryCach.ReleaseCach runs for the guid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace CaltaFen.ROL.FmlRun.Common
{
    /// <summary>
    /// 公式检查查询条件缓存
    /// </summary>
    public class CheckQueryCachStrategyFactory 
    {
        private ICheckQueryCachOper cachOper;

        public CheckQueryCachStrategyFactory(bool isSession,object sessionObj)
        {
            if (!isSession)
            {
                this.cachOper = new CheckQueryCach();
                return;
            }
            if (sessionObj is HttpSessionState)
            {
                this.cachOper =  new CheckQueryCachWithSession((HttpSessionState)sessionObj);
                return;
            }
            throw new NullReferenceException("传入参数错误！");
        }

        public void SetEntityInfos(string guid, Dictionary<string, string> entityInfos)
        {
            this.cachOper.SetEntityInfos(guid, entityInfos);
        }

        public Dictionary<string, string> GetEntityInfos(string guid)
        {
            return this.cachOper.GetEntityInfos(guid);
        }

        public string[] GetEntityKeys(string guid)
        {
            return this.cachOper.GetEntityKeys(guid);
        }

        public void SetCheckUserInfos(string guid, Dictionary<string, string> userInfos)
        {
            this.cachOper.SetCheckUserInfos(guid, userInfos);
        }

        public Dictionary<string, string> GetCheckUserInfos(string guid)
        {
            return this.cachOper.GetCheckUserInfos(guid);
        }
    }
}

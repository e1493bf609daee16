/*
 * A serializable record of one entity's state value, its server-submit eligibility, its last
 * submit time, and Server and RootKey.
 */
using System;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
     [Serializable()]
    public class StateItem
    {
        public int State { get; set; } //状态值

        public bool IsMsdSever { get; set; }//是否符合服务器提交条件
        public string LastMsdTime { get; set; }//上次提交时间
        public int Server { get; set; }
        public string RootKey { get; set; }

    }
}

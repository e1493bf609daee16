/*
 * Holds the two dictionaries that both caches store under one guid.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlRun.Common
{
    class CheckQueryInfo
    {
        public Dictionary<string, string> EntityInfos;

        public Dictionary<string, string> CheckUserInfos;
    }
}

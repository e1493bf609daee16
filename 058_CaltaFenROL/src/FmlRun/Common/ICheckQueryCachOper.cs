/*
 * Declares a cache of check-query data keyed by a guid string. It holds entity infos and check
 * user infos as string dictionaries, plus entity keys, and can release a guid's data.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.FmlRun.Common
{
    public interface ICheckQueryCachOper
    {
        void SetEntityInfos(string guid, Dictionary<string, string> entityInfos);

        Dictionary<string, string> GetEntityInfos(string guid);

        string[] GetEntityKeys(string guid);

        void SetCheckUserInfos(string guid, Dictionary<string, string> userInfos);

        Dictionary<string, string> GetCheckUserInfos(string guid);

        void ReleaseCach(string guid);
    }
}

/*
 * Keeps a process-wide map from version condition (task, data area, master keys) to the last
 * version id handed out. The constructor seeds the map with the stored maximum of every task
 * through VersionDataDao.GetMaxVersions, and GetNextVersion then advances it in memory without
 * reading the table again. Keys are built with "版本" cleared, so conditions that differ only in
 * their version value share one counter.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    internal class VersionIdManager
    {
        public VersionIdManager(IContext context)
        {
            VersionDataDao versionDataDao = new VersionDataDao(context);
            IRunTimeViewCtlWithAuthority ctrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            var tasks = ctrl.GetAllTaskDefinesWithoutProfile();
            List<VersionInfo> listViNull = new List<VersionInfo>();
            foreach (var task in tasks)
            {
                // Seeded keys carry the data area returned by GetDefaultArea. A later lookup
                // reuses the seeded counter only when its key, data area included, equals the
                // seeded one.
                var dic = versionDataDao.GetMaxVersions(task.ID, GetDefaultArea());
                foreach (KeyValuePair<VersionInfoCondition, int> keyValuePair in dic)
                {
                    if (!_versionDict.ContainsKey(keyValuePair.Key))
                    {
                        _versionDict.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            foreach (var versionInfo in listViNull)
            {
                if (!_versionDict.ContainsKey(versionInfo))
                {
                    _versionDict.Add(versionInfo, 1);
                }
                else
                {
                    _versionDict[versionInfo] = _versionDict[versionInfo] + 1;
                }
            }
        }

        private string GetDefaultArea()
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Returns 1 and stores it when no entry equals the key. Otherwise it increments the stored
        /// value and returns it, so a seeded maximum of 3 yields 4 and then 5.
        /// </summary>
        public static int GetNextVersion(IContext context, VersionInfoBase versionInfoBase)
        {
            NameValueSet masterNameValue = new NameValueSet(versionInfoBase.MasterKeys);
            DimensionSet ds = masterNameValue.GetDimensions();
            if (ds.Contains("版本"))
            {
                masterNameValue["版本"] = null;
            }
            var key = new VersionInfoCondition(versionInfoBase.TaskId, versionInfoBase.DataArea, masterNameValue);
            if (!_versionDict.ContainsKey(key))
            {
                _versionDict.Add(key, 1);
                return 1;
            }
            else
            {
                _versionDict[key] = _versionDict[key] + 1;
                return _versionDict[key];
            }
        }

        private static Dictionary<VersionInfoCondition, int> _versionDict = new Dictionary<VersionInfoCondition, int>();
    }
}

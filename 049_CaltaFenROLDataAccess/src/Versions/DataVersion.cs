/*
 * Represents a data version as one shared object per version id in the range 0 to 9999, with id 0
 * registered as DefaultVersion. GetVersion returns the cached instance for an id, or creates and
 * caches one under a lock. Each id therefore maps to a single object, so versions can be compared
 * by reference, as IsDefaultVersion does. IsSupportDataVersion is a process-wide switch.
 */
using System.Collections.Generic;
using System;

namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// 表当期和期初的数据版本，以及不同数据库产品可能有不同的实现。 
    /// </summary>
    public class DataVersion
    {
        /// <summary>
        /// 基础数据版本
        /// </summary>
        public static readonly DataVersion DefaultVersion;

        /// <summary>
        /// 当前版本支持历史数据
        /// </summary>
        public static bool IsSupportDataVersion = false;

        /// <summary>
        /// 版本最大值
        /// </summary>
        internal const int VersionMaxValue = 9999;

        /// <summary>
        /// Version 0 is created and cached here, so GetVersion(0) returns the same object as
        /// DefaultVersion.
        /// </summary>
        static DataVersion()
        {
            DefaultVersion = new DataVersion(0);
            _versionCollections = new Dictionary<int, DataVersion>(16);
            _versionCollections.Add(DefaultVersion.VersionId, DefaultVersion);
        }

        private static Dictionary<int, DataVersion> _versionCollections;

        /// <summary>
        /// 初始化数据版本对象，如果需要历史数据记录，版本号的值须大于零。
        /// </summary>
        /// <param name="versionId">数据版本</param>
        /// <exception cref="ArgumentException">版本值不合法时抛出</exception>
        private DataVersion(int versionId)
        {
            // Example: -1 or 10000 throws ArgumentException; because GetVersion constructs the
            // object before adding it, a rejected id is never cached.
            if (versionId < 0 || versionId > VersionMaxValue)
                throw new ArgumentException(string.Format("版本值【{0}】不合法。", versionId));

            VersionId = versionId;
        }

        /// <summary>
        /// 获取当前数据版本对象的版本值。 
        /// </summary>
        public int VersionId { get; private set; }

        /// <summary>
        /// 判断指定的数据版本是否为默认版本。
        /// </summary>
        /// <param name="dataVersion">数据版本</param>
        /// <returns>是或者否</returns>
        public static bool IsDefaultVersion(DataVersion dataVersion)
        {
            // Null is not treated as the default version; the check is by reference and relies on
            // GetVersion handing out one instance per id.
            if (dataVersion == null)
                return false;
            return dataVersion == DefaultVersion;
        }

        /// <summary>
        /// 返回一个指定的数据版本对象。
        /// </summary>
        /// <param name="versionId">版本值。</param>
        /// <returns>正确的数据版本。</returns>
        public static DataVersion GetVersion(int versionId)
        {
            DataVersion dataVersion;
            lock (_versionCollections)
            {
                if (!_versionCollections.TryGetValue(versionId, out dataVersion))
                {
                    dataVersion = new DataVersion(versionId);
                    _versionCollections.Add(versionId, dataVersion);
                }
            }

            return dataVersion;
        }
    }
}

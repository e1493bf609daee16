/*
 * Declares the version operations shared by data-access contracts: querying, deleting, copying and
 * backing up.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// A delete names its target by a condition plus a version id, while copy and backup return a
    /// bool.
    /// </summary>
    public interface IVersionDataAccessBase
    {
        /// <summary>
        /// 获取版本信息
        /// </summary>
        IList<VersionInfo> QueryVersions(VersionInfoCondition versionBase);

        /// <summary>
        /// 删除版本
        /// </summary>
        void DeleteVersion(VersionInfoCondition versionInfo, int versionId);

        /// <summary>
        /// 复制版本
        /// </summary>
        bool CopyVersion(VersionInfo sourVersionInfo, VersionInfo desVersionInfo);

        /// <summary>
        /// 备份版本
        /// </summary>
        bool BackUpVersion(VersionInfo versionInfos);
    }
}

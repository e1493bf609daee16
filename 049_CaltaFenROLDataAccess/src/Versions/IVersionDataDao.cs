/*
 * Declares version storage operations: querying, deleting and inserting versions, and reading
 * maximum version numbers.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// Shares query and delete signatures with IVersionDataAccessBase without extending it, and
    /// GetMaxVersions maps each condition to an int for one task and data area.
    /// </summary>
    public interface IVersionDataDao
    {
        /// <summary>
        /// 获取版本信息
        /// </summary>
        IList<VersionInfo> QueryVersions(VersionInfoCondition versionBase);


        /// <summary>
        /// 获取最大版本号
        /// </summary>
        Dictionary<VersionInfoCondition, int> GetMaxVersions(int taskId, string dataArea);

        /// <summary>
        /// 删除版本
        /// </summary>
        void DeleteVersion(VersionInfoCondition versionInfo, int versionId);

        /// <summary>
        /// 导入数据时，插入版本
        /// </summary>
        void InsertVersion(VersionInfo versionBase);
    }
}

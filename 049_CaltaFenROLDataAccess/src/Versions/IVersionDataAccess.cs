/*
 * Extends the base version contract with creation of a new version.
 */
namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// CreateVersion takes the base version details and returns a full VersionInfo.
    /// </summary>
    public interface IVersionDataAccess : IVersionDataAccessBase
    {  
        /// <summary>
        /// 新建版本
        /// </summary>
        VersionInfo CreateVersion(VersionInfoBase versionBase);

    }


}

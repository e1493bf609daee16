/*
 * Chooses which scheme and task access objects callers get. The scheme access is returned through
 * the base type, so callers use either variant the same way.
 */
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority.ServerAuthority;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess.Authority
{
    /// <summary>
    /// Jio方案与任务访问对象的工厂。
    /// </summary>
    public static class TaltalixAccessFactory
    {
        /// <summary>
        /// withServerAuthority为true时返回带服务器级别权限检查（只能操作本级方案）的访问对象。
        /// </summary>
        public static TaltalixSchemeAccess GetTaltalixSchemeAccess(bool withServerAuthority)
        {
            return withServerAuthority ? new TaltalixSchemeAccessWithServer() : new TaltalixSchemeAccess();
        }

        /// <summary>
        /// Task access always carries the server-level check, with no flag to turn it off.
        /// </summary>
        public static TaltalixTaskAccessWithServer GetTaltalixTaskAccess()
        {
            return new TaltalixTaskAccessWithServer();
        }
    }
}

/*
 * Hands out a new version data-access object and a new version comparer on each call, each built
 * from the supplied context, and keeps no state of its own.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Versions;

namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    /// <summary>
    /// 数据版本控制相关的提供类
    /// </summary>
    public class DataVersionProvider : IDataVersionProvider
    {
        #region IDataVersionProvider 成员

        /// <summary>
        /// 获取数据版本管理接口
        /// </summary>
        /// <returns></returns>
        public IVersionDataAccess NewVersionDataAccess(IContext context)
        {
            return new VersionDataAccess(context);
        }

        /// <summary>
        /// 获取版本比较接口
        /// </summary>
        /// <returns></returns>
        public IVersionCompare NewVersionCompare(IContext context)
        {
            return new VersionCompareImpl(context);
        }

        #endregion
    }
}

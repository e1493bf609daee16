using System;

namespace CaltaFen.ROL.CS.Cache.Common
{
    /// <summary>
    /// 缓存的基础
    /// </summary>
    public interface ICacheBase
    {
        /// <summary>
        /// 压入缓存开关
        /// </summary>
        bool CacheOn { get; set; }
        /// <summary>
        /// 缓存滑动有效时间
        /// </summary>
        TimeSpan SlidingExpiration { get; set; }

        /// <summary>
        /// 清除缓存
        /// </summary>
        void ClearCache();
    }
    /// <summary>
    /// 缓存接口
    /// </summary>
    public interface ICache : ICacheBase
    {
        /// <summary>
        /// 设置数据提供者
        /// </summary>
        /// <param name="provider"></param>
        void SetDataProvider(IDataProvider provider);
    }
}

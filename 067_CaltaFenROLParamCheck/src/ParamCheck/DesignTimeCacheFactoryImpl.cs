/*
 * Hands every caller one shared design-time cache, built on first request and replaced on reset.
 * The static field and lock belong to the type, so all factory instances share the same cache. A
 * request for a non-design-time cache throws before the lock is taken.
 */
using System;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    /// <summary>
    /// 设计时缓存的工厂：每种缓存建一次，重置时重建。运行时参数的缓存不由此处提供。
    /// </summary>
    public class DesignTimeCacheFactoryImpl : IDesignTimeCacheFactory
    {
        private static DesignTimeCache _cache;
        private static readonly object Lock = new object();

        public IDesignTimeCache CreateDesignTimeCache(bool designTimeCaches)
        {
            CheckDesignTime(designTimeCaches);
            lock (Lock)
            {
                // The null check runs under the lock, so threads racing on the first call still
                // build only one cache.
                return _cache ?? (_cache = new DesignTimeCache());
            }
        }

        public IDesignTimeCache ResetDesignTimeCache(bool designTimeCaches)
        {
            CheckDesignTime(designTimeCaches);
            lock (Lock)
            {
                return _cache = new DesignTimeCache();
            }
        }

        private static void CheckDesignTime(bool designTimeCaches)
        {
            if (!designTimeCaches)
                throw new NotSupportedException("只提供设计时参数缓存");
        }
    }
}

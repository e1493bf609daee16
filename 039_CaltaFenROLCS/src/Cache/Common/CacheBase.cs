namespace CaltaFen.ROL.CS.Cache.Common
{
    /// <summary>
    /// Base for every named cache; CacheCenter registers and finds caches by CacheName.
    /// </summary>
    public abstract class CacheBase
    {
        public string CacheName { get; set; }

        public abstract void ClearCache();
    }
}

using System;

namespace CaltaFen.Framework.Cache
{
    /// <summary>
    /// Handed to the callback of a CacheMgr entry when the entry expires.
    /// </summary>
    public class CacheDisposeArgs : EventArgs
    {
    }
}

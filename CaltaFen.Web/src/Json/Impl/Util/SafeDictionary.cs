using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>
    /// A dictionary that many threads read and fill: reads share a lock, a missing value is made
    /// once by the given creator under the write lock (a null result is kept too, so it is not made
    /// again). AddWithoutLock fills it before anyone else can see it (in a static constructor).
    /// </summary>
    internal sealed class SafeDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        internal bool TryGetValue(TKey key, out TValue value)
        {
            _lock.EnterReadLock();
            try
            {
                return _items.TryGetValue(key, out value);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>The value of the key; made by creator and kept when there is none yet.</summary>
        internal TValue GetValue(TKey key, Func<TKey, TValue> creator)
        {
            TValue value;
            if (TryGetValue(key, out value))
            {
                return value;
            }
            _lock.EnterWriteLock();
            try
            {
                if (!_items.TryGetValue(key, out value))
                {
                    value = creator(key);
                    _items.Add(key, value);
                }
                return value;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        internal void AddWithoutLock(TKey key, TValue value)
        {
            _items.Add(key, value);
        }
    }
}

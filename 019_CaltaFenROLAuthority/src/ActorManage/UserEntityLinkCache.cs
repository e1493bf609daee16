/*
 * Caches, per user key, the list of linked entity keys, loading each user's list from
 * UserEntityLinkDao on first read. One ReaderWriterLockSlim guards the table. Reads try a plain
 * read lock first and, on a miss, move to an upgradeable lock to load and store the list. Insert
 * and delete only adjust users already cached; an uncached user picks up DAO data on its next
 * load. EntityDeleted, CopyEntityLink and ClearCache act on every cached list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Authority.ActorDao;
using System.Threading;

namespace CaltaFen.ROL.Authority.ActorManage
{
    class UserEntityLinkCache
    {
        private readonly UserEntityLinkDao _userEntityLinkLoader;

        /// <summary>
        /// Keys are int user keys and values are List&lt;string&gt;. A missing key means the user
        /// has not been loaded yet, while an empty list means it was loaded and has no links.
        /// </summary>
        private readonly Hashtable _userEntityLinks = new Hashtable();

        /// <summary>
        /// Every method pairs each Enter with an Exit in finally, and only takes the write lock
        /// while holding the upgradeable lock. That is the one nested pattern the lock allows under
        /// its default no-recursion policy.
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLock = new ReaderWriterLockSlim();

        public UserEntityLinkCache(UserEntityLinkDao userEntityLinkDao)
        {
            _userEntityLinkLoader = userEntityLinkDao;
        }

        /// <summary>
        /// Users not yet cached are skipped. An entity already in the list is not added twice. The
        /// method always returns true.
        /// </summary>
        public bool InsertUserLink(int userKey, string entityKey)
        {
            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                var entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks != null && !entityLinks.Contains(entityKey))
                {
                    _readerWriterLock.EnterWriteLock();
                    try
                    {
                        entityLinks.Add(entityKey);
                    }
                    finally
                    {
                        _readerWriterLock.ExitWriteLock();
                    }
                }
                return true;
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Users not yet cached, and entities not in the list, are left alone. The method always
        /// returns true.
        /// </summary>
        public bool DeleteUserLink(int userKey, string entityKey)
        {
            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                var entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks != null && entityLinks.Contains(entityKey))
                {
                    _readerWriterLock.EnterWriteLock();
                    try
                    {
                        entityLinks.Remove(entityKey);
                    }
                    finally
                    {
                        _readerWriterLock.ExitWriteLock();
                    }
                }
                return true;
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// On the fast path, the return inside try still releases the read lock in finally. On a
        /// miss, the lookup is repeated under the upgradeable lock because another thread may have
        /// loaded the list in between. The DAO load runs while that lock is held, so readers
        /// continue while other loaders and writers wait. Entries already present in entitysKey are
        /// not added again.
        /// </summary>
        public void GetUserLinkedEntitysKey(int userKey, IList entitysKey)
        {
            List<string> entityLinks = null;

            _readerWriterLock.EnterReadLock();
            try
            {
                entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks != null)
                {
                    foreach (string st in entityLinks)
                    {
                        if (!entitysKey.Contains(st))
                        {
                            entitysKey.Add(st);
                        }
                    }
                    return;
                }
            }
            finally
            {
                _readerWriterLock.ExitReadLock();
            }

            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks == null)
                {
                    entityLinks = LoadActorCache(userKey);
                    _readerWriterLock.EnterWriteLock();
                    try
                    {
                        _userEntityLinks[userKey] = entityLinks;
                    }
                    finally
                    {
                        _readerWriterLock.ExitWriteLock();
                    }
                }

                foreach (string st in entityLinks)
                {
                    if (!entitysKey.Contains(st))
                    {
                        entitysKey.Add(st);
                    }
                }
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Dropping the entry makes the next read reload from the DAO. The method always returns
        /// true.
        /// </summary>
        public bool UserDeleted(int userKey)
        {
            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                if (_userEntityLinks.Contains(userKey))
                {
                    _readerWriterLock.EnterWriteLock();
                    try
                    {
                        _userEntityLinks.Remove(userKey);
                    }
                    finally
                    {
                        _readerWriterLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }

            return true;
        }

        /// <summary>
        /// The write lock is taken directly because every cached list may change. Only list
        /// contents change, not the table, so enumerating the table stays valid. Removing a key a
        /// list does not hold does nothing.
        /// </summary>
        public bool EntityDeleted(string entityKey)
        {
            _readerWriterLock.EnterWriteLock();
            try
            {
                IDictionaryEnumerator etor = _userEntityLinks.GetEnumerator();
                while (etor.MoveNext())
                {
                    var entityLinks = (List<string>)etor.Value;
                    entityLinks.Remove(entityKey);
                }

                return true;
            }
            finally
            {
                _readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// This uses the same two-phase lookup as GetUserLinkedEntitysKey, so a miss loads the
        /// user's list and then answers from it.
        /// </summary>
        public bool ExistLink(int userKey, string entityKey)
        {
            List<string> entityLinks = null;
            _readerWriterLock.EnterReadLock();
            try
            {
                entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks != null)
                {
                    return entityLinks.Contains(entityKey);
                }
            }
            finally
            {
                _readerWriterLock.ExitReadLock();
            }

            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                entityLinks = (List<string>)_userEntityLinks[userKey];
                if (entityLinks == null)
                {
                    entityLinks = LoadActorCache(userKey);
                    _readerWriterLock.EnterWriteLock();
                    try
                    {
                        _userEntityLinks[userKey] = entityLinks;
                    }
                    finally
                    {
                        _readerWriterLock.ExitWriteLock();
                    }
                }
                return entityLinks.Contains(entityKey);
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Every cached user linked to sourceEntityKey gains objectEntityKey, and uncached users
        /// are untouched. The table is walked under the upgradeable lock, since only list contents
        /// change. The condition is checked again under the write lock before adding.
        /// </summary>
        public void CopyEntityLink(string objectEntityKey, string sourceEntityKey)
        {
            _readerWriterLock.EnterUpgradeableReadLock();
            try
            {
                IEnumerator etor = _userEntityLinks.Values.GetEnumerator();
                while (etor.MoveNext())
                {
                    var entityLinks = (List<string>)etor.Current;
                    if (entityLinks.Contains(sourceEntityKey) && !entityLinks.Contains(objectEntityKey))
                    {
                        _readerWriterLock.EnterWriteLock();
                        try
                        {
                            if (entityLinks.Contains(sourceEntityKey) && !entityLinks.Contains(objectEntityKey))
                            {
                                entityLinks.Add(objectEntityKey);
                            }
                        }
                        finally
                        {
                            _readerWriterLock.ExitWriteLock();
                        }
                    }
                }
            }
            finally
            {
                _readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// After clearing, every user reloads from the DAO on its next read.
        /// </summary>
        public void ClearCache()
        {
            _readerWriterLock.EnterWriteLock();
            try
            {
                _userEntityLinks.Clear();
            }
            finally
            {
                _readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// This is always called while the upgradeable lock is held, so two threads never load at
        /// the same moment.
        /// </summary>
        private List<string> LoadActorCache(int actorKey)
        {
            var entityKeys = new List<string>();
            _userEntityLinkLoader.getUserLinkedEntitysKey(actorKey, entityKeys);
            return entityKeys;
        }
    }
}

/*
 * Keeps an in-memory tree built from a date-versioned entity view and answers which resources
 * belong to which condition group on a date or over a date range. DoLoadCache reads every version
 * of every row once. It creates one ResourceInfo node per resource key and files each row as a
 * DateVersionWithParent in that node's SortedVersionInfo, pointing to the row's parent node for
 * that period. isMatching and getMatchingConditionGroups walk parent links upward, and
 * getMatchingResources walks Children lists downward. Queries load the cache on first use under a
 * static lock, and each change notification clears it so the next query reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.expression.common;
using com.miletra.xlib.utils;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority {
    /// <summary>
    /// 基于多版本实体的资源条件链接关系缓存
    /// </summary>
    /// <remarks>
    /// 职责：
    /// * 查询资源授权条件集合、查询条件集合下的资源集合
    /// * 判定授权条件集合与资源是否匹配
    /// * 缓存维护
    /// </remarks>
    internal class VersionedEntityResourceLinksCacheConditonal : IVersionResourceLinksCacheConditonal {
        #region 常量
        /// <summary>
        /// 所有资源的条件组键值
        /// </summary>
        private object _allResKey;
        #endregion

        #region 缓存
        /// <summary>
        /// 缓存的读写锁
        /// </summary>
        private static readonly ReaderWriterLockSlim CacheLock = new ReaderWriterLockSlim();

        /// <summary>
        /// 缓存是否已加载
        /// </summary>
        private volatile bool _loaded = false;

        /// <summary>
        /// 资源信息的缓存对象
        /// </summary>
        /// <remarks>
        /// * 键为资源键（对应实体键）
        /// * 值为资源信息对象
        /// </remarks>
        private Dictionary<object, ResourceInfo> _resourceCache;

        /// <summary>
        /// 条件键的资源信息的缓存对象
        /// </summary>
        /// <remarks>
        /// * 键为资源虚拟条件组键（对应实体键）
        /// * 值为资源信息对象
        /// </remarks>
        private Dictionary<object, ResourceInfo> _conditionGroupCache;

        /// <summary>
        /// 实体视图标识
        /// </summary>
        private readonly int _entityViewId;
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化多版本实体的资源条件链接关系缓存的新实例
        /// </summary>
        /// <param name="entityViewId">实体视图标识</param>
        public VersionedEntityResourceLinksCacheConditonal(int entityViewId) {
            // Only the view id is kept here; no data is read until the first query calls
            // LoadCache. The lock used by loading, clearing and querying is static, so it is
            // shared by every instance of this class: a load in one instance also blocks readers
            // of all the others.
            _entityViewId = entityViewId;
        } 
        #endregion

        #region 加载缓存
        /// <summary>
        /// 加载所有授权资源
        /// </summary>
        private void LoadCache() {
            // Unlocked fast path. Because _loaded is volatile, a true value written by another
            // thread is seen here without taking the lock.
            if (_loaded) {
                return;
            }

            // Only one thread at a time can hold the upgradeable lock, so concurrent first callers
            // queue here. Whichever thread comes second finds _loaded already true on the second
            // check and returns without reading the table again.
            CacheLock.EnterUpgradeableReadLock();
            try {
                // 检查是否已经加载（可升级锁，则没有并发BUG）
                if (_loaded) {
                    return;
                }

                // The write lock waits until every reader has left, so no query sees half-built
                // dictionaries. _loaded is set only after DoLoadCache returns, so an exception
                // during loading leaves the cache marked unloaded and the next query tries again.
                CacheLock.EnterWriteLock();
                try {
                    DoLoadCache();

                    // 加载完成，标记为已经加载
                    _loaded = true;
                } finally {
                    CacheLock.ExitWriteLock();
                }
            } finally {
                CacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 加载缓存（内部使用）
        /// </summary>
        private void DoLoadCache() {
            // Both indices stay -1 unless GetEntityTable added the SYS_VER_BEGIN and SYS_VER_END
            // columns; below they decide whether a row's version dates come from those columns or
            // from the row's own properties.
            int versionBeginDateFieldIndex;
            int versionEndDateFieldIndex;

            // 1、读取数据
            using (IEntityTable entityTable = GetEntityTable(out versionBeginDateFieldIndex, out versionEndDateFieldIndex)) {
                // 1.5、实体数据表为空：创建空的缓存即可
                if (entityTable.Count == 0) {
                    // With no rows, both dictionaries are created empty so later lookups still
                    // work. _allResKey keeps whatever value it already had, which is null if no
                    // load with rows has run.
                    _resourceCache = new Dictionary<object, ResourceInfo>();
                    _conditionGroupCache = new Dictionary<object, ResourceInfo>();
                    return;
                }

                // 所有资源的条件组键值与实体键的类型保持一致
                if (entityTable[0].EntityKey is int) {
                    // The type of the first row's entity key decides the type of the all-resources
                    // key, so Equals against a group key of the same type can succeed; integer
                    // keys give int.MaxValue.
                    _allResKey = int.MaxValue;
                } else {
                    _allResKey = "vg__all";
                }

                // * 准备一张资源的依赖表，以保证下面读取资源的速度
                var resourceParentKeysTemp = new Dictionary<object, object>(entityTable.Count);   // <资源键, 资源的上级条件资源键>
                // Maps each row's entity key to its resource key, so a row's ParentEntityKey can
                // be turned into the parent's resource key with one lookup. If two rows share an
                // entity key, the later row's resource key wins.
                for (int i = 0, c = entityTable.Count; i < c; ++i) {
                    resourceParentKeysTemp[entityTable[i].EntityKey] = entityTable[i].ResKey;
                }

                // ** 缓存内按资源键组织的资源对象
                _resourceCache = new Dictionary<object, ResourceInfo>();

                // One pass over all rows. Each row adds one version to its resource's node and,
                // when a parent is found, links that version and the node to the parent node.
                for (int i = 0, c = entityTable.Count; i < c; ++i) {
                    IDataRow entity = entityTable[i];

                    // 2、获取数据
                    // * 准备数据：基本信息（含父资源信息）
                    if (entity.EntityKey.Equals(entity.ParentEntityKey)) {
                        throw new AuthorityException("实体数据循环依赖：上级代码指向了自身。");
                    }
                    DateTime versionBeginDate;
                    // When the end-date column was added, both dates are read as text from the
                    // added columns. A row with either value empty is skipped entirely, adding no
                    // node or version. DateTime.Parse throws FormatException on text it cannot
                    // read, which aborts the load.
                    if (versionEndDateFieldIndex >= 0) {
                        string versionBegin = entity.GetAsString(versionBeginDateFieldIndex);
                        if (string.IsNullOrEmpty(versionBegin)) {
                            continue;
                        }
                        versionBeginDate = DateTime.Parse(versionBegin);
                    } else {
                        versionBeginDate = entity.VersionBeginDate;
                    }
                    DateTime versionEndDate;
                    if (versionEndDateFieldIndex >= 0) {
                        string versionEnd = entity.GetAsString(versionEndDateFieldIndex);
                        if (string.IsNullOrEmpty(versionEnd)) {
                            continue;
                        }
                        versionEndDate = DateTime.Parse(versionEnd);
                    } else {
                        versionEndDate = entity.VersionEndDate;
                    }
                    // The constructor throws AuthorityException unless begin is before end, and
                    // then keeps only the date parts, so any time of day is dropped.
                    var dateVersionWithParent = new DateVersionWithParent(
                        versionBeginDate,
                        versionEndDate
                        );
                    object resKey = entity.ResKey;
                    object resParentConditionGroupKey = null;
                    if (entity.ParentEntityKey != null) {
                        // The value found is the parent's resource key, not its entity key. A
                        // ParentEntityKey that matches no row leaves it null, so this version
                        // becomes a root with no parent.
                        resourceParentKeysTemp.TryGetValue(entity.ParentEntityKey, out resParentConditionGroupKey);
                    }

                    // 3、写入数据（准备资源信息节点的对象和内容）
                    ResourceInfo resourceInfo;
                    // Several rows with the same resource key become several versions of one node.
                    // A null resource key fails here with the dictionary's ArgumentNullException.
                    // InsertDateVersion, called next, throws if the new version overlaps an
                    // existing one, which aborts the whole load.
                    if (!_resourceCache.TryGetValue(resKey, out resourceInfo)) {
                        resourceInfo = new ResourceInfo(resKey);

                        // 将节点存入资源索引
                        _resourceCache.Add(resKey, resourceInfo);
                    }

                    // * 设置节点的版本时间对象
                    resourceInfo.InsertDateVersion(dateVersionWithParent);

                    if (resParentConditionGroupKey == null) {
                        // * 设置节点的父节点
                        dateVersionWithParent.Parent = null;
                    } else {
                        ResourceInfo parentResourceInfo;
                        // The parent node may be created here before its own row is reached; its
                        // versions are added when that row is processed. If that row is later
                        // skipped for empty dates, the node stays without versions and never
                        // counts as effective.
                        if (!_resourceCache.TryGetValue(resParentConditionGroupKey, out parentResourceInfo)) {
                            parentResourceInfo = new ResourceInfo(resParentConditionGroupKey);

                            // 将节点存入资源索引
                            _resourceCache.Add(resParentConditionGroupKey, parentResourceInfo);
                        }

                        // 附加版本对象的父节点
                        dateVersionWithParent.Parent = parentResourceInfo;

                        // * 设置父节点的子节点列表中出现了本节点
                        var children = parentResourceInfo.Children;
                        // Children holds each child once, however many versions it has, even
                        // though different versions may name different parents. A node can
                        // therefore sit in several parents' lists, which is why GetChildren
                        // rechecks the version's parent.
                        if (children == null) {
                            // 找不到子节点列表，说明是第一次被探索到，则建立子节点列表
                            children = new List<ResourceInfo>();    // 所有访问都在开始或者结束的调用中加锁，所以无需并发的集合

                            children.Add(resourceInfo); // 节点加入到父节点的子节点列表
                            parentResourceInfo.Children = children;    // 附加子节点列表到父节点
                        } else {
                            // 已经有子节点列表，判断本节点是否已经存在于列表中
                            bool addChild = true;
                            // A linear scan from the end, comparing resource keys, keeps
                            // duplicates out; its cost grows with the number of children already
                            // under the parent.
                            for (int j = children.Count - 1; j >= 0; --j) {
                                if (children[j].ResKey.Equals(resourceInfo.ResKey)) {
                                    addChild = false;
                                    break;
                                }
                            }

                            if (addChild) {
                                // 本节点未附加到子节点列表中，可以追加
                                children.Add(resourceInfo);
                            }
                        }
                    }
                }   // for (int i = 0, c = entityTable.Count; i < c; ++i) {
            }

            // 5、条件资源的缓存索引
            _conditionGroupCache = new Dictionary<object, ResourceInfo>(_resourceCache.Count);
            // Second index, keyed by each node's virtual condition-group key, built once all nodes
            // exist and after the table has been disposed. Dictionary.Add throws ArgumentException
            // if two resource keys produce the same virtual key.
            foreach (ResourceInfo resourceInfo in _resourceCache.Values) {
                _conditionGroupCache.Add(resourceInfo.ResKeyAsConditionGroup, resourceInfo);
            }
        }
        #endregion
        #region 清空缓存
        /// <summary>
        /// 清空所有授权资源
        /// </summary>
        private void ClearCache() {
            // Same double-checked locking as LoadCache, but it empties the dictionaries and sets
            // _loaded to false, so the next query rebuilds everything from the database.
            if (!_loaded) {
                return;
            }

            CacheLock.EnterUpgradeableReadLock();
            try {
                // 检查是否已经加载（可升级锁，则没有并发BUG）
                if (!_loaded) {
                    return;
                }

                CacheLock.EnterWriteLock();
                try {
                    DoClearCache();

                    // 清空完成，标记为未加载
                    _loaded = false;
                } finally {
                    CacheLock.ExitWriteLock();
                }
            } finally {
                CacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 清空缓存（内部使用）
        /// </summary>
        private void DoClearCache() {
            // The dictionaries are emptied rather than set to null; DoLoadCache later replaces
            // them with new instances. _allResKey is left unchanged.
            if (_resourceCache != null) {
                _resourceCache.Clear();
            }

            if (_conditionGroupCache != null) {
                _conditionGroupCache.Clear();
            }
        }
        #endregion
        #region 构建缓存
        /// <summary>
        /// 获取实体数据表
        /// </summary>
        /// <param name="versionBeginDateFieldIndex">返回版本开始时间的字段索引</param>
        /// <param name="versionEndDateFieldIndex">返回版本结束时间的字段索引</param>
        /// <returns>实体数据表</returns>
        private IEntityTable GetEntityTable(out int versionBeginDateFieldIndex, out int versionEndDateFieldIndex) {
            // -1 means the column was not added; DoLoadCache then uses the row's VersionBeginDate
            // and VersionEndDate instead.
            versionBeginDateFieldIndex = versionEndDateFieldIndex = -1;

            IContext context = AppUtils.CurrentContext;
            EntityViewDefine ev = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(_entityViewId);

            // 构建查询对象
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new NameValueSet(); // 显式指明主键为空
            query.LoadMode = EntityLoadMode.Partial;
            query.FilterRowByAuthority = false; // 实体数据没必要进行数据权限控制
            query.EntityView = ev;
            query.QueryVersionDate = TableDefine.AllVersionsDate; // 读取全数据：包含所有版本数据
            // * 添加版本起始时间和结束时间条件（因为不一定总有这两个字段）
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine mainTable = runtimeController.QueryTableDefine(ev.TableID);
            TableDefine firstDateVersionTable;
            // The main table must be date-versioned either itself or through the table returned in
            // firstDateVersionTable; otherwise NotSupportedException is thrown, so this cache only
            // serves versioned entity views.
            if (!DataAuthority.TableIsFurtherSurportDateVersion(mainTable, out firstDateVersionTable)) {
                throw new NotSupportedException("多版本实体链接关系类中出现了不支持多版本的实体！");
            }
            // When the versioned table is not the main table, its SYS_VER_BEGIN and SYS_VER_END
            // fields are added as extra columns and their column indices are returned. A field
            // that is missing leaves its index at -1.
            bool checkExsitsVersionDateField = mainTable.ID != firstDateVersionTable.ID;
            ICollection<FieldDefine> fields;
            if (checkExsitsVersionDateField) {
                fields = runtimeController.GetAllFieldsInTable(firstDateVersionTable.ID);
                foreach (FieldDefine fieldDefine in fields) {
                    if (fieldDefine.FieldName == "SYS_VER_BEGIN") {
                        versionBeginDateFieldIndex = query.AddColumn(fieldDefine);
                    } else if (fieldDefine.FieldName == "SYS_VER_END") {
                        versionEndDateFieldIndex = query.AddColumn(fieldDefine);
                    }
                }
            }

            // The reader is returned open; the using block in DoLoadCache disposes it.
            return query.ExecuteReader(context);
        } 
        #endregion

        #region 链接关系查询
        #region 判断资源与条件组是否匹配
        /// <summary>
        /// 判断资源与条件组是否匹配
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <param name="date">日期</param>
        /// <returns>如果资源属于条件组则返回 true，否则返回 false</returns>
        public bool isMatching(object resourceKey, object conditionGroupKey, DateTime date) {
            // Version bounds are stored as dates, so the query date is truncated the same way and
            // any time on one day gives the same answer. CheckDate throws for dates beyond
            // DateVersionMaxValue except DateVersionForAll.
            date = date.Date;   // 去除时分秒后的日期
            CheckDate(date);

            // Loading happens before the read lock is taken. A ReaderWriterLockSlim with default
            // settings throws LockRecursionException if a thread holding a read lock asks for the
            // upgradeable lock that LoadCache uses.
            if (!_loaded) {
                LoadCache();
            }

            // Every lookup runs under the shared read lock: many queries can run together, but
            // none runs while a load or clear holds the write lock.
            CacheLock.EnterReadLock();
            try {
                ResourceInfo resourceInfo;
                if (!_resourceCache.TryGetValue(resourceKey, out resourceInfo)) {
                    return false;   // 无授权，返回
                }

                // Gets the version whose range [VersionBegin, VersionEnd) contains the date. For
                // DateVersionForAll this is the version with the latest begin.
                DateVersionWithParent dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(date);
                if (dateVersionWithParent == null) {
                    return false;   // 节点在缓存中，但未在指定日期内有影响，返回
                }

                // 条件组为所有资源的条件组，就直接返回
                if (conditionGroupKey.Equals(_allResKey)) {
                    // The all-resources group matches any resource that is effective on the date;
                    // its parents are not examined.
                    return true;
                }

                // Walks up from the resource's parent for this date. Each ancestor must itself
                // have a version on the date, and the walk follows that version's parent. Example:
                // C under B under A, all effective, asked for A's virtual key, visits B (no match)
                // then A and returns true. If B has no version on the date, the result is false.
                // The resource's own virtual key is never compared, so a resource never matches
                // its own group.
                resourceInfo = dateVersionWithParent.Parent;
                while (resourceInfo != null) {   // 非根节点
                    dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(date);
                    if (dateVersionWithParent == null) {
                        return false;   // 节点在缓存中，但未在指定日期内有影响，返回
                    }

                    // (执行到这里，说明命中了一个资源信息节点)
                    if (resourceInfo.ResKeyAsConditionGroup.Equals(conditionGroupKey)) {
                        return true;   // 资源在条件组内，返回
                    }

                    resourceInfo = dateVersionWithParent.Parent;
                }

                return false;
            } finally {
                CacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 判断资源与条件组是否匹配
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <param name="fromDate">开始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <returns>如果资源属于条件组则返回 true，否则返回 false</returns>
        public bool isMatching(object resourceKey, object conditionGroupKey, DateTime fromDate, DateTime toDate) {
            fromDate = fromDate.Date;   // 去除时分秒后的日期
            toDate = toDate.Date;       // 去除时分秒后的日期
            CheckDate(fromDate, toDate);

            if (!_loaded) {
                LoadCache();
            }

            CacheLock.EnterReadLock();
            try {
                ResourceInfo resourceInfo;
                if (!_resourceCache.TryGetValue(resourceKey, out resourceInfo)) {
                    return false;   // 无授权，返回
                }

                // For a range, the chosen version is the latest-beginning one with VersionBegin
                // before toDate and VersionEnd after fromDate. Each ancestor is checked with its
                // own latest overlapping version, which need not cover the same days as the
                // child's.
                DateVersionWithParent dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(fromDate, toDate);
                if (dateVersionWithParent == null) {
                    return false;   // 节点在缓存中，但未在指定日期内有影响，返回
                }

                // 条件组为所有资源的条件组，就直接返回
                if (conditionGroupKey.Equals(_allResKey)) {
                    return true;
                }

                resourceInfo = dateVersionWithParent.Parent;
                while (resourceInfo != null) {   // 非根节点
                    dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(fromDate, toDate);
                    if (dateVersionWithParent == null) {
                        return false;   // 节点在缓存中，但未在指定日期内有影响，返回
                    }

                    // (执行到这里，说明命中了一个资源信息节点)
                    if (resourceInfo.ResKeyAsConditionGroup.Equals(conditionGroupKey)) {
                        return true;   // 资源在条件组内，返回
                    }

                    resourceInfo = dateVersionWithParent.Parent;
                }

                return false;
            } finally {
                CacheLock.ExitReadLock();
            }
        }
        #endregion
        #region 获取指定条件组的资源集合
        /// <summary>
        /// 获取指定条件组的资源集合
        /// </summary>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <param name="resourcesKey">存放满足条件资源的容器</param>
        /// <param name="date">日期</param>
        public void getMatchingResources(object conditionGroupKey, IList resourcesKey, DateTime date) {
            date = date.Date;   // 去除时分秒后的日期
            CheckDate(date);

            if (!_loaded) {
                LoadCache();
            }

            CacheLock.EnterReadLock();
            try {
                // 1、所有资源匹配
                if (conditionGroupKey.Equals(_allResKey)) {
                    // Collects every cached node with a version containing the date, including
                    // nodes that appear only as parents; nodes without versions are left out. Keys
                    // are appended to the caller's list, which is not cleared first.
                    foreach (ResourceInfo resourceInfo in _resourceCache.Values) {
                        // 日期判断
                        if (!resourceInfo.IsEffectAt(date)) {
                            continue;
                        }

                        resourcesKey.Add(resourceInfo.ResKey);
                    }
                    return;
                }

                // 2、部分资源匹配
                ResourceInfo conditionGroupResource;
                // Other groups are looked up by virtual key. An unknown key, or a group node with
                // no version on the date, adds nothing.
                if (!_conditionGroupCache.TryGetValue(conditionGroupKey, out conditionGroupResource)) {
                    return; // 未授权的条件资源键
                }

                // 日期判断
                if (!conditionGroupResource.IsEffectAt(date)) {
                    return;
                }

                // 从条件资源的子结点中获取资源
                GetChildren(conditionGroupResource, conditionGroupKey, resourcesKey,
                    date);
            } finally {
                CacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取指定条件组的资源集合
        /// </summary>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <param name="resourcesKey">存放满足条件资源的容器</param>
        /// <param name="fromDate">开始日期</param>
        /// <param name="toDate">结束日期</param>
        public void getMatchingResources(object conditionGroupKey, IList resourcesKey, DateTime fromDate, DateTime toDate) {
            fromDate = fromDate.Date;   // 去除时分秒后的日期
            toDate = toDate.Date;   // 去除时分秒后的日期
            CheckDate(fromDate, toDate);

            if (!_loaded) {
                LoadCache();
            }

            CacheLock.EnterReadLock();
            try {
                // 1、所有资源匹配
                if (conditionGroupKey.Equals(_allResKey)) {
                    foreach (ResourceInfo resourceInfo in _resourceCache.Values) {
                        // 日期判断
                        if (!resourceInfo.IsEffectAt(fromDate, toDate)) {
                            continue;
                        }

                        resourcesKey.Add(resourceInfo.ResKey);
                    }
                    return;
                }

                // 2、部分资源匹配
                ResourceInfo conditionGroupResource;
                if (!_conditionGroupCache.TryGetValue(conditionGroupKey, out conditionGroupResource)) {
                    return; // 未授权的条件资源键
                }

                // 日期判断
                if (!conditionGroupResource.IsEffectAt(fromDate, toDate)) {
                    return;
                }

                // 从条件资源的子结点中获取资源
                GetChildren(conditionGroupResource, conditionGroupKey, resourcesKey,
                    fromDate, toDate);
            } finally {
                CacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取子结点
        /// </summary>
        /// <param name="resourceInfo">资源节点对象</param>
        /// <param name="parentConditionResKey">父资源虚拟的条件组资源键</param>
        /// <param name="resourcesKey">存放子节点键的容器</param>
        /// <param name="fromDate">开始日期</param>
        /// <param name="toDate">结束日期</param>
        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        private static void GetChildren(ResourceInfo resourceInfo, object parentConditionResKey, IList resourcesKey,
            DateTime fromDate, DateTime toDate) {
            // Depth-first walk. Each child is kept only if its version for the period names the
            // expanded node as parent, because Children lists every node that was under this
            // parent in any version. A kept child is then expanded with its own virtual key, so
            // the result lists all descendants, each parent before its children, but never the
            // group node itself.
            if (resourceInfo.Children == null) {
                return;
            }

            foreach (ResourceInfo child in resourceInfo.Children) {
                // 存放到结果里：（可能只挂在当前节点的子孙资源列表中）表示该子节点有合适的版本时间对象，且父节点也确实是本节点
                DateVersionWithParent dateVersion = child.GetEffectDateVersionInfo(fromDate, toDate);
                // Only the child's latest overlapping version is checked. Example: a child with
                // [Jan 1, Mar 1) under P and [Mar 1, Jun 1) under Q, queried for Feb 1 to Apr 1,
                // is listed under Q and not under P.
                if (dateVersion != null && dateVersion.Parent != null && parentConditionResKey.Equals(dateVersion.Parent.ResKeyAsConditionGroup)) {
                    resourcesKey.Add(child.ResKey);
                    if (child.Children != null && child.Children.Count > 0) {
                        GetChildren(child, child.ResKeyAsConditionGroup, resourcesKey,
                            fromDate, toDate);
                    }
                }
            }
        }

        /// <summary>
        /// 获取子结点
        /// </summary>
        /// <param name="resourceInfo">资源节点对象</param>
        /// <param name="parentConditionResKey">父资源虚拟的条件组资源键</param>
        /// <param name="resourcesKey">存放子节点键的容器</param>
        /// <param name="date">日期</param>
        [SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        private static void GetChildren(ResourceInfo resourceInfo, object parentConditionResKey, IList resourcesKey,
            DateTime date) {
            // Same walk for a single date: the child's version containing the date must point back
            // to the node being expanded.
            if (resourceInfo.Children == null) {
                return;
            }

            foreach (ResourceInfo child in resourceInfo.Children) {
                // 存放到结果里：（可能只挂在当前节点的子孙资源列表中）表示该子节点有合适的版本时间对象，且父节点也确实是本节点
                DateVersionWithParent dateVersion = child.GetEffectDateVersionInfo(date);
                if (dateVersion != null && dateVersion.Parent != null && parentConditionResKey.Equals(dateVersion.Parent.ResKeyAsConditionGroup)) {
                    resourcesKey.Add(child.ResKey);
                    if (child.Children != null && child.Children.Count > 0) {
                        GetChildren(child, child.ResKeyAsConditionGroup, resourcesKey, date);
                    }
                }
            }
        }
        #endregion
        #region 获取指定资源所匹配的条件组集合
        /// <summary>
        /// 获取指定资源所匹配的条件组集合
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupsKey">存放满足条件的条件组的容器</param>
        /// <param name="date">日期</param>
        public void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey, DateTime date) {
            date = date.Date;   // 去除时分秒后的日期
            CheckDate(date);

            if (!_loaded) {
                LoadCache();
            }

            CacheLock.EnterReadLock();
            try {
                ResourceInfo resourceInfo;
                if (!_resourceCache.TryGetValue(resourceKey, out resourceInfo)) {
                    return; // 未授权的资源键
                }

                // When the resource is unknown or has no version on the date, nothing is added,
                // not even the all-resources key.
                DateVersionWithParent dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(date);
                if (dateVersionWithParent == null) {
                    return;   // 节点在缓存中，但未在指定日期内有影响，返回
                }

                // Adds the ancestors' virtual keys from nearest to root, then _allResKey last: C
                // under B under A gives B's key, A's key, then the all key. If an ancestor has no
                // version on the date the method returns early; keys already added stay in the
                // list and _allResKey is not added.
                resourceInfo = dateVersionWithParent.Parent;
                while (resourceInfo != null) {   // 非根节点
                    dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(date);
                    if (dateVersionWithParent == null) {
                        return; // 节点在缓存中，但未在指定日期内有影响，返回
                    }

                    // (执行到这里，说明命中了一个资源信息节点)
                    conditionGroupsKey.Add(resourceInfo.ResKeyAsConditionGroup);

                    resourceInfo = dateVersionWithParent.Parent;
                }
                conditionGroupsKey.Add(_allResKey);
            } finally {
                CacheLock.ExitReadLock();
            }
        }

        /// <summary>
        /// 获取指定资源所匹配的条件组集合
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupsKey">存放满足条件的条件组的容器</param>
        /// <param name="fromDate">开始日期</param>
        /// <param name="toDate">结束日期</param>
        public void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey, DateTime fromDate, DateTime toDate) {
            fromDate = fromDate.Date;   // 去除时分秒后的日期
            toDate = toDate.Date;   // 去除时分秒后的日期
            CheckDate(fromDate, toDate);

            if (!_loaded) {
                LoadCache();
            }

            CacheLock.EnterReadLock();
            try {
                ResourceInfo resourceInfo;
                if (!_resourceCache.TryGetValue(resourceKey, out resourceInfo)) {
                    return; // 未授权的资源键
                }

                DateVersionWithParent dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(fromDate, toDate);
                if (dateVersionWithParent == null) {
                    return;   // 节点在缓存中，但未在指定日期内有影响，返回
                }

                // Same upward walk as the single-date version, using each node's latest version
                // that overlaps the range.
                resourceInfo = dateVersionWithParent.Parent;
                while (resourceInfo != null) {   // 非根节点
                    dateVersionWithParent = resourceInfo.GetEffectDateVersionInfo(fromDate, toDate);
                    if (dateVersionWithParent == null) {
                        return; // 节点在缓存中，但未在指定日期内有影响，返回
                    }

                    // (执行到这里，说明命中了一个资源信息节点)
                    conditionGroupsKey.Add(resourceInfo.ResKeyAsConditionGroup);

                    resourceInfo = dateVersionWithParent.Parent;
                }
                conditionGroupsKey.Add(_allResKey);
            } finally {
                CacheLock.ExitReadLock();
            }
        }
        #endregion
        #region 设置条件组下的资源
        /// <summary>
        /// 设置条件组下的资源
        /// </summary>
        /// <param name="conditionGroupKey">条件组键</param>
        /// <param name="resourcesKey">资源键列表</param>
        public void setMatchingResources(object conditionGroupKey, HashSet<object> resourcesKey) {

        }

        /// <summary>
        /// 判断资源与条件组是否匹配
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <returns>如果资源属于条件组则返回 true，否则返回 false</returns>
        public bool isMatching(object resourceKey, object conditionGroupKey) {
            // Passing DateVersionForAll gets past CheckDate and makes every node use its
            // latest-beginning version. A resource therefore matches if it has any version at all,
            // and its parent chain is taken from those latest versions.
            return this.isMatching(resourceKey, conditionGroupKey, TableDefine.DateVersionForAll);
        }

        /// <summary>
        /// 获取指定条件组的资源集合
        /// </summary>
        /// <param name="conditionGroupKey">条件组主键值</param>
        /// <param name="resourcesKey">存放满足条件资源的容器</param>
        public void getMatchingResources(object conditionGroupKey, IList resourcesKey) {
            // With DateVersionForAll, each node with at least one version counts as effective, and
            // children are followed through their latest versions.
            this.getMatchingResources(conditionGroupKey, resourcesKey, TableDefine.DateVersionForAll);
        }

        /// <summary>
        /// 获取指定资源所匹配的条件组集合
        /// </summary>
        /// <param name="resourceKey">资源主键值</param>
        /// <param name="conditionGroupsKey">存放满足条件的条件组的容器</param>
        public void getMatchingConditionGroups(object resourceKey, IList conditionGroupsKey) {
            this.getMatchingConditionGroups(resourceKey, conditionGroupsKey, TableDefine.DateVersionForAll);
        }
        #endregion
        #endregion

        #region 资源变更监听器辅助方法
        /// <summary>
        /// 通知资源被创建
        /// </summary>
        /// <param name="resItem">创建的资源项</param>
        /// <param name="isGroup">指定是否为条件组（目录项）</param>
        public void resourceCreated(IResItem resItem, bool isGroup) {
            // Every resource or link change drops the whole cache. The arguments are ignored, and
            // the next query reloads all rows of the view.
            ClearCache();
        }

        /// <summary>
        /// 通知资源被修改
        /// </summary>
        /// <param name="resItem">修改后的资源项</param>
        /// <param name="isGroup">指定是否为条件组（目录项）</param>
        public void resourceModified(IResItem resItem, bool isGroup) {
            ClearCache();
        }

        /// <summary>
        /// 通知资源被删除
        /// </summary>
        /// <param name="resItemKey">所删除的资源项的键</param>
        /// <param name="isGroup">指定是否为条件组（目录项）</param>
        public void resourceDeleted(object resItemKey, bool isGroup) {
            ClearCache();
        }

        /// <summary>
        /// 通知资源链接关系被创建
        /// </summary>
        /// <param name="resourceKey">资源键值</param>
        /// <param name="resGroupKey">资源条件组键值</param>
        public void resourceLinkCreated(object resourceKey, object resGroupKey) {
            ClearCache();
        }

        /// <summary>
        /// 通知资源链接关系被删除
        /// </summary>
        /// <param name="resourceKey">资源键值</param>
        /// <param name="resGroupKey">资源条件组键值</param>
        public void resourceLinkDeleted(object resourceKey, object resGroupKey) {
            ClearCache();
        }

        /// <summary>
        /// 清除指定用户的授权缓存
        /// </summary>
        /// <param name="userKey">用户键为负时清除除用户之外的所有主体的授权缓存；否则清除指定用户和用户在内的主体的授权缓存。</param>
        public void clearUserCaches(int userKey) {
        }
        #endregion

        #region 工具
        /// <summary>
        /// 检查查询日期区间是否可用
        /// </summary>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        private void CheckDate(DateTime fromDate, DateTime toDate) {
            // Equal dates are allowed. For from = to = Mar 5, the range lookups match only
            // versions that begin before Mar 5 and end after it, so a version starting on Mar 5 is
            // not found.
            if (fromDate > toDate) {
                throw new AuthorityException("条件分组查询开始时间晚于了结束时间。");
            }

            // Only toDate is compared with the maximum. When toDate is DateVersionForAll, fromDate
            // may be any value not later than it.
            if (toDate > TableDefine.DateVersionMaxValue && toDate != TableDefine.DateVersionForAll) {
                // 查询区间的结束时间允许是特殊的无时间点（此情况表示找全部拥有相关授权的情况）
                throw new AuthorityException("不允许的条件分组查询时间。");
            }
        }

        /// <summary>
        /// 检查查询日期是否可用
        /// </summary>
        /// <param name="date">日期</param>
        private void CheckDate(DateTime date) {
            // DateVersionForAll is let through because Includes and GetVersionInfoByDate treat it
            // as "any version".
            if (date > TableDefine.DateVersionMaxValue && date != TableDefine.DateVersionForAll) {
                // 查询区间的结束时间允许是特殊的无时间点（此情况表示找含有版本的资源）
                throw new AuthorityException("不允许的条件分组查询时间。");
            }
        }
        #endregion

        #region 用于封装缓存内部存储结构
        /// <summary>
        /// 资源信息的版本对象
        /// </summary>
        /// <remarks>
        /// 包含了多实体中，版本化的条件数据
        /// </remarks>
        private class DateVersionWithParent {
            #region 构造函数
            internal DateVersionWithParent(DateTime versionBegin, DateTime versionEnd) {
                // One row's validity period for a resource, together with the parent node it had
                // during that period. Parent is set after construction by DoLoadCache and stays
                // null for roots. The begin-before-end check runs on the full values; only
                // afterwards are both cut to dates, giving the range [VersionBegin, VersionEnd).
                if (versionBegin >= versionEnd) {
                    throw new AuthorityException("版本时间错误：开始时间大于或等于了结束时间。");
                }
                this.VersionBegin = versionBegin.Date;
                this.VersionEnd = versionEnd.Date;
            } 
            #endregion

            #region 属性
            /// <summary>
            /// 版本日期开始时间
            /// </summary>
            internal DateTime VersionBegin {
                get;
                private set;
            }

            /// <summary>
            /// 版本日期结束时间
            /// </summary>
            internal DateTime VersionEnd {
                get;
                private set;
            }

            /// <summary>
            /// 父节点
            /// </summary>
            internal ResourceInfo Parent {
                get;
                set;
            }
            #endregion
        }

        /// <summary>
        /// 排好序的版本对象列表
        /// </summary>
        /// <remarks>
        /// 保证版本时间是不重叠的（不允许相同的开始时间）
        /// </remarks>
        private class SortedVersionInfo {
            #region 版本列表
            /// <summary>
            /// 实际存放版本对象的列表
            /// </summary>
            /// <remarks> 
            /// 超过2G的数组甚至列表将导致内存溢出，此处不予考虑。
            /// </remarks>
            private readonly List<DateVersionWithParent> _items = new List<DateVersionWithParent>(1);
            #endregion

            #region 插入版本对象（外部调用）
            /// <summary>
            /// 将资源版本对象加入到容器中
            /// </summary>
            /// <param name="dateVersionWithParent">资源的版本对象</param>
            /// <returns>返回版本对象所插入的索引位置</returns>
            /// <exception cref="AuthorityException">指定时间与现有时间重叠了</exception>
            [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
            internal int Insert(DateVersionWithParent dateVersionWithParent) {
                // Keeps _items sorted by VersionBegin with no two ranges overlapping. Ranges are
                // half-open, so one may end on the day the next begins. Example: with [Jan 1, Mar
                // 1) and [Jun 1, Sep 1) present, inserting [Mar 1, Jun 1) moves the index from 2
                // to 1, passes both checks and lands between them, while [Feb 1, Apr 1) is
                // rejected because the previous range ends after Feb 1. The lock belongs to this
                // node alone.
                int itemsIndex;
                lock (_items) {
                    // 排序并防止版本时间重叠
                    itemsIndex = _items.Count;

                    if (itemsIndex < 1 // 列表为空时
                        ) {
                        // 直接加入并结束方法调用
                        _items.Add(dateVersionWithParent);
                        return itemsIndex;
                    }

                    // 试探插入
                    while (itemsIndex > 0 // 还在插入范围内就一直向前试探
                        && _items[itemsIndex - 1].VersionBegin > dateVersionWithParent.VersionBegin) {
                        // The loop stops on an equal begin, leaving the new item after it. The
                        // overlap check then always fails, since that earlier range ends after its
                        // own begin, so duplicate begin dates are rejected.
                        --itemsIndex;
                    }
                    // && binds tighter than ||, so this reads: overlaps the previous range, or
                    // overlaps the next one.
                    if (itemsIndex > 0  // 需要与前一个对象进一步判断的情况
                        && _items[itemsIndex - 1].VersionEnd > dateVersionWithParent.VersionBegin // 不允许的重叠范围
                        || itemsIndex < _items.Count    // 需要与当前对象进一步判断的情况
                        && dateVersionWithParent.VersionEnd > _items[itemsIndex].VersionBegin   // 不允许的重叠范围
                        ) {
                        throw new AuthorityException("版本时间错误：版本时间发生了重叠。");
                    }

                    // 安全插入
                    _items.Insert(itemsIndex, dateVersionWithParent);
                }

                return itemsIndex;  // 返回版本对象插入的索引位置
            } 
            #endregion

            #region 日期判断
            /// <summary>
            /// 在起始日期与结束日期内是否在版本区间内
            /// </summary>
            /// <param name="fromDate">起始日期</param>
            /// <param name="toDate">结束日期</param>
            /// <returns>如果指定的区间内包含了某个版本时间则返回 true，否则返回 false。</returns>
            internal bool Includes(DateTime fromDate, DateTime toDate) {
                // Scans backwards from the latest begin. The first range that begins before toDate
                // decides the answer: if it ended on or before fromDate, every earlier range ended
                // earlier still and nothing overlaps; otherwise it overlaps. An empty list returns
                // false.
                int i = _items.Count - 1;
                while (i >= 0) {
                    DateVersionWithParent version = _items[i];

                    if (version.VersionBegin < toDate) {
                        if (version.VersionEnd <= fromDate) {
                            break;  // ---->出循环执行后续代码<----
                        }
                        return true;    // ---->直接返回<----
                    }

                    --i;
                }

                // ---->后续代码<----
                return false;
            }

            /// <summary>
            /// 判断在指定的日期内是否在版本区间内
            /// </summary>
            /// <param name="date">指定的日期</param>
            /// <returns>如果指定日期内包含了某个版本时间则返回 true，否则返回 false。</returns>
            internal bool Includes(DateTime date) {
                int i = _items.Count - 1;
                if (i < 0) {
                    return false;   // 版本对象列表为空
                }

                // DateVersionForAll returns true for any node with at least one version, whatever
                // the version dates are.
                if (date == TableDefine.DateVersionForAll) {
                    return true;    // 要求全日期时，由于开始时间有可能不为(0, 0, 0)，所以此时必然是命中了
                }

                // Linear scan for a range with VersionBegin <= date < VersionEnd; for example,
                // [Jan 1, Mar 1) contains Feb 28 but not Mar 1.
                while (i >= 0) {
                    DateVersionWithParent version = _items[i];

                    if (version.VersionBegin <= date && date < version.VersionEnd) {
                        return true;    // ---->直接返回<----
                    }

                    --i;
                }

                // ---->后续代码<----
                return false;
            }

            /// <summary>
            /// 获取从开始日期到结束日期范围内的有效版本对象
            /// </summary>
            /// <param name="fromDate">开始日期</param>
            /// <param name="toDate">结束日期</param>
            /// <returns>存放版本对象的容器</returns>
            internal DateVersionWithParent GetVersionInfoByDate(DateTime fromDate, DateTime toDate) {
                // Same scan as Includes(fromDate, toDate), but it returns the latest-beginning
                // overlapping version instead of true. Earlier versions that also overlap are
                // never returned.
                int i = _items.Count - 1;
                while (i >= 0) {
                    DateVersionWithParent version = _items[i];

                    if (version.VersionBegin < toDate) {
                        if (version.VersionEnd <= fromDate) {
                            break;  // ---->出循环执行后续代码<----
                        }
                        return version; // ---->直接返回<----
                    }

                    --i;
                }

                // ---->后续代码<----
                return null;
            }

            /// <summary>
            /// 获取指定日期的版本对象
            /// </summary>
            /// <param name="date">指定的日期</param>
            /// <returns>存放版本对象的容器</returns>
            internal DateVersionWithParent GetVersionInfoByDate(DateTime date) {
                int i = _items.Count - 1;
                if (i < 0) {
                    return null;   // 版本对象列表为空
                }

                if (date == TableDefine.DateVersionForAll) {
                    // For DateVersionForAll the last item, the one with the latest begin, is
                    // returned, so callers follow that version's parent.
                    return _items[i];    // 要求全日期时，由于开始时间有可能不为(0, 0, 0)，所以此时必然是命中了
                }

                while (i >= 0) {
                    DateVersionWithParent version = _items[i];

                    if (version.VersionBegin <= date && date < version.VersionEnd) {
                        return version;    // ---->直接返回<----
                    }

                    --i;
                }

                // ---->后续代码<----
                return null;
            }
            #endregion
        }

        /// <summary>
        /// 资源节点对象
        /// </summary>
        private class ResourceInfo {
            #region 构造函数
            /// <summary>
            /// 初始化节点对象的新实例
            /// </summary>
            /// <param name="resKey">资源键</param>
            /// <exception cref="ArgumentNullException">参数 <paramref name="resKey"/> 为 null。</exception>
            public ResourceInfo(object resKey) {
                // Node for one resource key. It holds the sorted versions and the children list,
                // and computes its virtual condition-group key once through VirtualChildrenGroup.
                // That key is used by _conditionGroupCache and by every parent comparison.
                if (resKey == null) {
                    throw new ArgumentNullException("resKey");
                }
                _resKey = resKey;
                _resKeyAsConditionGroup = VirtualChildrenGroup.GenerateVirtualResKey(resKey);
                _versionInfos = new SortedVersionInfo();
            }
            #endregion

            #region 从构造函数中传进来的参数
            /// <summary>
            /// 资源键
            /// </summary>
            private readonly object _resKey;
            internal object ResKey {
                get {
                    return _resKey;
                }
            }

            /// <summary>
            /// 等效当前资源键的条件资源键
            /// </summary>
            private readonly object _resKeyAsConditionGroup;
            internal object ResKeyAsConditionGroup {
                get {
                    return _resKeyAsConditionGroup;
                }
            }
            #endregion

            #region 版本信息集合
            /// <summary>
            /// 在区间内的版本对象集合对象
            /// </summary>
            private readonly SortedVersionInfo _versionInfos;

            /// <summary>
            /// 插入一条时间区间版本时间
            /// </summary>
            /// <param name="dateVersionWithParent">版本时间对象</param>
            /// <exception cref="AuthorityException">有相同的版本开始时间</exception>
            [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
            internal void InsertDateVersion(DateVersionWithParent dateVersionWithParent) {
                _versionInfos.Insert(dateVersionWithParent);
            }
            #endregion

            #region 当前资源/条件组的子节点
            /// <summary>
            /// 所有子节点集合
            /// </summary>
            internal List<ResourceInfo> Children {
                // Null until the first child is attached in DoLoadCache; it is written only while
                // loading under the write lock and read under read locks.
                get;
                set;
            }
            #endregion

            #region 版本判断（外部调用）
            /// <summary>
            /// 判断资源在指定日期内是否有依赖父资源的权限
            /// </summary>
            /// <param name="fromDate">起始日期</param>
            /// <param name="toDate">结束日期</param>
            /// <returns>如果指定日期内当前资源与指定的父资源具有链接关系则返回 true，否则返回 false。</returns>
            internal bool IsEffectAt(DateTime fromDate, DateTime toDate) {
                return _versionInfos.Includes(fromDate, toDate);
            }

            /// <summary>
            /// 判断在指定日期内资源是否有权限
            /// </summary>
            /// <param name="date">指定的日期</param>
            /// <returns>如果指定日期内当前资源与指定的父资源具有链接关系则返回 true，否则返回 false。</returns>
            internal bool IsEffectAt(DateTime date) {
                return _versionInfos.Includes(date);
            }
            #endregion

            #region 获取生效的版本对象（外部调用）
            /// <summary>
            /// 在指定时间区间内资源版本的授权信息
            /// </summary>
            /// <param name="fromDate">开始时间</param>
            /// <param name="toDate">结束时间</param>
            /// <returns>存放版本对象的容器</returns>
            internal DateVersionWithParent GetEffectDateVersionInfo(DateTime fromDate, DateTime toDate) {
                return _versionInfos.GetVersionInfoByDate(fromDate, toDate);
            }

            /// <summary>
            /// 获取指定日期的版本对象
            /// </summary>
            /// <param name="date">日期</param>
            /// <returns>存放版本对象的容器</returns>
            internal DateVersionWithParent GetEffectDateVersionInfo(DateTime date) {
                return _versionInfos.GetVersionInfoByDate(date);
            }
            #endregion
        }
        #endregion
    }
}

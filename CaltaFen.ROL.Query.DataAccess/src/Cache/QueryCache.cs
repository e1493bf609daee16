/*
 * Caches query groups, templates, caliber groups, calibers and caliber items. Each kind has an ID
 * map plus a map of lists keyed by a query string. On a miss, reads fall through to a new DAO
 * instance and store what it returns, and list loads also fill the ID map. Writes update or remove
 * one ID entry and clear every cached list of that kind. A single lock guards all maps, and DAO
 * loads run while it is held.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DAO;

namespace CaltaFen.ROL.Query.DataAccess.Cache
{
    /// <summary>
    /// 统计缓存: objects read through the query DAOs, kept by ID, and the lists read for each
    /// query. The controller writes to the database first and then tells the cache; every write
    /// drops the cached lists of that kind, since order, group or parent may have changed.
    /// </summary>
    public class QueryCache
    {
        /// <summary>
        /// Because one lock covers every map, a slow load of any kind blocks cache reads of all
        /// kinds until it returns.
        /// </summary>
        private readonly object m_Lock = new object();
        private readonly Dictionary<int, QueryModalGroup> m_Groups = new Dictionary<int, QueryModalGroup>();
        private readonly Dictionary<int, QueryModalDefine> m_Modals = new Dictionary<int, QueryModalDefine>();
        private readonly Dictionary<int, CaliberGroup> m_CaliberGroups = new Dictionary<int, CaliberGroup>();
        private readonly Dictionary<int, CaliberDefine> m_Calibers = new Dictionary<int, CaliberDefine>();
        private readonly Dictionary<int, CaliberItem> m_CaliberItems = new Dictionary<int, CaliberItem>();
        /// <summary>
        /// List keys differ per query. For example, "root:3" holds the root groups of fun type 3,
        /// and "7:3" holds the children of group 7 with fun type 3.
        /// </summary>
        private readonly Dictionary<string, List<QueryModalGroup>> m_GroupLists = new Dictionary<string, List<QueryModalGroup>>();
        private readonly Dictionary<string, List<QueryModalDefine>> m_ModalLists = new Dictionary<string, List<QueryModalDefine>>();
        private readonly Dictionary<string, List<CaliberGroup>> m_CaliberGroupLists = new Dictionary<string, List<CaliberGroup>>();
        private readonly Dictionary<string, List<CaliberDefine>> m_CaliberLists = new Dictionary<string, List<CaliberDefine>>();
        private readonly Dictionary<string, List<CaliberItem>> m_CaliberItemLists = new Dictionary<string, List<CaliberItem>>();

        /// <summary>
        /// 清空全部缓存
        /// </summary>
        public void Clear()
        {
            // Drops everything, including Order values swapped by Exchange, so the next reads come
            // from the DAOs.
            lock (m_Lock)
            {
                m_Groups.Clear(); m_Modals.Clear(); m_CaliberGroups.Clear(); m_Calibers.Clear(); m_CaliberItems.Clear();
                m_GroupLists.Clear(); m_ModalLists.Clear(); m_CaliberGroupLists.Clear(); m_CaliberLists.Clear(); m_CaliberItemLists.Clear();
            }
        }

        #region helpers
        private T Find<T>(Dictionary<int, T> byId, int id, Func<int, T> load) where T : BaseDefine
        {
            lock (m_Lock)
            {
                T item;
                if (!byId.TryGetValue(id, out item))
                {
                    // A null result is not stored, so an unknown ID goes back to the DAO on every
                    // lookup.
                    item = load(id);
                    if (item != null)
                    {
                        byId[id] = item;
                    }
                }
                return item;
            }
        }

        private List<T> GetList<T>(Dictionary<string, List<T>> lists, Dictionary<int, T> byId, string key, Func<List<T>> load) where T : BaseDefine
        {
            lock (m_Lock)
            {
                List<T> list;
                if (!lists.TryGetValue(key, out list))
                {
                    // A null list from the DAO is cached as empty, so the DAO is not asked again
                    // for that key.
                    list = load() ?? new List<T>();
                    lists[key] = list;
                    foreach (T item in list)
                    {
                        // Each loaded item replaces its ID entry, so Find afterwards returns the
                        // same object that sits in the cached list.
                        byId[item.ID] = item;
                    }
                }
                // Callers get their own list, so adding or removing does not touch the cache.
                return new List<T>(list);
            }
        }

        private void Put<T>(Dictionary<string, List<T>> lists, Dictionary<int, T> byId, T item) where T : BaseDefine
        {
            // Null is ignored. Otherwise the next list request of this kind reloads from the DAO.
            if (item == null)
            {
                return;
            }
            lock (m_Lock)
            {
                byId[item.ID] = item;
                lists.Clear();
            }
        }

        private void Remove<T>(Dictionary<string, List<T>> lists, Dictionary<int, T> byId, int id)
        {
            lock (m_Lock)
            {
                // Removing an ID that is not cached still clears the lists.
                byId.Remove(id);
                lists.Clear();
            }
        }

        /// <summary>
        /// Swaps the order of two cached objects; the caller then saves both.
        /// </summary>
        private void Exchange<T>(Dictionary<string, List<T>> lists, T item1, T item2) where T : BaseDefine
        {
            if (item1 == null || item2 == null)
            {
                return;
            }
            lock (m_Lock)
            {
                // Swaps Order on the cached instances themselves, so orders "01" and "02" become
                // "02" and "01". If either object is missing, nothing changes.
                string order = item1.Order;
                item1.Order = item2.Order;
                item2.Order = order;
                lists.Clear();
            }
        }
        #endregion

        #region QueryModalGroup
        public void InsertQueryModalGroup(QueryModalGroup modalGroup)
        {
            Put(m_GroupLists, m_Groups, modalGroup);
        }

        public void UpdateQueryModalGroup(QueryModalGroup modalGroup)
        {
            Put(m_GroupLists, m_Groups, modalGroup);
        }

        public void DeleteQueyrModalGroup(int modalGroupId)
        {
            Remove(m_GroupLists, m_Groups, modalGroupId);
        }

        public QueryModalGroup FindModalGroupById(int modalGroupId)
        {
            return Find(m_Groups, modalGroupId, id => QueryDAOFactory.NewQueryModalGroupDAOInstance().FindModalGroupById(id));
        }

        /// <summary>
        /// 模板所在的群组
        /// </summary>
        public QueryModalGroup GetQuerylGroupByModal(int modalId)
        {
            // The template and its group are both read through the cache, so this costs at most
            // two DAO reads.
            QueryModalDefine modal = FindQueryModalDefine(modalId);
            if (modal == null)
            {
                return null;
            }
            return FindModalGroupById(modal.GroupId);
        }

        public List<QueryModalGroup> GetRootQueryModalGroups(int funType)
        {
            // The "root:" prefix keeps root lists apart from child lists keyed by a numeric group
            // ID in the same map.
            return GetList(m_GroupLists, m_Groups, "root:" + funType,
                () => QueryDAOFactory.NewQueryModalGroupDAOInstance().GetRootQueryModalGroups(funType));
        }

        public List<QueryModalGroup> GetChildQueryModalGroups(int modalGroupId, int funType)
        {
            return GetList(m_GroupLists, m_Groups, modalGroupId + ":" + funType,
                () => QueryDAOFactory.NewQueryModalGroupDAOInstance().GetChildQueryModalGroups(modalGroupId, funType));
        }

        public void ExchangeModalGroups(int groupId1, int groupId2)
        {
            // Both lookups load missing groups first. If either ID is unknown, no order is
            // swapped.
            Exchange(m_GroupLists, FindModalGroupById(groupId1), FindModalGroupById(groupId2));
        }
        #endregion

        #region QueryModalDefine
        public void InsertQueryModalDefine(QueryModalDefine modalDefine)
        {
            Put(m_ModalLists, m_Modals, modalDefine);
        }

        public void UpdateQueryModalDefine(QueryModalDefine modalDefine)
        {
            Put(m_ModalLists, m_Modals, modalDefine);
        }

        public void DeleteQueryModalDefine(int modalId)
        {
            Remove(m_ModalLists, m_Modals, modalId);
        }

        public QueryModalDefine FindQueryModalDefine(int modalId)
        {
            return Find(m_Modals, modalId, id => QueryDAOFactory.NewQueryModalDAOInstance().FindQueryModalById(id));
        }

        public List<QueryModalDefine> GetAllQueryModalDefines(int funType)
        {
            // The "all:" prefix keeps the full list for a fun type apart from the per-group and
            // root lists in the same map.
            return GetList(m_ModalLists, m_Modals, "all:" + funType,
                () => QueryDAOFactory.NewQueryModalDAOInstance().GetAllQueryModalDefines(funType));
        }

        public List<QueryModalDefine> GetQueryModalsByGroupID(int groupID, int funType)
        {
            return GetList(m_ModalLists, m_Modals, groupID + ":" + funType,
                () => QueryDAOFactory.NewQueryModalDAOInstance().GetQueryModalByGroupID(groupID, funType));
        }

        public List<QueryModalDefine> GetRootQueryModals(int funType)
        {
            // This "root:" key cannot collide with the group lists, because each kind has its own
            // list map.
            return GetList(m_ModalLists, m_Modals, "root:" + funType,
                () => QueryDAOFactory.NewQueryModalDAOInstance().GetRootQueryModals(funType));
        }

        public void ExchangeModals(int modalId1, int modalId2)
        {
            Exchange(m_ModalLists, FindQueryModalDefine(modalId1), FindQueryModalDefine(modalId2));
        }
        #endregion

        #region CaliberGroup
        public void InsertCaliberGroup(CaliberGroup caliberGroup)
        {
            Put(m_CaliberGroupLists, m_CaliberGroups, caliberGroup);
        }

        public void UpdateCaliberGroup(CaliberGroup caliberGroup)
        {
            Put(m_CaliberGroupLists, m_CaliberGroups, caliberGroup);
        }

        public void DeleteCaliberGroupById(int caliberGroupId)
        {
            Remove(m_CaliberGroupLists, m_CaliberGroups, caliberGroupId);
        }

        public CaliberGroup QueryCaliberGroupById(int caliberGroupId)
        {
            return Find(m_CaliberGroups, caliberGroupId, id => QueryDAOFactory.NewCaliberGroupDAOInstance().QueryCaliberGroupById(id));
        }

        public List<CaliberGroup> QueryCaliberGroupsByParentId(int parentId)
        {
            // Caliber group lists are keyed by the parent ID text alone, so the roots use key "0".
            return GetList(m_CaliberGroupLists, m_CaliberGroups, parentId.ToString(),
                () => QueryDAOFactory.NewCaliberGroupDAOInstance().QueryCaliberGroupsByParentId(parentId));
        }

        /// <summary>
        /// 根口径分组: the groups whose parent is 0.
        /// </summary>
        public List<CaliberGroup> QueryRootCaliberGroups()
        {
            return QueryCaliberGroupsByParentId(0);
        }

        public void ExchangeCaliberGroups(int groupId1, int groupId2)
        {
            Exchange(m_CaliberGroupLists, QueryCaliberGroupById(groupId1), QueryCaliberGroupById(groupId2));
        }
        #endregion

        #region CaliberDefine
        public void InsertCaliber(CaliberDefine caliberDefine)
        {
            Put(m_CaliberLists, m_Calibers, caliberDefine);
        }

        public void UpdateCaliber(CaliberDefine caliberDefine)
        {
            Put(m_CaliberLists, m_Calibers, caliberDefine);
        }

        public void DeleteCaliberById(int caliberDefineId)
        {
            Remove(m_CaliberLists, m_Calibers, caliberDefineId);
        }

        public CaliberDefine QueryCaliberById(int caliberDefineId)
        {
            return Find(m_Calibers, caliberDefineId, id => QueryDAOFactory.NewCaliberDAOInstance().QueryCaliberById(id));
        }

        public List<CaliberDefine> QueryCalibersByGroupId(int groupId)
        {
            // Keyed by the group ID text, and group 0 holds the root calibers.
            return GetList(m_CaliberLists, m_Calibers, groupId.ToString(),
                () => QueryDAOFactory.NewCaliberDAOInstance().QueryCalibersByGroupId(groupId));
        }

        /// <summary>
        /// 根口径: the calibers outside any group (group 0).
        /// </summary>
        public List<CaliberDefine> QueryRootCalibers()
        {
            return QueryCalibersByGroupId(0);
        }

        public void ExchangeCalibers(int caliberId1, int caliberId2)
        {
            Exchange(m_CaliberLists, QueryCaliberById(caliberId1), QueryCaliberById(caliberId2));
        }
        #endregion

        #region CaliberItem
        public void InsertCaliberItem(CaliberItem caliberItem)
        {
            Put(m_CaliberItemLists, m_CaliberItems, caliberItem);
        }

        public void UpdateCaliberItem(CaliberItem caliberItem)
        {
            Put(m_CaliberItemLists, m_CaliberItems, caliberItem);
        }

        public void DeleteCaliberItemById(int caliberItemId)
        {
            Remove(m_CaliberItemLists, m_CaliberItems, caliberItemId);
        }

        public CaliberItem QueryCaliberItemById(int caliberItemId)
        {
            return Find(m_CaliberItems, caliberItemId, id => QueryDAOFactory.NewCaliberItemDAOInstance().QueryCaliberItemById(id));
        }

        public List<CaliberItem> QueryAllCaliberItemsByCaliberId(int caliberId)
        {
            // Keyed by the caliber ID text, and a caliber's items stay cached until an item of any
            // caliber is written.
            return GetList(m_CaliberItemLists, m_CaliberItems, caliberId.ToString(),
                () => QueryDAOFactory.NewCaliberItemDAOInstance().QueryAllCaliberItemsByCaliberId(caliberId));
        }
        #endregion
    }
}

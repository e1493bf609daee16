/*
 * Loads entity tables for entity views and answers key lookups and child-key queries against them.
 * Each public lookup first validates the context and pins the definitions cache seen on the first
 * call. GetEntityTable then queries each view's table once, across all version dates, and keeps it
 * in a dictionary keyed by view ID. The tables are served from there until Dispose releases them.
 * A later context that yields a different definitions cache makes every call throw instead of
 * mixing tables built from different definitions.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using CaltaFen.Nep;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.Impl.Definitions;
    using CaltaFen.ROL.Definitions;

    /// <summary>
    /// 本方法使用时 EnityView的QueryVersionDate要设置为TableDefine.DateVersionForAll表示取出所有版本的记录
    /// EntityView的LoadMode要设置为 EntityLoadMode.LoadAll
    /// EntityView的FilterRowByAuthority要设置为false
    /// 
    /// 不继承EntityDataManager的原因:
    ///     EntityDataManager功能比较复杂, 而且有根据传递进来的CalcContext指定主控维中的值, 并且EntityDataManager
    ///     对所需要的实体数据进行缓存. 复杂的控制功能对于本方法中需要的功能来说没有必要(必要反而无法满足)
    /// </summary>
    /// <remarks>
    ///     为了避免循环依赖,本黑匣子所需要的数据查询从ROL运算表达式数据访问提供器中分离出来
    ///     所涉及的读取逻辑与数据访问提供器保持一致
    /// </remarks>
    internal sealed class EntityDataManager : IEntityDataManager, IDisposable
    {
        /// <summary>
        /// The definitions cache captured on the first checked call. Later calls must see the same
        /// instance, because every table in _viewId2Data was queried while that cache was current.
        /// </summary>
        private DefinitionsCache _definitionsCache = null;
        /// <summary>
        /// Loaded tables keyed by entity view ID. GetEntityTable creates this lazily; Dispose
        /// empties it and sets it back to null, after which it is rebuilt on demand.
        /// </summary>
        private Dictionary<int, IEntityTable> _viewId2Data = null;

        #region 构造/析构方法
        internal EntityDataManager()
        { }

        #endregion

        #region IEntityDataManager 成员
        /// <summary>
        /// Disposes every cached table and swallows each table's exception, so one failure does not
        /// stop the rest from being released. A second call does nothing because the dictionary is
        /// already null.
        /// </summary>
        public void Dispose()
        {
            if (_viewId2Data != null)
            {
                foreach (IEntityTable data in _viewId2Data.Values)
                {
                    try
                    {
                        data.Dispose();
                    }
                    catch
                    { }
                }
                _viewId2Data.Clear();
                _viewId2Data = null;
            }
            return;
        }

        /// <summary>
        /// Returns the row for key from the view's table, loading and caching that table on first
        /// use. The context is checked before the view, so a null context is reported first.
        /// </summary>
        public IDataRow FindByKey(CaltaFen.Nep.IContext context, EntityViewDefine entityViewDefine, object key)
        {
            CheckDefinitionsCache(context);

            if (null == entityViewDefine)
            {
                throw new ArgumentNullException("entityViewDefine");
            }

            IEntityTable table = this.GetEntityTable(context, entityViewDefine);
            return table.FindByEntityKey(key);
        }

        /// <summary>
        /// isKeyExist separates an absent key from a present key with no children. An absent key
        /// yields false and a new empty list without calling GetChildRows.
        /// </summary>
        public IList<IDataRow> GetChildren(CaltaFen.Nep.IContext context, EntityViewDefine entityViewDefine, object key, out bool isKeyExist)
        {
            CheckDefinitionsCache(context);

            if (null == entityViewDefine)
            {
                throw new ArgumentNullException("entityViewDefine");
            }

            IEntityTable table = this.GetEntityTable(context, entityViewDefine);
            IDataRow row = table.FindByEntityKey(key);
            isKeyExist = (null != row);

            if (!isKeyExist)
            {// isKeyExist == false
                return new List<IDataRow>(0);
            }

            return table.GetChildRows(key);
        }

        /// <summary>
        /// childLevel 0 returns every descendant through GetAllChildRows. A positive childLevel
        /// returns only the keys exactly that many levels down, not the levels in between.
        /// </summary>
        public IList<object> GetChildCodes(CaltaFen.Nep.IContext context, EntityViewDefine entityViewDefine, object key, int childLevel, out bool isKeyExist)
        {
            CheckDefinitionsCache(context);
            IEntityTable table = this.GetEntityTable(context, entityViewDefine);
            IDataRow row = table.FindByEntityKey(key);
            isKeyExist = (null != row);

            if (!isKeyExist)
            {// isKeyExist == false
                return new List<object>(0);
            }

            if (childLevel == 0)
            {
                IList<IDataRow> subRows = table.GetAllChildRows(key);
                List<object> subKeys = new List<object>(subRows.Count);
                foreach (IDataRow subRow in subRows)
                {
                    subKeys.Add(subRow.EntityKey);
                }
                return subKeys;
            }

            // childLevel > 0
            List<object> oKeys = new List<object>();
            IList<IDataRow> rows = table.GetChildRows(key);
            foreach (IDataRow row1 in rows)
            {
                oKeys.Add(row1.EntityKey);
            }

            // 第一层子已经加载进来了
            childLevel--;
            int count;
            List<object> subKeys1;
            int size;
            // The loop also stops as soon as a level has no keys, returning that empty list rather
            // than querying further.
            for (count = oKeys.Count; childLevel > 0 && count > 0; childLevel--)
            {
                subKeys1 = new List<object>(count * 2);
                for (size = 0; size < count; size++)
                {
                    rows = table.GetChildRows(oKeys[size]);
                    foreach (IDataRow subRow1 in rows)
                    {
                        subKeys1.Add(subRow1.EntityKey);
                    }
                }
                // Each pass replaces the previous level instead of appending to it, which is why
                // the result holds only the deepest level reached.
                oKeys = subKeys1;
                count = oKeys.Count;
            }

            return oKeys;
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 获取实体数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityViewDefine"></param>
        /// <returns></returns>
        /// 要求必须在运行时环境下执行, 因为查询的时候会读取FilterCode
        private IEntityTable GetEntityTable(CaltaFen.Nep.IContext context, EntityViewDefine entityViewDefine)
        {
            // The first call creates the dictionary. Each view ID is queried at most once and then
            // served from the dictionary until Dispose.
            Dictionary<int, IEntityTable> listTable = this._viewId2Data;
            int viewId = entityViewDefine.ID;
            IEntityTable data;
            if (listTable == null)
            {
                listTable = new Dictionary<int, IEntityTable>();
                this._viewId2Data = listTable;
                data = QueryEntities(context, entityViewDefine);
                listTable.Add(viewId, data);
                return data;
            }

            if (listTable.TryGetValue(viewId, out data))
            {
                return data;
            }

            data = QueryEntities(context, entityViewDefine);
            listTable.Add(viewId, data);
            return data;
        }

        private void CheckDefinitionsCache(CaltaFen.Nep.IContext context)
        {
            if (null == context)
            {
                throw new ArgumentNullException("context");
            }

            // The first use pins the cache; every later call compares it with != against the cache
            // the context returns now.
            if (_definitionsCache == null)
            {
                _definitionsCache = ROLDataUtils.GetDefinitionsCache(context);
                return;
            }

            if (_definitionsCache != ROLDataUtils.GetDefinitionsCache(context))
            {
                throw new ROLDataException("DefinitionsCache被重置了");
            }
            return;
        }

        /// <summary>
        /// Builds a fresh query over the context's current definitions cache with QueryVersionDate
        /// set to all versions, then returns what ExecuteReader yields. Caching of the result is
        /// left to GetEntityTable.
        /// </summary>
        private static IEntityTable QueryEntities(CaltaFen.Nep.IContext context, EntityViewDefine entityViewDefine)
        {
            DefinitionsCache definitionsCache = ROLDataUtils.GetDefinitionsCache(context);

            EntityQueryImpl entityQuery = new EntityQueryImpl(definitionsCache);
            entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
            entityQuery.EntityView = entityViewDefine;

            return entityQuery.ExecuteReader(context);
        }

        #endregion
    }
}

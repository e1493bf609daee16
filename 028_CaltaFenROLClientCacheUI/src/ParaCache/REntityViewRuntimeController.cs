/*
 * Read-only caching front for the entity view controller obtained from ParamAccessFactory: the
 * write methods throw NotSupportedException, and reads pass straight through when CacheOn is
 * false. With caching on, views sit in a CacheList registered with CacheCenter and keyed by view
 * id. Two markers track how much is cached: _allLoaded, set once GetAllEntityView has pulled every
 * view, and _entityViewFinderByTableId for tables fetched one at a time. Lookups on a covered
 * table filter the result of GetAllEntityView, and ResetIfCleared notices when CacheCenter has
 * emptied the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
  public class REntityViewRuntimeController : IEntityViewRuntimeController, ICacheBase
  {
    private IEntityViewRuntimeController _viewController;

    private CacheList _cache;

    private CacheList Cache
    {
      get
      {
        if (_cache == null)
        {
          _cache = new CacheList();
          _cache.CacheName = "ParaEntityView";
          // Registering on first use lets CacheCenter.ClearAllCache and UnRegAllCache reach this
          // list.
          CacheCenter.RegCache(_cache);
        }

        return _cache;
      }
    }

    #region Data

    /// <summary>
    /// 维度是否所有被加载
    /// </summary>
    private bool _allLoaded;

    /// <summary>
    /// Tables whose views were fetched through GetEntityViewByTable. ClearCache leaves these marks
    /// in place, so a later lookup on a marked table goes through GetAllEntityView and reloads
    /// every view.
    /// </summary>
    private Dictionary<int, bool> _entityViewFinderByTableId = new Dictionary<int, bool>();

    #endregion

    #region 构造函数

    public REntityViewRuntimeController()
    {
      CacheOn = true;
      // The shared info variable is switched to the runtime parameter type before the factory
      // hands out the underlying controller.
      var info = LocalFactory.GetInfoVariable();
      info.CurParamType = ParamAccessType.Runtime;
      this._viewController = ParamAccessFactory.NewInstance().GetEntityViewRuntimeController();
    }

    #endregion

    #region IEntityViewRuntimeController 成员

    public EntityViewDefine CreateEntityView()
    {
      throw new NotSupportedException();
    }

    public int InsertEntityView(EntityViewDefine entityView)
    {
      throw new NotSupportedException();
    }

    public void UpdateEntityView(EntityViewDefine entityView)
    {
      throw new NotSupportedException();
    }

    public void DeleteEntityView(int entityViewId)
    {
      throw new NotSupportedException();
    }

    public EntityViewDefine QueryEntityView(int entityViewId)
    {
      if (!CacheOn)
      {
        return _viewController.QueryEntityView(entityViewId);
      }

      ResetIfCleared();
      CacheItemBase item = Cache.FindCacheItemBy(entityViewId.ToString());
      // When every view is loaded, a miss means the id does not exist, so null is returned with no
      // backend query; otherwise the single view is fetched and cached.
      if (!_allLoaded && item == null)
      {
        //load single
        var qryView = _viewController.QueryEntityView(entityViewId);
        if (qryView == null)
        {
          return null;
        }
        item = EntityView2CacheItem(qryView);
        Cache.AddItem(item);
      }

      if (item == null)
      {
        return null;
      }

      return item.Tag as EntityViewDefine;
    }

    public EntityViewDefine GetDefaultEntityViewByTable(int tableId)
    {
      if (!CacheOn)
      {
        return _viewController.GetDefaultEntityViewByTable(tableId);
      }

      //是否加载
      if (_allLoaded || _entityViewFinderByTableId.ContainsKey(tableId))
      {
        foreach (var view in GetAllEntityView())
        {
          if (view.TableID == tableId && view.IsDefault)
          {
            return view;
          }
        }
      }

      // Reached for an uncovered table or when no cached view is the default. Every view of the
      // table is added to the cache, the last one flagged default is returned (or null), and the
      // table is not marked here.
      EntityViewDefine result = null;
      var list = _viewController.GetEntityViewByTable(tableId);
      foreach (var item in list)
      {
        Cache.AddItem(EntityView2CacheItem(item));
        if (item.TableID == tableId && item.IsDefault)
        {
          result = item;
        }
      }
      return result;
    }

    public List<EntityViewDefine> GetAllEntityView()
    {
      if (!CacheOn)
      {
        return _viewController.GetAllEntityView();
      }

      ResetIfCleared();
      List<EntityViewDefine> list = new List<EntityViewDefine>();
      if (_allLoaded) //已加载，直接从Cache 中读取
      {
        // Each call builds a new list from the Tag objects of the cached items.
        foreach (var item in Cache.GetCacheList())
        {
          list.Add(item.Tag as EntityViewDefine);
        }

        return list;
      }

      list.AddRange(_viewController.GetAllEntityView());

      //reload
      Cache.ClearCache();

      foreach (var item in list)
      {
        Cache.AddItem(EntityView2CacheItem(item));
      }

      _allLoaded = true;
      return list;
    }

    public List<EntityViewDefine> GetEntityViewByTable(int tableId)
    {
      if (!CacheOn)
      {
        return _viewController.GetEntityViewByTable(tableId);
      }

      List<EntityViewDefine> result = new List<EntityViewDefine>();
      // A table counts as covered once all views are loaded or once it was fetched through this
      // method before.
      if (_allLoaded || _entityViewFinderByTableId.ContainsKey(tableId))
      {
        foreach (var view in GetAllEntityView())
        {
          if (view.TableID == tableId)
          {
            result.Add(view);
          }
        }
        return result;
      }

      //get and put it in cache
      result = _viewController.GetEntityViewByTable(tableId);

      foreach (var item in result)
      {
        Cache.AddItem(EntityView2CacheItem(item));
      }

      // Only uncovered tables reach this line, so the key is never already present when it is
      // added.
      _entityViewFinderByTableId.Add(tableId, true);

      return result;
    }

    #endregion IEntityViewRuntimeController 成员

    #region ICacheBase 成员

    public bool CacheOn
    {
      get;
      set;
    }

    public TimeSpan SlidingExpiration
    {
      get;
      set;
    }

    #endregion ICacheBase 成员

    #region 清理缓存

    public void ClearCache()
    {
      _allLoaded = false;
      Cache.ClearCache();
    }

    #endregion

    #region
    private void ResetIfCleared()
    {
      // The list may be emptied through CacheCenter without going through ClearCache.
      if (_allLoaded && !Cache.GetCacheList().Any())
      {
        _allLoaded = false;
      }
    }

    private CacheItemBase EntityView2CacheItem(EntityViewDefine entityViewDefine)
    {
      // The key is the id as text, matching the lookup in QueryEntityView; Tag holds the full
      // definition that the cached reads return.
      var item = new CacheItemBase()
      {
        Key = entityViewDefine.ID.ToString(),
        Value = entityViewDefine.Title,
        Tag = entityViewDefine
      };
      return item;
    }
    #endregion

    public List<EntityViewDefine> GetFilterUserDataEntityView(TableDefine table)
    {
      throw new NotSupportedException();
    }
  }
}

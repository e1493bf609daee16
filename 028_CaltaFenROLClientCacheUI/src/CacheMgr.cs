/*
 * Static access point for the client's shared caches and runtime parameter controllers, each
 * created on first read of its property and reused after that. Every backing field is static, so
 * all callers share one instance of each. The entity and period caches are each given a control
 * object through SetDataProvider when they are first built. ClearCache drops all of these objects
 * and the framework-wide caches in CacheCenter, so the next property read builds a fresh object
 * and anything set on the old ones, such as authority options or the user, has to be set again.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Cache.UI.EntityCache;
using CaltaFen.ROL.Client.Cache.UI.ParaCache;
using CaltaFen.ROL.Client.Cache.UI.Profile;

namespace CaltaFen.ROL.Client.Cache.UI
{
  public class CacheMgr
  {
    #region EntityCache

    private static CaltaFen.ROL.CS.Cache.EntityCache.IEntityCache _entityCache;
    private static CaltaFen.ROL.CS.Cache.EntityCache.IPeriodCache _periodCache;

    /// <summary>
    /// 实体缓存
    /// </summary>
    public static CaltaFen.ROL.CS.Cache.EntityCache.IEntityCache EntityCache
    {
      get
      {
        if (_entityCache == null)
        {
          // The cache is stored before its provider is attached, and every later read returns this
          // same instance already wired to the EntityCacheCtrl provider.
          _entityCache = new EntityCacheDefaultImpl();
          EntityCacheCtrl ctrl = new EntityCacheCtrl();
          ctrl.DomainName = "entity";
          //DataProvider 
          _entityCache.SetDataProvider(ctrl);
        }

        return _entityCache;
      }
    }

    /// <summary>
    /// 日期维度缓存
    /// </summary>
    public static CaltaFen.ROL.CS.Cache.EntityCache.IPeriodCache PeriodCache
    {
      get
      {
        if (_periodCache == null)
        {
          _periodCache = new PeriodCacheImpl();
          PeriodCacheCtrl ctrl = new PeriodCacheCtrl();
          _periodCache.SetDataProvider(ctrl);
        }

        return _periodCache;
      }
    }

#endregion

    #region RuntimeParaController

    private static IDataDefinitionsRuntimeController _runtimeDataController;
    private static IRunTimeViewController _runtimeFormController;

    private static IEntityViewRuntimeController _runtimeViewController;

    /// <summary>
    /// 运行时数据定义控制器
    /// </summary>
    public static IDataDefinitionsRuntimeController RuntimeDataController
    {
      get
      {
        if (_runtimeDataController == null)
        {
          _runtimeDataController = new RDataDefinitionsRuntimeController();
        }

        return _runtimeDataController;
      }
    }

    /// <summary>
    /// 运行时表单控制器
    /// </summary>
    public static IRunTimeViewController RuntimeFormController
    {
      get
      {
        if (_runtimeFormController == null)
        {
          _runtimeFormController = new RRunTimeFormController();
        }

        return _runtimeFormController;
      }
    }

    /// <summary>
    /// Reading RuntimeFormController here creates the controller if none exists yet, so the options
    /// reach the current instance. A controller rebuilt after ClearCache does not get them through
    /// this method until it is called again.
    /// </summary>
    public static void SetAuthority(AuthOption authOption)
    {
      if (RuntimeFormController is RRunTimeFormController)
      {
        ((RRunTimeFormController)RuntimeFormController).AuthorityOptions = authOption;
      }
    }

    /// <summary>
    /// 运行时数据视图控制器
    /// </summary>
    public static IEntityViewRuntimeController RuntimeViewController
    {
      get
      {
        if (_runtimeViewController == null)
        {
          _runtimeViewController = new REntityViewRuntimeController();
        }

        return _runtimeViewController;
      }
    }

    private static IDataAreaRuntimeManager _runtimeAreaController;

    /// <summary>
    /// 运行时数据区域控制器
    /// </summary>
    public static IDataAreaRuntimeManager RunTimeAreaController
    {
      get
      {
        if (_runtimeAreaController == null)
        {
          _runtimeAreaController = new RDataAreaRuntimeManager();
        }

        return _runtimeAreaController;
      }
    }

    private static IFormulaDefinitionsController _runtimeFmlController;

    public static IFormulaDefinitionsController RuntimeFmlController
    {
      get
      {
        return _runtimeFmlController;
      }
    }

    #endregion

    #region user info
    private static UserInfo _user;

    /// <summary>
    /// The setter accepts null; the next read then creates a new empty UserInfo with UserId 0 and
    /// UserName null.
    /// </summary>
    public static UserInfo User
    {
      get
      {
        if (_user == null)
        {
          _user = new UserInfo();
        }

        return _user;
      }
      set { _user = value; }
    }

    #endregion

    #region user state

    private static Dictionary<string, object> _userState;

    /// <summary>
    /// Shared key/value bag. ClearCache drops the dictionary rather than emptying it, so a
    /// reference taken earlier keeps its old entries while later reads get a new empty one.
    /// </summary>
    public static Dictionary<string, object> UserState
    {
      get
      {
        if (_userState == null)
        {
          _userState = new Dictionary<string, object>();
        }

        return _userState;
      }
    }

    #endregion

    private static ProfileCache _profileCache;

    internal static ProfileCache ProfileCache
    {
      get
      {
        return _profileCache ?? (_profileCache = new ProfileCache());
      }
    }

    #region manage
    /// <summary>
    /// 清除缓存
    /// </summary>
    public static void ClearCache()
    {
      // With the fields set to null, each property builds a new object on its next read.
      _runtimeAreaController = null;
      _runtimeDataController = null;
      _runtimeFmlController = null;
      _runtimeFormController = null;
      _runtimeViewController = null;

      _entityCache = null;
      _periodCache = null;
      _profileCache = null;
      _user = null;
      _userState = null;

      //清理framework中的cache
      CaltaFen.ROL.CS.Cache.Common.CacheCenter.ClearAllCache();
      // Registered lists such as the ParaEntityView cache are emptied and then unregistered; a
      // controller created afterwards registers its own list when first used.
      CaltaFen.ROL.CS.Cache.Common.CacheCenter.UnRegAllCache();
    }

    /// <summary>
    /// 提交配置修改
    /// </summary>
    public static void CommitProfileChange()
    {
      // Going through the property creates an empty ProfileCache if none exists, so this can be
      // called before anything has been cached.
      ProfileCache.CommitChange();
    }
    #endregion
  }

  /// <summary>
  /// Holds the current user's id and name, kept in CacheMgr.User.
  /// </summary>
  public class UserInfo
  {
    public int UserId;
    public string UserName;
  }
}

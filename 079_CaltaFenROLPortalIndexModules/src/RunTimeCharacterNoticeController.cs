/*
 * Serves the runtime side of role notices, homepage layout schemes, the modules placed in each
 * scheme with their per-module settings, and uploaded files, each through a DAO created in runtime
 * mode. Notice and file calls go straight to their DAOs. Scheme, module and setting calls also
 * keep a process-wide cache in static dictionaries that every instance shares. A single lock
 * guards them; reads fill them lazily and writes patch them after the DAO call returns. Scheme,
 * module and file changes add an operator log entry for the current user. SaveLayoutScheme uses
 * the cached reads and the single-item writes to bring a scheme's modules in line with a submitted
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.authority;
using com.miletra.authority.impl;
using com.miletra.authority.resources;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.PortalIndexModules.DAO;
using CaltaFen.ROL.PortalIndexModules.FileDownManage;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 运行态角色通知功能控制类
    /// </summary>
    public class RunTimeCharacterNoticeController : IRunTimeCharacterNoticeController
    {
        /// <summary>
        /// 已加载的方案
        /// </summary>
        private static Dictionary<int, LayoutScheme.LayoutScheme> _layoutSchemes = new Dictionary<int, LayoutScheme.LayoutScheme>();

        /// <summary>
        /// 已加载的方案模块设置
        /// </summary>
        private static Dictionary<int, Dictionary<int, LayoutSchemeProperty>> _layoutSchemeProperty = new Dictionary<int, Dictionary<int, LayoutSchemeProperty>>();

        /// <summary>
        /// 已加载的方案模块
        /// </summary>
        private static Dictionary<int, List<LayoutSchemeWindowProperty>> _layoutSchemeWindowProperty = new Dictionary<int, List<LayoutSchemeWindowProperty>>();

        /// <summary>
        /// Guards the three caches above, which every controller instance shares across requests.
        /// </summary>
        private static readonly object _cacheLock = new object();


        /// <summary>
        /// 缓存的更改了设置的角色通知
        /// </summary>
        private static Dictionary<int, CharacterNotice> _characterNotices = new Dictionary<int, CharacterNotice>();

        /// <summary>
        /// 缓存的更改了设置的角色通知 - 模块头角色通知
        /// </summary>
        private static Dictionary<int, List<CharacterNotice>> _characterNoticesInModule = new Dictionary<int, List<CharacterNotice>>();


        /// <summary>
        /// 角色通知后台接口
        /// </summary>
        private ICharacterNoticeDAO _mCharacterNoticeDao;

        /// <summary>
        /// 方案数据库访问接口定义
        /// </summary>
        private ILayoutSchemeDAO _mLayoutDao;

        /// <summary>
        /// 方案模块设置数据库访问接口定义
        /// </summary>
        private ILayoutSchemePropertyDAO _mLayoutSchemePropertyDao;

        /// <summary>
        /// 方案模块数据库访问接口定义
        /// </summary>
        private ILayoutSchemeWindowPropertyDAO _mLayoutSchemeWindowPropertyDao;

        /// <summary>
        /// 文件下载数据库访问接口定义
        /// </summary>
        private IFileDataDownLoadDAO _mFileDataDownLoadDao;

        /// <summary>
        /// 本次服务会话的GUID，用于缓存对象的标准号
        /// </summary>
        private static string guid = System.Guid.NewGuid().ToString();

        /// <summary>
        /// 获取方案设置资源项
        /// </summary>
        /// <returns>资源项</returns>
        public static ResourceCategory GetLayoutSchemeResource()
        {
            // The key is the same one RegistLayoutSchemeResource checks before registering its
            // category, so GetUserAllLayoutScheme, which calls ResourceJudger on this result
            // without a null check, depends on that registration having run for the current
            // integration.
            return ((ResourceRegistry)Integration.Default).getResourceCategory("sys_LayoutSchemes");
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public RunTimeCharacterNoticeController()
        {
            // Each DAO is built with qpt_Runtime, so every read and write in this class uses that
            // parameter type. Each controller instance gets its own DAO objects, but the scheme
            // caches are static and outlive any single instance.
            _mCharacterNoticeDao = new CharacterNoticeDAO(NoticeParamType.qpt_Runtime);
            _mLayoutDao = new LayoutSchemeDAO(NoticeParamType.qpt_Runtime);
            _mLayoutSchemePropertyDao = new LayoutSchemePropertyDAO(NoticeParamType.qpt_Runtime);
            _mLayoutSchemeWindowPropertyDao = new LayoutSchemeWindowPropertyDAO(NoticeParamType.qpt_Runtime);
            _mFileDataDownLoadDao = new FileDataDownLoadDAO(NoticeParamType.qpt_Runtime);
        }


        #region 临时表

        /// <summary>
        /// 获取下一个CharacterNotice方案Seq值
        /// </summary>
        /// <returns>int值</returns>
        public int GetSeqForNextByCharacterNotice()
        {
            // Sequence values come from NoticeTableProvider keyed by table type, not from the DAO
            // fields, so these methods work without touching the instance DAOs.
            return NoticeTableProvider.GetSeqValueForNextEx(NoticeTableType.qt_CharacterNotice);
        }

        /// <summary>
        /// 获取下一个LayoutScheme方案Seq值
        /// </summary>
        /// <returns>int值</returns>
        public int GetSeqForNextByLayoutScheme()
        {
            // Same provider call as above, for the scheme table.
            return NoticeTableProvider.GetSeqValueForNextEx(NoticeTableType.qt_LayoutScheme);
        }

        /// <summary>
        /// 获取下一个LayoutSchemeWindowProperty方案Seq值
        /// </summary>
        /// <returns>int值</returns>
        public int GetSeqForNextByLayoutSchemeWindowProperty()
        {
            // Same provider call, for the scheme module table; module ids also serve as the ids of
            // their setting rows elsewhere in this class.
            return NoticeTableProvider.GetSeqValueForNextEx(NoticeTableType.qt_LayoutSchemeWindowProperty);
        }

        /// <summary>
        /// 获取下一个FileDataDownLoad方案Seq值
        /// </summary>
        /// <returns>int值</returns>
        public int GetSeqForNextByFileDataDownLoad()
        {
            // Same provider call, for the uploaded file table.
            return NoticeTableProvider.GetSeqValueForNextEx(NoticeTableType.qt_FileDataDownLoad);
        }
        #endregion

        #region 角色通知消息获取方法

        /// <summary>
        /// 获取用户对通知的设置
        /// </summary>
        /// <returns>CharacterNotice类型的单个实例</returns>
        public CharacterNotice CreateUserQueryModalDefine()
        {
            // Delegates to CreateQueryModalDefine, so the returned notice has only its ID filled
            // from the sequence and every other field left at its default.
            return this.CreateQueryModalDefine();
        }

        /// <summary>
        /// 保存用户对通知的设置
        /// </summary>
        ///<param name="characterNotice">设置消息的实例</param>
        /// <returns>返回int</returns>
        public int InsertUserCharacterNotice(CharacterNotice characterNotice)
        {
            // Role notices are not cached here, so the id from the DAO is returned without
            // touching any dictionary.
            int id = this._mCharacterNoticeDao.InsertCharacterNotice(characterNotice);

            return id;
        }

        /// <summary>
        /// 获取用户对通知的设置列表
        /// </summary>
        /// <param name="type">CharacterNoticeType类型</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象列表</returns>
        public List<CharacterNotice> GetUserCharacterNoticeByType(CharacterNoticeType type)
        {
            // Plain pass-through; the list and its contents come entirely from the DAO.
            return this._mCharacterNoticeDao.GetCharacterNoticeByType(type);
        }

        /// <summary>
        /// 获取用户userID对通知的设置列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象列表</returns>
        public List<CharacterNotice> GetUserCharacterNoticeByUserID(string userID)
        {
            // Filters by the string user id exactly as given; no check on an empty or null id is
            // made here.
            return this._mCharacterNoticeDao.GetCharacterNoticeByUserID(userID);
        }

        /// <summary>
        /// 获取用户userID,winId对通知的设置列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="winId">模块ID</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象列表</returns>
        public List<CharacterNotice> GetCharacterNoticeByUserIDAndWinID(string userId, int winId)
        {
            // Narrows the per-user lookup to one module id; the result comes straight from the
            // DAO.
            return this._mCharacterNoticeDao.GetCharacterNoticeByUserIDAndWinID(userId, winId);
        }

        /// <summary>
        /// 获取type,winId对通知的设置列表
        /// </summary>
        /// <param name="type">CharacterNoticeType类型</param>
        /// <param name="winId">模块ID</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象列表</returns>
        public List<CharacterNotice> GetCharacterNoticeByTypeAndWinID(CharacterNoticeType type, int winId)
        {
            // Same as the type lookup but also restricted to one module id.
            return this._mCharacterNoticeDao.GetCharacterNoticeByTypeAndWinID(type, winId);
        }


        /// <summary>
        /// 获取用户所有的设置
        /// </summary>
        /// <returns>返回CharacterNotice列表</returns>
        public List<CharacterNotice> GetUserAllCharacterNotice()
        {
            // Differs from GetAllCharacterNotice only in which DAO method it calls; any per-user
            // filtering happens inside the DAO.
            return this._mCharacterNoticeDao.GetUserAllCharacterNotice();
        }

        /// <summary>
        /// 修改角色通知
        /// </summary>
        /// <param name="characterNotice">设备消息的实例</param>
        /// <returns>void</returns>
        public void UpdateUserCharacterNotice(CharacterNotice characterNotice)
        {
            // No notice cache exists, so the update needs no cache follow-up.
            this._mCharacterNoticeDao.UpdateCharacterNotice(characterNotice);
        }

        /// <summary>
        /// 删除角色通知
        /// </summary>
        ///<param name="characterNoticeId">设备消息的ID</param>
        /// <returns>void</returns>
        public void DeleteUserCharacterNotice(int characterNoticeId)
        {
            // Deletion goes only to the DAO; nothing cached needs removing.
            this._mCharacterNoticeDao.DeleteCharacterNotice(characterNoticeId);
        }

        /// <summary>
        /// 获取数据源的后一个
        /// </summary>
        /// <param name="characterId">ID</param>
        /// <param name="UserId">当前登录人id</param>
        /// <returns>CharacterNotice实例</returns>
        public CharacterNotice GetNextUserCharacter(int characterId, string UserId)
        {
            // Neighbour navigation relative to characterId for the given user; whether a missing
            // neighbour yields null is up to the DAO.
            return this._mCharacterNoticeDao.GetNextUserCharacter(characterId, UserId);
        }

        /// <summary>
        /// 获取数据源的前一个
        /// </summary>
        /// <param name="characterid">id</param>
        /// <param name="UserId">当前登录人id</param>
        /// <returns>CharacterNotice实例</returns>
        public CharacterNotice GetPrevUserCharacter(int characterid, string UserId)
        {
            // Mirror of GetNextUserCharacter, one step back.
            return this._mCharacterNoticeDao.GetPrevUserCharacter(characterid, UserId);
        }


        /// <summary>
        /// 查询一条数据
        /// </summary>
        /// <param name="characterNoticeId">数据ID</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象</returns>
        public CharacterNotice QueryOneUserCharacterNotice(int characterNoticeId)
        {
            // Single-row lookup by id, passed through unchanged.
            return this._mCharacterNoticeDao.QueryOneCharacterNotice(characterNoticeId);
        }



        #endregion

        #region 数据源接口

        /// <summary>
        /// 创建角色通知实体
        /// </summary>
        /// <returns>返回CharacterNotice实体</returns>
        public CharacterNotice CreateQueryModalDefine()
        {
            // Builds an unsaved notice whose only set field is ID. The ID is reserved from the
            // sequence through a DAO obtained from NoticeTableProvider, not through
            // _mCharacterNoticeDao.
            var modelDefine = new CharacterNotice();
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            modelDefine.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_CharacterNotice);
            return modelDefine;
        }

        /// <summary>
        /// 保存角色通知
        /// </summary>
        ///<param name="characterNotice">设置消息的实例</param>
        /// <returns>返回int</returns>
        public int InsertCharacterNotice(CharacterNotice characterNotice)
        {
            // Same DAO call as InsertUserCharacterNotice; the two public names exist side by side
            // and do the same thing.
            return this._mCharacterNoticeDao.InsertCharacterNotice(characterNotice);
        }

        /// <summary>
        /// 获取设置列表
        /// </summary>
        /// <param name="type">CharacterNoticeType类型</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象</returns>
        public List<CharacterNotice> GetCharacterNoticeByType(CharacterNoticeType type)
        {
            // Same DAO call as GetUserCharacterNoticeByType.
            return this._mCharacterNoticeDao.GetCharacterNoticeByType(type);
        }

        /// <summary>
        /// 获取设置
        /// </summary>
        /// <returns>返回CharacterNotice列表</returns>
        public List<CharacterNotice> GetAllCharacterNotice()
        {
            // Unlike GetUserAllCharacterNotice, this calls the DAO's unfiltered
            // GetAllCharacterNotice.
            return this._mCharacterNoticeDao.GetAllCharacterNotice();
        }

        /// <summary>
        /// 修改角色通知
        /// </summary>
        /// <param name="characterNotice">设备消息的实例</param>
        /// <returns>void</returns>
        public void UpdateCharacterNotice(CharacterNotice characterNotice)
        {
            // Same DAO call as UpdateUserCharacterNotice.
            this._mCharacterNoticeDao.UpdateCharacterNotice(characterNotice);
        }


        /// <summary>
        /// 修改通知的顺序信息
        /// </summary>
        /// <param name="noticeId">数据ID</param>
        /// <param name="order">数据Order</param>
        /// <returns>void</returns>
        public void UpdateNoticeOrder(int noticeId, string order)
        {
            // The order value is passed as a string and written as given; no parsing or range
            // check is done here.
            this._mCharacterNoticeDao.UpdateNoticeOrder(noticeId, order);
        }

        /// <summary>
        /// 删除角色通知
        /// </summary>
        ///<param name="characterNoticeId">设备消息的ID</param>
        /// <returns>void</returns>
        public void DeleteCharacterNotice(int characterNoticeId)
        {
            // Same DAO call as DeleteUserCharacterNotice.
            this._mCharacterNoticeDao.DeleteCharacterNotice(characterNoticeId);
        }

        /// <summary>
        /// 查询一条数据
        /// </summary>
        /// <param name="characterNoticeId">数据ID</param>
        /// <returns>返回<see cref="CharacterNotice"/>对象</returns>
        public CharacterNotice QueryOneCharacterNotice(int characterNoticeId)
        {
            // Same DAO call as QueryOneUserCharacterNotice.
            return this._mCharacterNoticeDao.QueryOneCharacterNotice(characterNoticeId);
        }

        /// <summary>
        /// 获取数据源的后一个
        /// </summary>
        /// <param name="characterId">ID</param>
        /// <returns>CharacterNotice实例</returns>
        public CharacterNotice GetNextCharacter(int characterId)
        {
            // Neighbour lookup without a user id, so it is not restricted to one user's notices at
            // this level.
            return this._mCharacterNoticeDao.GetNextCharacter(characterId);
        }

        /// <summary>
        /// 获取数据源的前一个
        /// </summary>
        /// <param name="characterid">ID</param>
        /// <returns>CharacterNotice实例</returns>
        public CharacterNotice GetPrevCharacter(int characterid)
        {
            // Mirror of GetNextCharacter, one step back.
            return this._mCharacterNoticeDao.GetPrevCharacter(characterid);
        }


        #endregion

        #region 方案接口

        /// <summary>
        /// 增加方案
        /// </summary>
        /// <param name="layoutScheme">方案</param>
        /// <returns>int 返回类型</returns>
        public int InsertLayoutScheme(LayoutScheme.LayoutScheme layoutScheme)
        {
            // A result greater than zero counts as success. Only then is the scheme cached, under
            // the returned id, and a log entry written. Otherwise the value is returned with no
            // cache change and no log.
            int result = this._mLayoutDao.InsertLayoutScheme(layoutScheme);
            if (result > 0)
            {
                // The DAO insert has already run outside the lock, so database time does not block
                // other cache users; only the dictionary change is locked.
                lock (_cacheLock)
                {
                    _layoutSchemes.Add(result, layoutScheme);
                }

                // The message is written both as the log's short and long text. The user id comes
                // from the ROL context of the current application context. "首页方案管理" groups all
                // scheme log entries.
                string message = $"新建方案【标题：{layoutScheme.Title}；ID：{layoutScheme.ID}】成功";
                int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                AppUtils.CurrentContext.LogInsideTransaction(logInfo);
            }

            return result;
        }

        /// <summary>
        /// 更新方案
        /// </summary>
        /// <param name="layoutScheme">方案</param>
        public void UpdateLayoutScheme(LayoutScheme.LayoutScheme layoutScheme)
        {
            // The order is DAO update, then log, then cache. If the DAO throws, neither the log
            // nor the cache is touched and the exception is rethrown.
            try
            {
                this._mLayoutDao.UpdateLayoutScheme(layoutScheme);

                string message = $"更新方案【ID：{layoutScheme.ID}】的基础信息";
                int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                AppUtils.CurrentContext.LogInsideTransaction(logInfo);

                lock (_cacheLock)
                {
                    // The cache then holds the caller's own object, so later changes the caller
                    // makes to it are visible through the cache.
                    if (_layoutSchemes.ContainsKey(layoutScheme.ID))
                    {
                        _layoutSchemes[layoutScheme.ID] = layoutScheme;
                    }
                    else if (layoutScheme != null)
                    {
                        _layoutSchemes.Add(layoutScheme.ID, layoutScheme);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除方案
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        public void DeleteLayoutScheme(int layoutSchemeId)
        {
            try
            {
                // The scheme row is deleted first, then dropped from the cache, then its modules
                // and their setting rows are removed. A failure partway leaves the earlier steps
                // done, and no log is written.
                this._mLayoutDao.DeleteLayoutScheme(layoutSchemeId);

                lock (_cacheLock)
                {
                    if (_layoutSchemes.ContainsKey(layoutSchemeId))
                    {
                        _layoutSchemes.Remove(layoutSchemeId);
                    }
                }

                // This loads the scheme's modules from the DAO, not the cache, so every stored
                // module row and its same-id setting row are deleted. It also clears both module
                // caches for this scheme.
                DeleteLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);

                lock (_cacheLock)
                {
                    if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeId))
                    {
                        _layoutSchemeWindowProperty.Remove(layoutSchemeId);
                    }

                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        _layoutSchemeProperty.Remove(layoutSchemeId);
                    }
                }

                // The log entry is written only after every delete and cache removal has completed
                // without an exception.
                string message = $"删除方案【ID：{layoutSchemeId}】的所有信息";
                int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                AppUtils.CurrentContext.LogInsideTransaction(logInfo);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取所有方案
        /// </summary>
        /// <returns>方案列表</returns>
        public List<LayoutScheme.LayoutScheme> GetAllLayoutScheme()
        {
            // A non-empty cache is taken as the complete set. For example, if only
            // GetOneLayoutScheme has cached scheme 5, the count is 1 and this returns just that
            // scheme without querying the DAO.
            List<LayoutScheme.LayoutScheme> list;
            lock (_cacheLock)
            {
                if (_layoutSchemes.Count > 0)
                {
                    list = _layoutSchemes.Values.ToList();
                }
                else
                {
                    // The DAO query runs inside the lock, so concurrent first callers wait for
                    // this load instead of each loading separately.
                    list = this._mLayoutDao.GetAllLayoutScheme();

                    // The whole dictionary is replaced with one built from the DAO list.
                    // ToDictionary throws if two schemes share an ID, and an empty list leaves the
                    // cache empty, so the next call queries again.
                    _layoutSchemes = list.ToDictionary(t => t.ID);
                }
            }

            // Order is a string (ExchangeLayoutScheme swaps it through a string), so OrderBy
            // compares text: "10" sorts before "9". Sorting happens outside the lock on a new
            // list, though the scheme objects are still the cached ones.
            list = list.OrderBy(t => t.Order).ToList();

            return list;
        }

        /// <summary>
        /// 获取用户有权限的方案列表
        /// </summary>
        /// <returns>方案列表</returns>
        public List<LayoutScheme.LayoutScheme> GetUserAllLayoutScheme()
        {
            // Loads or reuses the cache exactly as GetAllLayoutScheme does, with the same rule
            // that any cached entry counts as the full set.
            List<LayoutScheme.LayoutScheme> list;
            lock (_cacheLock)
            {
                if (_layoutSchemes.Count > 0)
                {
                    list = _layoutSchemes.Values.ToList();
                }
                else
                {
                    list = this._mLayoutDao.GetAllLayoutScheme();

                    _layoutSchemes = list.ToDictionary(t => t.ID);
                }
            }


            // Each scheme is checked against the registered scheme resource category by its ResKey
            // for the current user id. Schemes failing canAct are left out, and the remaining ones
            // are sorted by their string Order.
            ResourceCategory category = GetLayoutSchemeResource();

            List<LayoutScheme.LayoutScheme> userList = new List<LayoutScheme.LayoutScheme>();

            foreach (LayoutScheme.LayoutScheme scheme in list)
            {
                if (category.ResourceJudger.canAct(Context.GetRolContext(AppUtils.CurrentContext).UserID, scheme.ResKey, 0))
                {
                    userList.Add(scheme);
                }
            }

            userList = userList.OrderBy(t => t.Order).ToList();

            return userList;
        }

        /// <summary>
        /// 交换方案
        /// </summary>
        /// <param name="frontLayoutSchemeId">方案ID</param>
        /// <param name="backLayoutSchemeId">方案ID</param>
        public void ExchangeLayoutScheme(int frontLayoutSchemeId, int backLayoutSchemeId)
        {
            try
            {
                // The database swap runs first. Then the cached Order strings are swapped in
                // place, only if both schemes are cached. For example, front "1" and back "2"
                // become "2" and "1". If either is not cached, the cache keeps the old orders.
                this._mLayoutDao.ExchangeLayoutScheme(frontLayoutSchemeId, backLayoutSchemeId);

                lock (_cacheLock)
                {
                    if (_layoutSchemes.ContainsKey(frontLayoutSchemeId) && _layoutSchemes.ContainsKey(backLayoutSchemeId))
                    {
                        string tempOrder = _layoutSchemes[frontLayoutSchemeId].Order;
                        _layoutSchemes[frontLayoutSchemeId].Order = _layoutSchemes[backLayoutSchemeId].Order;
                        _layoutSchemes[backLayoutSchemeId].Order = tempOrder;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据方案ID得到方案
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        /// <returns>方案对象</returns>
        public LayoutScheme.LayoutScheme GetOneLayoutScheme(int layoutSchemeId)
        {
            // The new object is replaced in both branches. On a cache miss the DAO result is
            // returned as is and cached only when non-null, so a missing id returns whatever
            // null-or-object the DAO gives.
            LayoutScheme.LayoutScheme layoutScheme = new LayoutScheme.LayoutScheme();

            lock (_cacheLock)
            {
                if (_layoutSchemes.ContainsKey(layoutSchemeId))
                {
                    layoutScheme = _layoutSchemes[layoutSchemeId];
                }
                else
                {
                    layoutScheme = this._mLayoutDao.GetOneLayoutScheme(layoutSchemeId);

                    if (layoutScheme != null)
                    {
                        _layoutSchemes.Add(layoutSchemeId, layoutScheme);
                    }
                }
            }

            return layoutScheme;
        }

        /// <summary>
        /// 根据方案标题得到方案
        /// </summary>
        /// <param name="title">方案标题</param>
        /// <returns>方案对象</returns>
        public LayoutScheme.LayoutScheme GetOneLayoutSchemeByTitle(string title)
        {
            // With a non-empty cache, the first cached scheme whose Title matches exactly is
            // returned. If none matches, the blank object made here is returned and the DAO is not
            // asked.
            LayoutScheme.LayoutScheme layoutScheme = new LayoutScheme.LayoutScheme();

            lock (_cacheLock)
            {
                if (_layoutSchemes.Count > 0)
                {
                    var ls = _layoutSchemes.Where(t => t.Value.Title == title).ToList();

                    if (ls.Count > 0)
                    {
                        layoutScheme = ls[0].Value;
                    }
                }
                else
                {
                    // The DAO is consulted only when the cache is empty. A found scheme is then
                    // cached, which makes the cache non-empty for the later all-schemes reads.
                    layoutScheme = this._mLayoutDao.GetOneLayoutSchemeByTitle(title);

                    if (layoutScheme != null)
                    {
                        _layoutSchemes.Add(layoutScheme.ID, layoutScheme);
                    }
                }
            }

            return layoutScheme;
        }
        #endregion

        #region 方案设置接口

        /// <summary>
        /// 增加方案模块设置
        /// </summary>
        /// <param name="layoutScheme">方案模块设置</param>
        /// <returns>添加成功的数据id</returns>
        public int InsertLayoutSchemeProperty(int layoutSchemeId, LayoutSchemeProperty layoutScheme)
        {
            // layoutSchemeId only chooses the cache bucket; the DAO receives just the setting. The
            // cache key is the setting's own ID, which SaveLayoutScheme sets to the module id
            // before calling. If the scheme has no bucket yet, nothing is cached and a later read
            // loads it.
            int result = 0;

            try
            {
                result = this._mLayoutSchemePropertyDao.InsertLayoutSchemeProperty(layoutScheme);

                lock (_cacheLock)
                {
                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        if (!_layoutSchemeProperty[layoutSchemeId].ContainsKey(layoutScheme.ID))
                        {
                            _layoutSchemeProperty[layoutSchemeId].Add(layoutScheme.ID, layoutScheme);
                        }
                        else
                        {
                            _layoutSchemeProperty[layoutSchemeId][layoutScheme.ID] = layoutScheme;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 更新方案模块设置
        /// </summary>
        /// <param name="layoutScheme">方案模块设置</param>
        public void UpdateLayoutSchemeProperty(int layoutSchemeId, LayoutSchemeProperty layoutScheme)
        {
            try
            {
                // Upsert into an existing bucket, as on insert. A scheme whose settings were never
                // loaded gets no bucket here.
                this._mLayoutSchemePropertyDao.UpdateLayoutSchemeProperty(layoutScheme);

                lock (_cacheLock)
                {
                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        if (!_layoutSchemeProperty[layoutSchemeId].ContainsKey(layoutScheme.ID))
                        {
                            _layoutSchemeProperty[layoutSchemeId].Add(layoutScheme.ID, layoutScheme);
                        }
                        else
                        {
                            _layoutSchemeProperty[layoutSchemeId][layoutScheme.ID] = layoutScheme;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除方案模块设置
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        /// <param name="id">方案模块设置ID</param>
        public void DeleteLayoutSchemeProperty(int layoutSchemeId, int id)
        {
            try
            {
                // The database delete uses only the setting id. The cache removal is confined to
                // the given scheme's bucket, so a wrong layoutSchemeId leaves a cached copy
                // elsewhere.
                this._mLayoutSchemePropertyDao.DeleteLayoutSchemeProperty(id);

                lock (_cacheLock)
                {
                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        if (_layoutSchemeProperty[layoutSchemeId].ContainsKey(id))
                        {
                            _layoutSchemeProperty[layoutSchemeId].Remove(id);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据方案模块设置ID查找方案模块设置
        /// </summary>
        /// <param name="id">方案模块设置ID</param>
        /// <returns>方案模块设置</returns>
        public LayoutSchemeProperty GetLayoutSchemeProperty(int layoutSchemeId, int id)
        {
            // Returns the cached setting on a hit. On a miss it loads by id and stores the result
            // even when it is null, creating the bucket if needed. A later call for the same pair
            // then returns that null from the cache, and SaveLayoutScheme reads null as "insert a
            // setting".
            LayoutSchemeProperty layoutSchemeProperty = new LayoutSchemeProperty();
            lock (_cacheLock)
            {
                if (_layoutSchemeProperty.ContainsKey(layoutSchemeId) && _layoutSchemeProperty[layoutSchemeId].ContainsKey(id))
                {
                    layoutSchemeProperty = _layoutSchemeProperty[layoutSchemeId][id];
                }
                else
                {
                    layoutSchemeProperty = this._mLayoutSchemePropertyDao.GetLayoutSchemeProperty(id);
                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        if (_layoutSchemeProperty[layoutSchemeId].ContainsKey(id))
                        {
                            _layoutSchemeProperty[layoutSchemeId][id] = layoutSchemeProperty;
                        }
                        else
                        {
                            _layoutSchemeProperty[layoutSchemeId].Add(id, layoutSchemeProperty);
                        }
                    }
                    else
                    {
                        // A bucket created here holds only this one setting, not the scheme's full
                        // set.
                        _layoutSchemeProperty.Add(layoutSchemeId, new Dictionary<int, LayoutSchemeProperty>() { { id, layoutSchemeProperty } });
                    }
                }
            }

            return layoutSchemeProperty;
        }


        #endregion

        #region 方案模块接口

        /// <summary>
        /// 增加方案模块
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">方案模块</param>
        /// <returns>添加成功的数据id</returns>
        public int InsertLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // The cache is touched only when the insert returned a positive id and the scheme's
            // module list is already cached. The object is appended only if no cached entry
            // already has that id.
            int result = this._mLayoutSchemeWindowPropertyDao.InsertLayoutSchemeWindowProperty(layoutSchemeWindowProperty);

            lock (_cacheLock)
            {
                if (result > 0 && _layoutSchemeWindowProperty.ContainsKey(layoutSchemeWindowProperty.LayoutSchemeId))
                {
                    List<LayoutSchemeWindowProperty> list = _layoutSchemeWindowProperty[layoutSchemeWindowProperty.LayoutSchemeId];
                    var ls = list.Where(t => t.ID == result).Count();
                    if (ls == 0)
                    {
                        _layoutSchemeWindowProperty[layoutSchemeWindowProperty.LayoutSchemeId].Add(layoutSchemeWindowProperty);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 更新方案模块
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">方案模块</param>
        public void UpdateLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            try
            {
                // The module row is updated first, then its attached setting row, so both tables
                // change in one call. The cache is then patched the same way: replace by ID or
                // append, and upsert the setting under the module's ID.
                this._mLayoutSchemeWindowPropertyDao.UpdateLayoutSchemeWindowProperty(layoutSchemeWindowProperty);
                this._mLayoutSchemePropertyDao.UpdateLayoutSchemeProperty(layoutSchemeWindowProperty.LayoutProperty);

                lock (_cacheLock)
                {
                    if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeWindowProperty.LayoutSchemeId))
                    {
                        List<LayoutSchemeWindowProperty> list = _layoutSchemeWindowProperty[layoutSchemeWindowProperty.LayoutSchemeId];

                        bool isUpdate = true;
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].ID == layoutSchemeWindowProperty.ID)
                            {
                                list[i] = layoutSchemeWindowProperty;
                                isUpdate = false;
                                break;
                            }
                        }

                        if (isUpdate)
                        {
                            list.Add(layoutSchemeWindowProperty);
                        }
                    }

                    // Settings are keyed by the module's ID here, matching the rule that a module
                    // and its setting share an id.
                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeWindowProperty.LayoutSchemeId))
                    {
                        Dictionary<int, LayoutSchemeProperty> schemeProperties = _layoutSchemeProperty[layoutSchemeWindowProperty.LayoutSchemeId];

                        if (schemeProperties.ContainsKey(layoutSchemeWindowProperty.ID))
                        {
                            schemeProperties[layoutSchemeWindowProperty.ID] = layoutSchemeWindowProperty.LayoutProperty;
                        }
                        else
                        {
                            schemeProperties.Add(layoutSchemeWindowProperty.ID, layoutSchemeWindowProperty.LayoutProperty);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除方案模块
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        /// <param name="id">方案模块ID</param>
        public void DeleteLayoutSchemeWindowProperty(int layoutSchemeId, int id)
        {
            try
            {
                // The module is fetched first, possibly from the DAO, so its Title is available
                // for the log after the rows are gone. A fetch from the DAO may add cache entries,
                // which the block below removes again.
                LayoutSchemeWindowProperty item = GetLayoutSchemeWindowProperty(id);

                // The setting row is deleted with the same id as the module, since the two share
                // ids.
                this._mLayoutSchemeWindowPropertyDao.DeleteLayoutSchemeWindowProperty(id);
                this._mLayoutSchemePropertyDao.DeleteLayoutSchemeProperty(id);

                // No log entry is written when the module could not be found.
                if (item != null)
                {
                    string message = $"删除方案【ID：{layoutSchemeId}】中模块【{item.Title}】;";
                    int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                    AppUtils.CurrentContext.LogInsideTransaction(logInfo);
                }

                // Only the first cached module with this id is removed (the loop breaks). Only the
                // given scheme's buckets are searched.
                lock (_cacheLock)
                {
                    if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeId))
                    {
                        List<LayoutSchemeWindowProperty> list = _layoutSchemeWindowProperty[layoutSchemeId];
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i].ID == id)
                            {
                                list.RemoveAt(i);
                                break;
                            }
                        }
                    }

                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        Dictionary<int, LayoutSchemeProperty> schemeProperties = _layoutSchemeProperty[layoutSchemeId];
                        if (schemeProperties.ContainsKey(id))
                        {
                            schemeProperties.Remove(id);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根据方案模块ID查找方案模块
        /// </summary>
        /// <param name="layoutSchemeWindowPropertyid">方案模块ID</param>
        /// <returns>方案模块</returns>
        public LayoutSchemeWindowProperty GetLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyid)
        {
            // Searches every cached scheme list for the id, then attaches the setting from that
            // scheme's bucket. If the bucket is missing, it loads the setting and creates the
            // bucket. If the module is not cached or has no setting attached, it falls through to
            // a DAO load. All of this runs under one lock, so DAO calls happen while it is held.
            LayoutSchemeWindowProperty layoutSchemeWindowProperty = null;

            bool isFindItem = false;
            lock (_cacheLock)
            {
                if (_layoutSchemeWindowProperty.Count > 0)
                {
                    foreach (List<LayoutSchemeWindowProperty> properties in _layoutSchemeWindowProperty.Values)
                    {
                        for (int i = 0; i < properties.Count; i++)
                        {
                            if (properties[i].ID == layoutSchemeWindowPropertyid)
                            {
                                layoutSchemeWindowProperty = properties[i];
                                isFindItem = true;
                                break;
                            }
                        }
                        if (isFindItem)
                        {
                            break;
                        }
                    }

                    // With an existing bucket, the setting is found by scanning values for a
                    // matching ID. If none matches, LayoutProperty keeps whatever it had, possibly
                    // null, which triggers the reload below.
                    if (layoutSchemeWindowProperty != null)
                    {
                        int layoutSchemeId = layoutSchemeWindowProperty.LayoutSchemeId;
                        if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                        {
                            Dictionary<int, LayoutSchemeProperty> schemeProperties = _layoutSchemeProperty[layoutSchemeId];
                            foreach (LayoutSchemeProperty property in schemeProperties.Values)
                            {
                                if (property.ID == layoutSchemeWindowPropertyid)
                                {
                                    layoutSchemeWindowProperty.LayoutProperty = property;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            layoutSchemeWindowProperty.LayoutProperty = this._mLayoutSchemePropertyDao.GetLayoutSchemeProperty(layoutSchemeWindowProperty.ID);
                            Dictionary<int, LayoutSchemeProperty> temp = new Dictionary<int, LayoutSchemeProperty>() { { layoutSchemeWindowProperty.LayoutProperty.ID, layoutSchemeWindowProperty.LayoutProperty } };
                            _layoutSchemeProperty.Add(layoutSchemeId, temp);
                        }
                    }
                }

                // Fallback path. The module is reloaded from the DAO, added to its scheme's list
                // (creating the list if needed), given its setting from the DAO, and the setting
                // is added to the bucket only if the bucket has no entry for that id yet.
                if (layoutSchemeWindowProperty == null || layoutSchemeWindowProperty.LayoutProperty == null)
                {
                    layoutSchemeWindowProperty = this._mLayoutSchemeWindowPropertyDao.GetLayoutSchemeWindowProperty(layoutSchemeWindowPropertyid);

                    if (layoutSchemeWindowProperty != null)
                    {
                        if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeWindowProperty.LayoutSchemeId))
                        {
                            _layoutSchemeWindowProperty[layoutSchemeWindowProperty.LayoutSchemeId].Add(layoutSchemeWindowProperty);
                        }
                        else
                        {
                            _layoutSchemeWindowProperty.Add(layoutSchemeWindowProperty.LayoutSchemeId, new List<LayoutSchemeWindowProperty>() { layoutSchemeWindowProperty });
                        }

                        layoutSchemeWindowProperty.LayoutProperty = this._mLayoutSchemePropertyDao.GetLayoutSchemeProperty(layoutSchemeWindowProperty.ID);
                        Dictionary<int, LayoutSchemeProperty> schemeProperties = new Dictionary<int, LayoutSchemeProperty>();
                        if (_layoutSchemeProperty.ContainsKey(layoutSchemeWindowProperty.LayoutSchemeId))
                        {
                            schemeProperties = _layoutSchemeProperty[layoutSchemeWindowProperty.LayoutSchemeId];
                            if (!schemeProperties.ContainsKey(layoutSchemeWindowProperty.ID))
                            {
                                schemeProperties.Add(layoutSchemeWindowProperty.ID, layoutSchemeWindowProperty.LayoutProperty);
                            }
                            _layoutSchemeProperty[layoutSchemeWindowProperty.LayoutSchemeId] = schemeProperties;
                        }
                        else
                        {
                            schemeProperties.Add(layoutSchemeWindowProperty.ID, layoutSchemeWindowProperty.LayoutProperty);
                            _layoutSchemeProperty.Add(layoutSchemeWindowProperty.LayoutSchemeId, schemeProperties);
                        }
                    }
                }
            }

            return layoutSchemeWindowProperty;
        }

        /// <summary>
        /// 根据方案ID查找方案中配置的模块
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        /// <returns>方案模块列表</returns>
        public List<LayoutSchemeWindowProperty> GetLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId)
        {
            // Returns the cached list object itself, not a copy, so callers that change it change
            // the cache. A DAO list is cached on first use, and an empty settings bucket is
            // created if none exists.
            List<LayoutSchemeWindowProperty> list = new List<LayoutSchemeWindowProperty>();
            lock (_cacheLock)
            {
                if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeId))
                {
                    list = _layoutSchemeWindowProperty[layoutSchemeId];
                }
                else
                {
                    list = this._mLayoutSchemeWindowPropertyDao.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);
                    _layoutSchemeWindowProperty.Add(layoutSchemeId, list);
                }

                Dictionary<int, LayoutSchemeProperty> schemeProperties = new Dictionary<int, LayoutSchemeProperty>();
                if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                {
                    schemeProperties = _layoutSchemeProperty[layoutSchemeId];
                }
                else
                {
                    _layoutSchemeProperty.Add(layoutSchemeId, schemeProperties);
                }

                // Each module gets its setting from the bucket or, if absent, from the DAO; DAO
                // results are added to the bucket even when null. For example, with modules 11 and
                // 12 and only 11 cached, 12 is loaded and cached.
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (schemeProperties.ContainsKey(list[i].ID))
                        {
                            list[i].LayoutProperty = schemeProperties[list[i].ID];
                        }
                        else
                        {
                            list[i].LayoutProperty = this._mLayoutSchemePropertyDao.GetLayoutSchemeProperty(list[i].ID);
                            schemeProperties.Add(list[i].ID, list[i].LayoutProperty);
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 删除方案模块
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        public void DeleteLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId)
        {
            try
            {
                //删除方案窗口关联的属性
                List<LayoutSchemeWindowProperty> list = this._mLayoutSchemeWindowPropertyDao.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);

                foreach (LayoutSchemeWindowProperty item in list)
                {
                    int id = item.ID;
                    this._mLayoutSchemeWindowPropertyDao.DeleteLayoutSchemeWindowProperty(id);
                    this._mLayoutSchemePropertyDao.DeleteLayoutSchemeProperty(id);
                }

                // Both of the scheme's buckets are dropped whole rather than item by item, so the
                // next read reloads from the DAO.
                lock (_cacheLock)
                {
                    if (_layoutSchemeWindowProperty.ContainsKey(layoutSchemeId))
                    {
                        _layoutSchemeWindowProperty.Remove(layoutSchemeId);
                    }

                    if (_layoutSchemeProperty.ContainsKey(layoutSchemeId))
                    {
                        _layoutSchemeProperty.Remove(layoutSchemeId);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 保存方案
        /// </summary>
        /// <param name="layoutSchemeId">方案ID</param>
        /// <param name="windowProperties">方案下的模块</param>
        public void SaveLayoutScheme(int layoutSchemeId, LayoutSchemeWindowProperty[] windowProperties)
        {
            // Scheme ids of zero or less are ignored: nothing is changed and nothing is logged.
            // newIds starts as all current module ids and ends as those to delete. editIds
            // collects submitted ids that had a Module value.
            if (layoutSchemeId > 0)
            {
                List<LayoutSchemeWindowProperty> tempProperties = GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);

                List<int> newIds = new List<int>();
                List<int> editIds = new List<int>();

                for (int i = 0; i < tempProperties.Count; i++)
                {
                    newIds.Add(tempProperties[i].ID);
                }

                // A null or empty array means "remove every module". The log is written first,
                // then each module and its setting are deleted.
                if (windowProperties == null || windowProperties.Length == 0)
                {
                    string message = $"更新首页方案：删除方案【ID：{layoutSchemeId}】下的所有模块";
                    int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                    AppUtils.CurrentContext.LogInsideTransaction(logInfo);

                    // newIds is a separate list of ints, so the deletes removing entries from the
                    // cached list that tempProperties refers to do not disturb this loop.
                    for (int i = 0; i < newIds.Count; i++)
                    {
                        this.DeleteLayoutSchemeWindowProperty(layoutSchemeId, newIds[i]);
                        this.DeleteLayoutSchemeProperty(layoutSchemeId, newIds[i]);
                    }
                }
                else
                {
                    string message = $"更新首页方案ID:【ID：{layoutSchemeId}】设置:";
                    foreach (LayoutSchemeWindowProperty item in windowProperties)
                    {
                        // Items with an empty Module are skipped entirely and never reach editIds.
                        // For example, existing [11,12,13] with 11 and new 14 submitted normally
                        // and 12 with empty Module: 11 is updated, 14 inserted, and 12 and 13 are
                        // deleted below.
                        if (!string.IsNullOrEmpty(item.Module))
                        {
                            editIds.Add(item.ID);

                            // For an existing module, its id leaves the delete list, the module
                            // and setting are updated, and the stored setting then decides among
                            // three cases: none stored but one supplied is inserted with the
                            // module id; both present is updated; none supplied deletes the stored
                            // one.
                            if (newIds.Contains(item.ID))
                            {
                                newIds.Remove(item.ID);

                                this.UpdateLayoutSchemeWindowProperty(item);
                                LayoutSchemeProperty itemProperty = this.GetLayoutSchemeProperty(layoutSchemeId, item.ID);
                                if (itemProperty == null && item.LayoutProperty != null)
                                {
                                    item.LayoutProperty.ID = item.ID;
                                    this.InsertLayoutSchemeProperty(layoutSchemeId, item.LayoutProperty);

                                    message += "新增模块：【模块类型:" + item.Module + "，模块名:" + item.Title + "，模块ID:" + item.ID + "】;";
                                }
                                else if (itemProperty != null && item.LayoutProperty != null)
                                {
                                    // The stored Order is copied onto the submitted setting before
                                    // saving, so a caller cannot change a setting's order through
                                    // this path. For example, stored 3 and submitted 1 saves 3.
                                    item.LayoutProperty.Order = itemProperty.Order;
                                    this.UpdateLayoutSchemeProperty(layoutSchemeId, item.LayoutProperty);
                                }
                                else if (item.LayoutProperty == null)
                                {
                                    this.DeleteLayoutSchemeProperty(layoutSchemeId, item.ID);
                                    message += "删除模块：【模块类型:" + item.Module + "，模块名:" + item.Title + "，模块ID:" + item.ID + "】;";
                                }
                            }
                            else
                            {
                                // The setting for a new module takes the module's ID as its own so
                                // the two rows share a key. The log uses the id returned by the
                                // insert.
                                int id = this.InsertLayoutSchemeWindowProperty(item);
                                if (item.LayoutProperty != null)
                                {
                                    item.LayoutProperty.ID = item.ID;
                                    this.InsertLayoutSchemeProperty(layoutSchemeId, item.LayoutProperty);
                                }

                                message += "新增模块：【模块类型:" + item.Module + "，模块名:" + item.Title + "，模块ID:" + id + "】;";
                            }
                        }
                    }

                    // What remains in newIds is every existing module not resubmitted, or
                    // resubmitted with an empty Module. Each is deleted with its setting and noted
                    // in the message.
                    foreach (var item in newIds)
                    {
                        if (!editIds.Contains(item))
                        {
                            this.DeleteLayoutSchemeWindowProperty(layoutSchemeId, item);
                            this.DeleteLayoutSchemeProperty(layoutSchemeId, item);

                            message += $"删除模块：ID-{item}信息;";
                        }
                    }

                    // One summary entry covers every change made in this call, written after all
                    // updates, inserts and deletes.
                    int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "首页方案管理");
                    AppUtils.CurrentContext.LogInsideTransaction(logInfo);
                }
            }
        }

        /// <summary>
        /// 注册方案设置资源项
        /// </summary>
        /// <param name="integration">权限集成对象</param>
        /// <param name="rolContext">RolContext实例</param>
        public void RegistLayoutSchemeResource(AuthorityIntegration integration, ROLContext rolContext)
        {
            // A context instance that already has a scheme cache returns at once, so the rest runs
            // at most once per instance.
            if (rolContext.Instance.LayoutSchemeCache != null)
            {
                return;
            }

            // The cache is attached to the context before the registry check. If a
            // "sys_LayoutSchemes" category already exists, the new cache stays on the context but
            // the category built around it is not registered.
            LayoutSchemeDefinitionCache cache = new LayoutSchemeDefinitionCache();
            rolContext.Instance.LayoutSchemeCache = cache;
            LayoutSchemeResourceCategory category = new LayoutSchemeResourceCategory(cache, rolContext.Instance.CacheLevel);

            if (integration.getResourceCategory("sys_LayoutSchemes") != null)
            {
                return;
            }

            // This registration is what GetLayoutSchemeResource later looks up by the same key.
            integration.register(category);
        }
        #endregion

        #region 文件上传下载接口

        /// <summary>
        /// 增加文件上传
        /// </summary>
        /// <param name="fileDataDownLoad">文件上传</param>
        /// <returns>int 返回类型</returns>
        public int InsertFileDataDownLoad(FileDataDownLoad fileDataDownLoad)
        {
            // The insert runs first because the log message needs the returned id. The result is
            // logged and returned without a check for zero or less.
            int result = this._mFileDataDownLoadDao.InsertFileDataDownLoad(fileDataDownLoad);

            string message = $"增加上传文件【文件名：{fileDataDownLoad.Title}；ID：{result}】";
            int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "上传文件管理");
            AppUtils.CurrentContext.LogInsideTransaction(logInfo);

            return result;
        }

        /// <summary>
        /// 更新文件上传
        /// </summary>
        /// <param name="fileDataDownLoad">文件上传</param>
        public void UpdateFileDataDownLoad(FileDataDownLoad fileDataDownLoad)
        {
            // Unlike insert, the log entry is written before the DAO update, since the message
            // needs only fields already on the object.
            string message = $"更新上传文件【文件名：{fileDataDownLoad.Title}；ID：{fileDataDownLoad.ID}】";
            int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "上传文件管理");
            AppUtils.CurrentContext.LogInsideTransaction(logInfo);

            this._mFileDataDownLoadDao.UpdateFileDataDownLoad(fileDataDownLoad);
        }

        /// <summary>
        /// 更新文件上传次数
        /// </summary>
        /// <param name="fileDataDownLoad">文件上传</param>
        public void UpdateFileDataDownLoadCount(int fileDataDownLoad)
        {
            // Passes the int straight to the DAO's count update. No log entry is written, unlike
            // the other file writes.
            this._mFileDataDownLoadDao.UpdateFileDataDownLoadCount(fileDataDownLoad);
        }

        /// <summary>
        /// 删除文件上传
        /// </summary>
        /// <param name="fileDataDownLoadId">文件上传ID</param>
        public void DeleteFileDataDownLoad(int fileDataDownLoadId)
        {
            // Logged before the delete. The message carries only the id, because the row's title
            // is not loaded here.
            string message = $"删除上传文件:ID-{fileDataDownLoadId}";
            int userId = Context.GetRolContext(AppUtils.CurrentContext).UserID;
            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.Operator, message, message, userId, "上传文件管理");
            AppUtils.CurrentContext.LogInsideTransaction(logInfo);

            this._mFileDataDownLoadDao.DeleteFileDataDownLoad(fileDataDownLoadId);
        }

        /// <summary>
        /// 获取所有文件上传
        /// </summary>
        /// <returns>文件上传列表</returns>
        public List<FileDataDownLoad> GetAllFileDataDownLoad()
        {
            // File reads have no cache; every call goes to the DAO.
            return this._mFileDataDownLoadDao.GetAllFileDataDownLoad();
        }

        /// <summary>
        /// 根据文件上传ID得到文件上传
        /// </summary>
        /// <param name="fileDataDownLoadId">文件上传ID</param>
        /// <returns>文件上传对象</returns>
        public FileDataDownLoad GetOneFileDataDownLoad(int fileDataDownLoadId)
        {
            // Uses the DAO's info lookup, a different DAO method from the one GetFileDataStream
            // calls.
            return this._mFileDataDownLoadDao.GetOneFileDataDownLoadInfo(fileDataDownLoadId);
        }

        /// <summary>
        /// 根据文件上传ID得到文件的二进制流
        /// </summary>
        /// <param name="fileDataDownLoadId">文件上传ID</param>
        /// <returns>文件上传对象</returns>
        public FileDataDownLoad GetFileDataStream(int fileDataDownLoadId)
        {
            // Goes to GetFileDataById, the lookup this class uses when the stored file content is
            // wanted.
            return this._mFileDataDownLoadDao.GetFileDataById(fileDataDownLoadId);
        }

        /// <summary>
        /// 根据文件上传标题得到文件上传所有信息（单条）
        /// </summary>
        /// <param name="title">文件上传标题</param>
        /// <returns>文件上传对象</returns>
        public FileDataDownLoad GetOneFileDataDownLoadByTitle(string title)
        {
            // Single-row lookup by exact title; which row wins on duplicate titles is decided by
            // the DAO.
            return this._mFileDataDownLoadDao.GetOneFileDataDownLoadByTitle(title);
        }

        /// <summary>
        /// 获取当前文件上传的下一个
        /// </summary>
        /// <param name="fileDataDownLoadId">文件上传标识</param>
        /// <returns>文件上传对象</returns>
        public FileDataDownLoad GetNextFileDataDownLoad(int fileDataDownLoadId)
        {
            // Neighbour navigation relative to the given file id, resolved by the DAO.
            return this._mFileDataDownLoadDao.GetNextFileDataDownLoad(fileDataDownLoadId);
        }

        /// <summary>
        /// 获取当前文件上传的上一个
        /// </summary>
        /// <param name="fileDataDownLoadId">文件上传标识</param>
        /// <returns>文件上传对象</returns>
        public FileDataDownLoad GetPrevFileDataDownLoad(int fileDataDownLoadId)
        {
            // Mirror of GetNextFileDataDownLoad, one step back.
            return this._mFileDataDownLoadDao.GetPrevFileDataDownLoad(fileDataDownLoadId);
        }
        #endregion
    }
}

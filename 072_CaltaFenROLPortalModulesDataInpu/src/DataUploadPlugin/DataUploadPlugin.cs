using System;
using System.Collections.Generic;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Portal.Modules.DataInput;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// 驳回任务时选择子报表任务
    /// </summary>
    public class RejectCommentOptinos : WebTableItem
    {
        /// <summary>
        /// 下级机构
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 下级机构code
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public string Checked { get; set; }

        /// <summary>
        /// 上级父节点
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// 查询条件对应的Model类
    /// </summary>
    [Serializable]
    public class CommonWebTableItem
    {
        public string Gid { get; set; }

        /// <summary>
        /// 显示项
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 取值项
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// "Code+sNteger" 或者 "Code+sString"
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Comment 的表达
        /// </summary>
        public string CommentDesc { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public string Check { get; set; }
    }

    /// <summary>
    /// 本地查询条件缓存
    /// </summary>
    public class RejectCommentCache
    {
        /// <summary>
        /// 已选中的父任务查询条件项
        /// </summary>
        public IList<CommonWebTableItem> ParentTasks { get; private set; }

        /// <summary>
        /// 已选中的子任务查询条件项
        /// </summary>
        public IList<CommonWebTableItem> ChildTasks { get; private set; }

        /// <summary>
        /// 是否选中父任务
        /// </summary>
        public bool IsParent { get; set; }

        /// <summary>
        /// 设置已选中的父任务查询条件项
        /// </summary>
        public void SetSelectedParentTask(IList<CommonWebTableItem> parentTask)
        {
            // Stores the caller's list reference as is, so later changes to that list show through
            // the cache.
            this.ParentTasks = parentTask;
        }

        /// <summary>
        /// 设置已选中的子任务查询条件项
        /// </summary>
        public void SetSelectedChildTask(IList<CommonWebTableItem> childTask)
        {
            this.ChildTasks = childTask;
        }
    }

    /// <summary>
    /// Static holder for the reject-comment cache; all members act on the current session's
    /// instance.
    /// </summary>
    public class ParamCacheManager
    {
        /// <summary>
        /// One instance per ASP.NET session (one shared instance only when there is no session),
        /// guarded by CacheLock.
        /// </summary>
        static RejectCommentCache CacheInstance
        {
            get
            {
                var httpContext = System.Web.HttpContext.Current;
                if (httpContext != null && httpContext.Session != null)
                {
                    return httpContext.Session[CacheSessionKey] as RejectCommentCache;
                }
                return fallbackInstance;
            }
            set
            {
                var httpContext = System.Web.HttpContext.Current;
                if (httpContext != null && httpContext.Session != null)
                {
                    httpContext.Session[CacheSessionKey] = value;
                    return;
                }
                fallbackInstance = value;
            }
        }
        const string CacheSessionKey = "ParamCacheManager.RejectCommentCache";
        static RejectCommentCache fallbackInstance;
        static readonly object CacheLock = new object();
        public static RejectCommentCache GetCacheController()
        {
            // Lazy creation: after ControllerDispose the next call builds a fresh, empty cache
            // rather than returning null.
            lock (CacheLock)
            {
                if (CacheInstance == null)
                {
                    CacheInstance = new RejectCommentCache();
                }

                return CacheInstance;
            }
        }

        /// <summary>
        /// Replaces the whole cache, so previously selected parent and child tasks are dropped;
        /// only IsParent carries the new value.
        /// </summary>
        public static bool ControllerReset(bool isParent)
        {
            try
            {
                var cache = new RejectCommentCache();
                cache.IsParent = isParent;
                lock (CacheLock)
                {
                    CacheInstance = cache;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool ControllerDispose()
        {
            // Leaves the instance null; callers must go through GetCacheController, not
            // CacheInstance, to get a usable cache again.
            lock (CacheLock)
            {
                CacheInstance = null;
            }
            return true;
        }
    }
}

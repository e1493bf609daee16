/*
 * Holds the state of the data area split and merge dialogs. It defines row types for their web
 * tables, DataAreaParamCache with the selections and the per-entity, form and document load
 * settings collected step by step, and ParamCacheManager, which keeps one cache per session. Steps
 * reach the cache through GetCacheController, which creates it on first use. ControllerReset
 * replaces it with an empty one flagged for merge or split, and ControllerDispose drops it so the
 * next GetCacheController starts afresh. ParamCacheManager also wraps lookups of data area
 * definitions, the stored period profile and new split area codes.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Core;
using CaltaFen.Nep;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Common;
using System.Collections;
using CommonEntityProcess.InnerUtility;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlRun;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// Row shape for split options, marked with the Model attribute;
    /// DataAreaParamCache.SplitOptions holds a list of these. Checked is kept as a string, not a
    /// bool.
    /// </summary>
    [Model()]
    public class DataAreaSplitOptinos
    {
        /// <summary>
        /// GID
        /// </summary>
        public string Gid { set; get; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public FormType FormType { set; get; }

        /// <summary>
        /// 表达式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public string Checked { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// 内置的索引
        /// </summary>
        public int Index { set; get; }
    }


    /// <summary>
    /// Same option fields as DataAreaSplitOptinos except Gid, carried as a WebTableItem row for a
    /// web table.
    /// </summary>
    public class DataAreaSplitItems : WebTableItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }

        /// <summary>
        /// 类型
        /// </summary>
        public FormType FormType { set; get; }

        /// <summary>
        /// 表达式
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public string Checked { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// 内置的索引
        /// </summary>
        public int Index { set; get; }
    }

    /// <summary>
    /// Plain row type that DataAreaParamCache keeps for the selected areas and entities.
    /// </summary>
    public class CommonWebTableItem
    {
        public string Gid { set; get; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { set; get; }

        /// <summary>
        /// 勾选
        /// </summary>
        public string Check { set; get; }
    }

    /// <summary>
    /// Web table row counterpart of CommonWebTableItem, without Gid, marked with the Model
    /// attribute.
    /// </summary>
    [Model()]
    public class CommonWebTableItems : WebTableItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { set; get; }
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { set; get; }

        /// <summary>
        /// 勾选
        /// </summary>
        public string Check { set; get; }
    }
    /// <summary>
    /// 用于存储 拆分操作弹出框设置过的缓存数据
    /// </summary>
    public class DataAreaParamCache
    {
        /// <summary>
        /// 获取或者设置选中的数据区域
        /// </summary>
        public IList<CommonWebTableItem> SelectedAreas { get; set; }

        /// <summary>
        /// 获取或者设置选中的实体
        /// </summary>
        public IList<CommonWebTableItem> SelectedEntitys { get; set; }

        /// <summary>
        /// 获取或者设置选择的数据区域拆分类型
        /// </summary>
        public IList<DataAreaSplitOptinos> SplitOptions { get; set; }

        /// <summary>
        /// 获取或者设置记录表的开始序号
        /// </summary>
        public int RecodeEntityStart { get; set; }

        /// <summary>
        /// 数据区域拆分需要装入的实体集合
        /// </summary>
        public IList<DuplicateDataDefine> SplitEntitys { get; private set; }

        /// <summary>
        /// 用于拆分的表单配置
        /// </summary>
        public IList<DuplicateDataDefine> FormConfig { get; private set; }

        /// <summary>
        /// 用于拆分的文档配置
        /// </summary>
        public IList<DuplicateDataDefine> DocumentConfig { get; private set; }

        public IList<IList<DuplicateDataDefine>> RecordDatas
        {
            // Builds a new list on each read, always in the order split entities, form config,
            // document config. Entries are null until their setters run, and changes to this outer
            // list do not reach the cache.
            get { return new List<IList<DuplicateDataDefine>>() { SplitEntitys, FormConfig, DocumentConfig }; }
        }
        /// <summary>
        /// 是否是数据区域合并
        /// </summary>
        public bool IsMerger { set; get; }

        /// <summary>
        /// 合并操作，是否显示表单配置
        /// </summary>
        public bool IsFormConfig { set; get; }

        /// <summary>
        /// 左列表框选择的数据区域设置
        /// </summary>
        public TargetDataAreaSelected TargetDataArea { get; set; }

        /// <summary>
        /// 当前操作步骤索引
        /// </summary>
        public int ProcessIndex { get; set; }

        /// <summary>
        /// 设置选中的数据区域
        /// </summary>
        /// <param name="selectedAreas"></param>
        public void SetSelectedDataAreas(IList<CommonWebTableItem> selectedAreas)
        {
            this.SelectedAreas = selectedAreas;
        }

        /// <summary>
        /// 设置选中的实体集合
        /// </summary>
        /// <param name="selectedEntitys"></param>
        public void SetSelectedEntitys(IList<CommonWebTableItem> selectedEntitys)
        {
            this.SelectedEntitys = selectedEntitys;
        }

        /// <summary>
        /// 设置拆分的方案
        /// </summary>
        /// <param name="splitOptions"></param>
        public void SetSplitOptions(IList<DataAreaSplitOptinos> splitOptions)
        {
            this.SplitOptions = splitOptions;
        }

        /// <summary>
        /// 设置需要拆分的实体
        /// </summary>
        /// <param name="splitEntitys"></param>
        public void SetSplitEntitys(IList<DuplicateDataDefine> splitEntitys)
        {
            // Stores the caller's list reference, so later edits to that list or its items show
            // through the cache.
            this.SplitEntitys = splitEntitys;
        }

        /// <summary>
        /// 设置表单的集合
        /// </summary>
        /// <param name="formConfig"></param>
        public void SetFormConfig(IList<DuplicateDataDefine> formConfig)
        {
            // FormGridModel later sets OperateType on items of this list through
            // GetCurrentDataConfig, so those changes land in the cached objects.
            this.FormConfig = formConfig;
        }

        /// <summary>
        /// 设置文档的集合
        /// </summary>
        /// <param name="documentConfig"></param>
        public void SetDocumentConfig(IList<DuplicateDataDefine> documentConfig)
        {
            this.DocumentConfig = documentConfig;
        }



        /// <summary>
        /// 获取当前数据配置
        /// </summary>
        /// <returns></returns>
        public IList<DuplicateDataDefine> GetCurrentDataConfig()
        {
            // IsFormConfig selects the form list; when false the document list is returned. Either
            // may be null if its setter was never called.
            if (this.IsFormConfig)
            {
                return this.FormConfig;
            }
            return this.DocumentConfig;
        }
    }

    /// <summary>
    /// 用于管理所有的参数类
    /// </summary>
    public class ParamCacheManager
    {
        /// <summary>
        /// 获取或者设置实例
        /// </summary>
        private static DataAreaParamCache CacheInstance
        {
            set
            {
                // Session availability is checked on every get and set. When the request has a
                // session, the cache goes into session state under CacheSessionKey; otherwise it
                // goes into the static fallbackInstance.
                HttpContext httpContext = HttpContext.Current;
                if (httpContext != null && httpContext.Session != null)
                {
                    httpContext.Session[CacheSessionKey] = value;
                    return;
                }
                fallbackInstance = value;
            }
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext != null && httpContext.Session != null)
                {
                    // The 'as' cast yields null for a missing entry or an entry of another type,
                    // which GetCacheController treats as no cache.
                    return httpContext.Session[CacheSessionKey] as DataAreaParamCache;
                }
                return fallbackInstance;
            }
        }

        private const string CacheSessionKey = "ParamCacheManager.DataAreaParamCache";

        private static DataAreaParamCache fallbackInstance;

        /// <summary>
        /// 获取参数类
        /// </summary>
        /// <returns></returns>
        public static DataAreaParamCache GetCacheController()
        {
            // One instance is kept per user session (a shared one only when no session exists). It is
            // created lazily on first use.
            if (CacheInstance == null)
            {
                // The setter stores the new cache, and the getter below reads the same object back
                // from the session or the fallback field.
                CacheInstance = new DataAreaParamCache();
            }

            return CacheInstance;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static bool ControllerReset(bool isMerger)
        {
            try
            {
                // Replaces any earlier cache, so values from a previous run of the dialog are
                // discarded.
                CacheInstance = new DataAreaParamCache();
                // Reads the cache back through the getter, which returns the instance just stored,
                // and sets its mode. Any exception yields false instead of propagating.
                CacheInstance.IsMerger = isMerger;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 清空参数类
        /// </summary>
        /// <returns></returns>
        public static bool ControllerDispose()
        {
            // Setting null removes the reference from the session or the fallback; the next
            // GetCacheController call creates a new empty cache.
            CacheInstance = null;
            return true;
        }

        private static int GetUserId(IContext context)
        {
            // Resolves the ROL context for the caller and returns its user ID, which keys the
            // profile query below.
            ROLContext roleCtx = Context.GetRolContext(context);
            return roleCtx.UserID;
        }

        /// <summary>
        /// 从下区域的配置文件中获取当前配置的会计期
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static string GetPeriodFromProfile(IContext context, int taskId)
        {
            CaltaFen.ROL.Profile.IProfileServices service = new CaltaFen.ROL.Profile.ProfileServices();

            CaltaFen.ROL.Profile.ProfileDef<string> profile = new CaltaFen.ROL.Profile.ProfileDef<string>();
            profile.UserID = GetUserId(context);
            // The section is keyed by task; for example, task 12 reads section
            // "entitymanage_tsk_period12" for the current user.
            profile.Section = "entitymanage_tsk_period" + taskId;
            // Contents are read as a raw string, not deserialized.
            profile.IsSerialize = false;
            profile = service.QueryProfile<string>(profile);

            // Returns null when the profile service finds no profile.
            if (profile != null)
            {
                return profile.Contents;
            }
            return null;
        }

        /// <summary>
        /// 获取激活的数据区域
        /// </summary>
        /// <param name="includeDefaultArea"></param>
        /// <returns></returns>
        public static IList<DataAreaDefine> GetAllActiveDataAreas(bool includeDefaultArea)
        {
            // Each lookup builds a new definitions manager through the factory and asks its data
            // area runtime controller; the list is returned as the controller built it.
            IDataAreaRuntimeManager runtimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            List<DataAreaDefine> defines = runtimeManager.GetAllActiveDataAreas();
            return defines;
        }

        /// <summary>
        /// 获取全部的数据区域
        /// </summary>
        /// <returns></returns>
        public static IList<DataAreaDefine> GetAllDataAreas()
        {
            IDataAreaRuntimeManager runtimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            List<DataAreaDefine> defines = runtimeManager.GetAllDataAreas();
            return defines;
        }

        /// <summary>
        ///  根据code获取当前激活的数据区域
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static DataAreaDefine GetActiveDataAreasByCode(string code)
        {
            IDataAreaRuntimeManager runtimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            DataAreaDefine defines = runtimeManager.QueryDataAreaByCode(code);
            return defines;
        }

        /// <summary>
        /// 获取系统自动生成的数据区域编码
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string AutoDataAreaCode(IContext context)
        {
            // Uses the auth-aware runtime controller for the caller's context and asks it for a
            // new code with the split property.
            IRunTimDataAreaCtrlWithAuth runtimeManager = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(context);
            return runtimeManager.GenerateNewCode(DataAreaProperty.split);
        }
    }
}

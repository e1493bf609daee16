/*
 * Serves entity-tree data to callers through IEntityDataProvider by driving the ModelNEntityCache
 * model that the designer part registers with providerSource1. The public properties are bound by
 * name to that provider, so they act as shared request and reply slots. Each query method calls
 * Reset, writes its input into Filter, EntityKeys, EntityPath or ExpandKey, runs one named
 * operation through Action, and returns the matching result property. Every call reuses these same
 * properties, so a caller must finish reading one result before starting the next query on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.CS.Cache.EntityCache;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.SystemOption;


namespace CaltaFen.ROL.Client.Cache.UI
{
    public partial class EntityCacheCtrl : UIControl, IEntityDataProvider
    {
        /// <summary>
        /// InitializeComponent must run first because it creates the bindings and the model that
        /// every Action call names.
        /// </summary>
        public EntityCacheCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 模型任务Id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 数据区编码
        /// </summary>
        public String DataAreaCode { get; set; }

        /// <summary>
        /// 实体视图
        /// </summary>
        public Int32 EntityViewId { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public String PeriodStr { get; set; }

        /// <summary>
        /// 版本时间时点值
        /// </summary>
        public DateTime QueryVerDateTime { get; set; }

        /// <summary>
        /// 过滤
        /// </summary>
        public String Filter { get; set; }

        /// <summary>
        /// 实体键清单
        /// </summary>
        public String[] EntityKeys { get; set; }

        /// <summary>
        /// EntityPath is both an input, for QueryEntityByPath, and an output, for
        /// GetPathByEntityKey.
        /// </summary>
        public String[] EntityPath { get; set; }

        /// <summary>
        /// 返回项目信息
        /// </summary>
        public List<TreeNodeDataItem> ResultEntityItems { get; set; }

        /// <summary>
        /// GetAllChildItemsEx fills this property; that method passes several parent keys at once.
        /// </summary>
        public List<List<TreeNodeDataItem>> ResultEntityItemsEx { get; set; }

        public List<int> ResultEntityStates { get; set; }

        public List<StateItem> StateItems { get; set; }

        public String ExpandKey { get; set; }

        public List<string> ExpandNodesPath { get; set; }

        /// <summary>
        /// Only the input slots are cleared, so a value from an earlier query does not carry into
        /// the next one. ExpandKey and all result properties keep their previous values until an
        /// operation overwrites them.
        /// </summary>
        void Reset()
        {
            Filter = null;
            EntityKeys = null;
            EntityPath = null;
        }

        public List<TreeNodeDataItem> GetChildItems(string parentEntityKey)
        {
            Reset();
            // The single key is wrapped in a one-element array because the bound EntityKeys slot
            // holds an array.
            this.EntityKeys = new string[] { parentEntityKey };
            this.Action("ModelNEntityCache.GetChild");
            return this.ResultEntityItems;
        }

        public List<TreeNodeDataItem> GetAllChildItems(string parentEntityKey)
        {
            Reset();
            this.EntityKeys = new string[] { parentEntityKey };
            this.Action("ModelNEntityCache.GetAllChild");
            return this.ResultEntityItems;
        }


        /// <summary>
        /// After QueryExpandedNodes runs, the nodes are returned from ResultEntityItems and the
        /// matching paths from ExpandNodesPath through the out parameter.
        /// </summary>
        public List<TreeNodeDataItem> GetExpandNodes(string expandKey , out List<string> expandNodesPath)
        {
            Reset();
            ExpandKey = expandKey;
            this.Action("ModelNEntityCache.QueryExpandedNodes");
            expandNodesPath = ExpandNodesPath;
            return this.ResultEntityItems;
        }

        public List<List<TreeNodeDataItem>> GetAllChildItemsEx(string[] parentEntityKey)
        {
            Reset();
            this.EntityKeys = parentEntityKey;
            this.Action("ModelNEntityCache.GetAllChildEx");
            return ResultEntityItemsEx;
        }

        public List<TreeNodeDataItem> QueryItemByFilter(string filter)
        {
            Reset();
            this.Filter = filter;
            this.Action("ModelNEntityCache.QueryItemByFilter");
            return this.ResultEntityItems;
        }

        /// <summary>
        /// 根据公式查询实体
        /// </summary>
        /// <param name="fml"></param>
        /// <returns></returns>
        public List<TreeNodeDataItem> QueryItemByFormula(string fml)
        {
            Reset();
            this.Filter = fml;
            // The formula travels in the same Filter slot as a plain filter, and only the
            // operation name tells the provider how to read it.
            this.Action("ModelNEntityCache.QueryItemByFormula");
            return this.ResultEntityItems;
        }

        public string[] GetPathByEntityKey(string entityKey)
        {
            Reset();
            this.EntityKeys = new string[] { entityKey };
            this.Action("ModelNEntityCache.GetPathByEntityKey");
            // Reset cleared EntityPath, so it holds only what the GetPathByEntityKey operation put
            // there.
            return this.EntityPath;
        }

        public List<TreeNodeDataItem> QueryEntityByPath(string path)
        {
            Reset();
            // Path segments are split on ';', so "A;B;C" becomes {"A","B","C"}, and a null path
            // throws before Action runs.
            this.EntityPath = path.Split(';');
            this.Action("ModelNEntityCache.QueryEntityByPath");
            return this.ResultEntityItems;
        }

        public List<TreeNodeDataItem> QueryEntityByEntityKeys(string[] entityKeys)
        {
            Reset();
            this.EntityKeys = entityKeys;
            this.Action("ModelNEntityCache.QueryEntityByEntityKeys");
            return this.ResultEntityItems;
        }

        public List<int> QueryEntityStates(String[] entityKeys)
        {
            Reset();
            this.EntityKeys = entityKeys;
            this.Action("ModelNEntityCache.QueryEntityStates");
            return this.ResultEntityStates;
        }

        public List<StateItem> QueryEntityStateItems(String[] entityKeys)
        {
            Reset();
            this.EntityKeys = entityKeys;
            this.Action("ModelNEntityCache.QueryEntityStateItems");
            return this.StateItems;
        }

        /// <summary>
        /// 根据传入的路径集合，查询相应的实体树节点集合，与传入集合一一对应
        /// </summary>
        /// <param name="newPaths"></param>
        /// <returns></returns>
        public List<TreeNodeDataItem> GetItemsByPath(string[] newPaths)
        {
            Reset();
            // The paths are sent through EntityKeys, not EntityPath, one per element and in the
            // caller's order.
            this.EntityKeys = newPaths;
            this.Action("ModelNEntityCache.GetItemsByPath");
            return this.ResultEntityItems;
        }

    }

}

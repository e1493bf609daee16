/*
 * Pairs an entity tree model with the reset message used to reload it, and defines that message's
 * content. MSChangeView stores both references from its constructor. Its read-only properties pass
 * through the provider's old and current view and group ids, the bound data source and the model
 * name, and they are read fresh on every access. MSGResetEntityTree is a settable property bag
 * with no logic of its own: whoever builds it fills in the selection, filter, root and query
 * objects that the tree load needs.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Menu;
using CaltaFen.ROL.UI.Controls.Menu.Items;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Event;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Profile;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.BLL.EntityCommon;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.BLL.BSContext;
namespace CaltaFen.ROL.UI.EntityTree
{
    public class MSChangeView
    {
        /// <summary>
        /// Every pass-through property below dereferences Model and Model.Provider, so both must be
        /// set before any of them is read; the public setter lets the model be replaced after
        /// construction.
        /// </summary>
        public EntityTreeModel Model { get; set; }
        /// <summary>
        /// The Old values read OldEntityViewId and OldEntityGroupId from the provider, while the
        /// New values further down read its EntityViewId and EntityGroupId, so each pair compares
        /// two separate provider fields.
        /// </summary>
        public int OldEntityViewId
        {
            get
            {
                return Model.Provider.OldEntityViewId;
            }
        }
        public int OldEntityGroupId
        {
            get
            {
                return Model.Provider.OldEntityGroupId;
            }
        }
        public int NewEntityGroupId
        {
            get
            {
                return Model.Provider.EntityGroupId;
            }
        }
        public int NewEntityViewId
        {
            get
            {
                return Model.Provider.EntityViewId;
            }
        }
        public string ModelName
        {
            get
            {
                return Model.Name;
            }
        }
        public MSGResetEntityTree ResetEntityTreeData { get; set; }
        /// <summary>
        /// 绑定的模型视图名
        /// </summary>
        public string BindsDS
        {
            get
            {
                return Model.Provider.BindDS;
            }
        }
        /// <summary>
        /// Stores both arguments as given with no null check; a null model only fails later, when a
        /// pass-through property is read.
        /// </summary>
        public MSChangeView(EntityTreeModel entityTreeModel,
            MSGResetEntityTree resetEntityTree)
        {
            this.Model = entityTreeModel;
            this.ResetEntityTreeData = resetEntityTree;
        }
    }

    /// <summary>
    /// 指定加载视图数据时，要发送的消息类
    /// 
    /// EntityGroupId 视图组Id
    /// EntityViewId 视图Id
    /// UnfoldedKeys 展开所有指定EntitKey的树节点（这里传入全部父节点），
    /// ForceViewKey 强制视图切换的键标识
    /// 
    /// </summary>
    public class MSGResetEntityTree
    {
        /// <summary>
        /// 加载树时使用的视图组。如果指明使用指定视图才加载树，此属性可以为空。为空时默认将模型名称填充进来。
        /// </summary>
        public string ModelNameBase
        {
            get;
            set;
        }
        /// <summary>
        /// 选中实体键（不是级次）,支持多选
        /// </summary>
        public Dictionary<string, string[]> SelectedKeys { get; set; }
        /// <summary>
        /// 展开的节点，（这里是展开每个可选级次的第一节点，消息会发两次实现级次切换）
        /// </summary>
        public string[] UnfoldedKeys { get; set; }
        /// <summary>
        ///加载完数据后的执行脚本
        /// </summary>
        public string EvalScript { get; set; }

        /// <summary>
        /// 实体组ID
        /// </summary>
        public int EntityGroupId { get; set; }

        /// <summary>
        /// 当前实体视图定义ID
        /// </summary>
        public int EntityViewId { get; set; }
        public int TaskId { get; set; }
        /// <summary>
        /// 填报内容过滤条件
        /// </summary>
        public string PeriodId { get; set; }
        // 填报区划代码筛选条件
        public string AreaCode { get; set; }
        /// <summary>
        /// 行过滤公式
        /// </summary>
        public string RowFilter { get; set; }

        /// <summary>
        /// 是否有根节点
        /// </summary>
        public bool HasRootNode { get; set; }
        /// <summary>
        /// 根节点键
        /// </summary>
        public string[] RootKeys { get; set; }
        /// <summary>
        /// 查询版本日期
        /// </summary>
        public long QueryVersionDate { get; set; }
        /// <summary>
        /// 强制视图切换的键标识
        /// </summary>
        public string ForceViewKey { get; set; }
        public string BindDS { get; set; }
        /// <summary>
        /// 全部实体数量
        /// </summary>
        public int AllEntityCount { get; set; }

        /// <summary>
        /// EntityViewDefine, EntityQuery and EntityTable carry already-built objects alongside the
        /// plain id and filter values above.
        /// </summary>
        public EntityViewDefine EntityViewDefine { get; set; }

        public IEntityQuery EntityQuery { get; set; }

        public IEntityTable EntityTable { get; set; }
        /// <summary>
        /// 实体权限代码
        /// </summary>
        public int AuthorityOperations { get; set; }
    }
}

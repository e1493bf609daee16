using System;

namespace CaltaFen.ROL.UI.EntityTree.New
{
    /// <summary>
    /// 实体树组件 model 自定义属性和前端方法常量类
    /// </summary>
    public static class EntityTreeControlConst
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        public const string ModelName = "ModelNEntityTree";
        /// <summary>
        /// 模型类型
        /// </summary>
        public const string ModelType = "ModelTEntityTree";

        /// <summary>
        /// 前端方法名：加载树根节点
        /// </summary>
        public const string ActionLoadRoot = "LoadRoot";
        /// <summary>
        /// 前端方法名：加载树子节点
        /// </summary>
        public const string ActionLoadChildNodes = "LoadChildNodes";
        /// <summary>
        /// 前端方法名：模糊查询节点
        /// </summary>
        public const string ActionFilter = "Filter";
        /// <summary>
        /// 前端方法名：模糊查询节点路径
        /// </summary>
        public const string ActionGetFilterNodePath = "GetFilterNodePath";
        /// <summary>
        /// 前端方法名：选中某一实体后，加载树根节点（任务树特有）
        /// </summary>
        public const string ActionLoadRootByEntitySelect = "LoadRootByEntitySelect";
        /// <summary>
        /// 前端方法名：选中某一实体后，加载指定树节点
        /// </summary>
        public const string ActionLoadChildNodesByEntitySelect = "LoadChildNodesByEntitySelect";
        /// <summary>
        /// 前端方法名：获取所有对象视图
        /// </summary>
        public const string ActionGetAllEntityViews = "GetAllEntityViews";
        /// <summary>
        /// 前端方法名：选中新的对象视图
        /// </summary>
        public const string ActionChangeEntityView = "ChangeEntityView";
        /// <summary>
        /// 前端方法名：获取已经展开的节点路径
        /// </summary>
        public const string ActionGetExpandedNodes = "GetExpandedNodes";

        /// <summary>
        /// 树结构模型属性：当前选中节点
        /// </summary>
        public const string CurrentNode = "CurrentNode";
        /// <summary>
        /// 树结构模型属性：加载树子节点的页面
        /// </summary>
        public const string ChildNodes = "ChildNodes";
        /// <summary>
        /// 树结构模型属性：树模糊查询结果集
        /// </summary>
        public const string FilterResult = "FilterResult";
        /// <summary>
        /// 树选中模型属性：树模糊查询关键字
        /// </summary>
        public const string KeyWords = "KeyWords";
        /// <summary>
        /// 树结构模型属性：树的基础ModelName
        /// </summary>
        public const string ModelNameBase = "ModelNameBase";
        /// <summary>
        /// 树结构模型属性：对象视图Id
        /// </summary>
        public const string EntityViewId = "EntityViewId";
        /// <summary>
        /// 树选中模型属性：任务ID
        /// </summary>
        public const string TaskId = "TaskId";
        /// <summary>
        /// 树选中模型属性：期间ID
        /// </summary>
        public const string PeriodId = "PeriodId";
        /// <summary>
        /// 树选中模型属性：组织机构编码
        /// </summary>
        public const string AreaCode = "AreaCode";
        /// <summary>
        /// 树选中模型属性：树模糊查询所在的位置
        /// </summary>
        public const string Index = "Index";
        /// <summary>
        /// 树选中模型属性：树是否已全部加载
        /// </summary>
        public const string IsLoadedAllNodes = "IsLoadedAllNodes";
        /// <summary>
        /// 树选中模型属性：树初始化加载节点数量
        /// </summary>
        public const string GenerateSize = "GenerateSize";
        /// <summary>
        /// 树选中模型属性：树模糊查询节点名称，用于查询树表头系统超链接
        /// </summary>
        public const string FilterNodeName = "FilterNodeName";
        /// <summary>
        /// These key names are matched as plain strings by the client model, so renaming one breaks
        /// the client side unless it changes too.
        /// </summary>
        public const string SelectedEntityKeyDatas = "SelectedEntityKeyDatas";
        /// <summary>
        /// The same strings serve as property names and action names, so each value must stay
        /// unique within this class.
        /// </summary>
        public const string TreeRoots = "TreeRoots";
        /// <summary>
        /// FilterIndex and FilterPageCount page through fuzzy-search results, alongside Index and
        /// FilterResult.
        /// </summary>
        public const string FilterIndex = "FilterIndex";
        public const string FilterPageCount = "FilterPageCount";
        /// <summary>
        /// Group and view keys are read with EntityViewId when loading nodes for a chosen group or
        /// view.
        /// </summary>
        public const string EntityGroupId = "EntityGroupId";
        public const string AllEntityViews = "AllEntityViews";
        /// <summary>
        /// ExpandNodeKey names one node to expand, while ExpandNodesPath holds the paths already
        /// expanded.
        /// </summary>
        public const string ExpandNodeKey = "ExpandNodeKey";

        /// <summary>
        /// 树节点已展开的路径
        /// </summary>
        public const string ExpandNodesPath = "ExpandNodesPath";

        /// <summary>
        /// 打开树的版本时期
        /// </summary>
        public const string QueryVersionDate = "QueryVersionDate";


    }
}

namespace CaltaFen.ROL.UI.EntityTree.New
{
    /// <summary>
    /// 录入树 model 自定义属性名称静态类
    /// </summary>
    public static class DataInputEntityTreeModelConst
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        public const string ModelName = "ModelNDataInputEntityTree";
        /// <summary>
        /// 模型类型名称
        /// </summary>
        public const string ModelType = "ModelTDataInputEntityTree";

        /// <summary>
        /// 当前参数中的任务信息
        /// </summary>
        public const string TaskInfo = "TaskInfo";
        /// <summary>
        /// 所有对象视图的实体总数
        /// </summary>
        public const string AllEntityCount = "AllEntityCount";
        /// <summary>
        /// 当前视图中的实体总数
        /// </summary>
        public const string EntityViewCount = "EntityViewCount";
        /// <summary>
        /// 当前视图
        /// </summary>
        public const string CurrentEntityViewId = "CurrentEntityViewId";
        /// <summary>
        /// 所有组织机构，所有对象。true;false —查当前用户可查询的组织机构
        /// </summary>
        public const string IsAll = "IsAll";
        /// <summary>
        /// 树结构模型属性：当前选中节点
        /// </summary>
        public const string CurrentEntity = "CurrentEntity";
        /// <summary>
        /// 树结构模型属性：默认加载的树节点路径
        /// </summary>
        public const string SelectedEntityKeyDatas = "SelectedEntityKeyDatas";
        /// <summary>
        /// 树结构模型属性：当前选中实体名称
        /// </summary>
        public const string CurrentEntityName = "CurrentEntityName";
        /// <summary>
        /// 树结构模型属性：默认加载的树节点路径(加载树最上次层级) 如：1.2
        /// </summary>
        public const string DefaultPathString = "DefaultPathString";
        /// <summary>
        /// 系统档案：录入树默认显示实体（实体关键字）
        /// </summary>
        public const string DefaultEntity = "entitymanage_DefaultEntity";

        /// <summary>
        /// 前端方法名：获取默认需要加载的树节点路径  
        /// </summary>
        public const string ActionGetDefaultPathString = "GetDefaultPathString";
        /// <summary>
        /// 前端方法名：选中节点切换
        /// </summary>
        public const string ActionSeletedEntityChange = "SeletedEntityChange";
    }
}

using CaltaFen.ROL.UI.Model;
namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    /// <summary>
    /// Keys and action names shared by the entity management models; each nested class holds the
    /// Provider keys of one model, so a renamed value must change on both the page and the model
    /// side.
    /// </summary>
    public static class EntityManageConst
    {
        /// <summary>
        /// Keys for the field selection model; the page sends TableId and reads back FieldItems.
        /// </summary>
        public class FieldSelectConst
        {
            #region 字段选择
            /// <summary>
            /// 模型唯一名称
            /// </summary>
            public const string ModelName = "ModelNFieldSelect";
            /// <summary>
            /// 模型类型
            /// </summary>
            public const string ModelType = "ModelTFieldSelect";
            /// <summary>
            /// 初始化
            /// </summary>
            public const string ActionInit = "Init";

            /// <summary>
            /// Read by FieldSelectModel as an int, so the page must send a number, not a string.
            /// </summary>
            public const string TableId = "TableId";
            /// <summary>
            /// Written by FieldSelectModel as a list of FieldSelectItem, with table-valued fields
            /// left out.
            /// </summary>
            public const string FieldItems = "FieldItems";
            #endregion
        }


        /// <summary>
        /// Keys for the export model; Submit casts each value directly, so a missing key or a value
        /// of another type fails the whole export.
        /// </summary>
        public class EntitysExportConst
        {
            #region 实体导出
            /// <summary>
            /// 模型唯一名称
            /// </summary>
            public const string ModelName = "ModelNEntitysExport";
            /// <summary>
            /// 模型类型
            /// </summary>
            public const string ModelType = "ModelTEntitysExport";
            /// <summary>
            /// 提交按钮
            /// </summary>
            public const string ActionSubmit = "Submit";

            /// <summary>
            /// 存储表Id
            /// </summary>
            public const string TableId = "TableId";
            /// <summary>
            /// 查询版本
            /// </summary>
            public const string QueryVersionDate = "QueryVersionDate";
            /// <summary>
            /// 指定的实体key集合
            /// </summary>
            public const string SelectedEntityKeyDatas = "SelectedEntityKeyDatas";
            /// <summary>
            /// 导出文件类型
            /// </summary>
            public const string FileType = "FileType";
            /// <summary>
            /// 属性Id集合
            /// </summary>
            public const string FieldIds = "FieldIds";
            /// <summary>
            /// 导出文件流
            /// </summary>
            public const string ExportData = "ExportData";
            /// <summary>
            /// 错误提示
            /// </summary>
            public const string AlertMessage = "AlertMessage";
            #endregion
        }


        /// <summary>
        /// Keys for the import model; the table key here is spelled TableID, unlike TableId in the
        /// field selection and export keys, so the page must send the exact casing.
        /// </summary>
        public class ImportEntityDataConst
        {
            #region 实体导入
            /// <summary>
            /// 模型唯一名称
            /// </summary>
            public const string ModelName = "ModelNImportEntityData";
            /// <summary>
            /// 模型类型
            /// </summary>
            public const string ModelType = "ModelTImportEntityData";

            /// <summary>
            /// 提交按钮
            /// </summary>
            public const string ActionSubmit = "Submit";
            /// <summary>
            /// 视图唯一标识
            /// </summary>
            public const string EntityViewId = "EntityViewId";
            /// <summary>
            /// 是否支持版本
            /// </summary>
            public const string SupportDatedVersion = "SupportDatedVersion";
            /// <summary>
            /// 查询版本
            /// </summary>
            public const string QueryVersionDate = "QueryVersionDate";
            /// <summary>
            /// 导入文件流
            /// </summary>
            public const string FileStream = "FileStream";
            /// <summary>
            /// 文件类型
            /// </summary>
            public const string FileType = "FileType";
            /// <summary>
            /// 是否置换模式
            /// </summary>
            public const string IsDisplaceMode = "IsDisplaceMode";
            /// <summary>
            /// 执行消息
            /// </summary>
            public const string AlertMessage = "AlertMessage";

            /// <summary>
            /// 实体存储表ID
            /// </summary>
            public const string TableID = "TableID";
            #endregion

        }

        /// <summary>
        /// Keys for the right-click edit panel; its TableId constant holds the string TableID, so
        /// the name and the key value differ in casing.
        /// </summary>
        public class EntityManageAllConst
        {
            #region 右键菜单编辑操作面板
            /// <summary>
            /// 模型唯一名称
            /// </summary>
            public const string ModelName = "ModelNEntityManage";
            /// <summary>
            /// 模型类型
            /// </summary>
            public const string ModelType = "ModelTEntityManage";
            /// <summary>
            /// 构建新页面排序菜单
            /// </summary>
            public const string ActionInitFieldGroup = "InitFieldGroup";

            /// <summary>
            /// Action name for loading the field list of the edit panel.
            /// </summary>
            public const string ActionLoadFields="LoadFields";
            /// <summary>
            /// 右键菜单新建
            /// </summary>
            public const string ActionNewEntity = "NewEntity";
            /// <summary>
            /// 删除或终止实体
            /// </summary>
            public const string ActionDeleteOrLogOutEntity = "DeleteOrLogOutEntity";
            /// <summary>
            /// 批量删除
            /// </summary>
            public const string ActionBatchDelete = "BatchDelete";
            /// <summary>
            /// 引用
            /// </summary>
            public const string ActionRefInsert = "RefInsert";
            /// <summary>
            /// 移动
            /// </summary>
            public const string ActionMove = "Move";

            /// <summary>
            /// 是否构建信息的字段排序菜单
            /// </summary>
            public const string InitFieldGroup = "InitFieldGroup";
            /// <summary>
            /// 操作类型
            /// </summary>
            public const string OptType = "OptType";
            /// <summary>
            /// 配置实体的显示模式
            /// </summary>
            public const string Mode = "Mode";
            /// <summary>
            /// 是否是清除用户
            /// </summary>
            public const string IsDeleteUser= "IsDeleteUser";
            /// <summary>
            /// 待删除的实体集Key
            /// </summary>
            public const string SelectedEntityKeys = "SelectedEntityKeys";
            /// <summary>
            /// 实体视图
            /// </summary>
            public const string EntityViewId = "EntityViewId";
            /// <summary>
            /// 存储表Id
            /// </summary>
            public const string TableId = "TableID";
            /// <summary>
            /// 当前操作实体对应属性的值
            /// </summary>
            public const string CurrentEntity = "CurrentEntity";
            /// <summary>
            /// 获取操作实体的所有属性对象集合
            /// </summary>
            public const string AllFields = "AllFields";
            /// <summary>
            /// 对应JSLIB词典
            /// </summary>
            public const string JsDic = "JSDic";
            /// <summary>
            /// 传递到编辑页面的属性与值的键值对
            /// </summary>
            public const string FieldsValue = "FieldsValue";

            /// <summary>
            /// 是否支持版本
            /// </summary>
            public const string SupportDatedVersion = "SupportDatedVersion";
            /// <summary>
            /// 查询版本
            /// </summary>
            public const string QueryVersionDate = "QueryVersionDate";
            /// <summary>
            /// 执行消息
            /// </summary>
            public const string AlertMessage = "AlertMessage";
            /// <summary>
            /// 请求获取实体所有属性键值对
            /// </summary>
            public const string GetFieldsValue = "GetFieldsValue";

            /// <summary>
            /// 当前实体的标题属性值，用于在编辑界面全局显示。
            /// </summary>
            public const string CurrentEntityTitle = "CurrentEntityTitle";
            #endregion
        }
    }
}

/*
 * Holds fixed UI strings used as window titles and prompts of entity maintenance.
 */
namespace CaltaFen.ROL.UI.Res
{
    /// <summary>
    /// 界面文字：实体维护的窗口标题与提示
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// These are const fields, so their text is compiled into every assembly that uses them;
        /// changing a value needs those assemblies rebuilt.
        /// </summary>
        public const string SELECTREFERMULTIVERENTITY = "选择引用的多版本实体";
        public const string RELATION_INSERT = "关联插入";
        public const string FILTRATION_ENTITY = "过滤实体";
        public const string INPORTENTITY = "导入实体";
        public const string EXPORTENTITY = "导出实体";
        public const string LOGOUTENTITY = "注销实体";
        public const string CHEDY = "批量删除";
        public const string DWDY = "批量删除";
        public const string ENTITYCACHE = "实体分组管理";
        public const string PLEASESELECTEDANUNIT = "请选择一个单位";
        public const string UNITMULTIVERSIONMANAGESYSTEM = "单位多版本管理";
        public const string SELECTUNIT = "选择单位";
        public const string DELETEENTITY = "删除实体";
        public const string NOSELECTEDITEMS = "没有选中任何结点";
    }
}

/*
 * Holds constants only: control paths for the entity-maintenance dialogs, followed by the names
 * used in their addresses.
 */
namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体维护打开的模块地址（相对站点根）及其地址参数名
    /// </summary>
    public static class UrlResources
    {
        public const string MODULES_ENTITY_ENTITYTREE_ONEENTITYSELECT_ASCX = "Modules/Entity/EntityTree/OneEntitySelect.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_INSERTBATGUIDE_ASCX = "Modules/Entity/EntityManage/InsertBATGuide.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_FILTER_ASCX = "Modules/Entity/EntityManage/Filter.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_IMPORTENTITYS_ASCX = "Modules/Entity/EntityManage/ImportEntitys.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_EXPORTENTITYS_ASCX = "Modules/Entity/EntityManage/ExportEntitys.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_LOGOUTDLG_ASCX = "Modules/Entity/EntityManage/LogoutDlg.ascx";
        public const string MODULES_ENTITY_ENTITYMANAGE_SINGLEDELETEDLG_ASCX = "Modules/Entity/EntityManage/SingleDeleteDlg.ascx";

        /// <summary>
        /// These four constants are parameter names, not paths, and appear as keys in the address
        /// that opens a module.
        /// </summary>
        public const string DOMAINS = "Domains";
        public const string ENTITYVIEWID = "EntityViewId";
        public const string QUERYVERSIONDATE = "QueryVersionDate";
        public const string OPERATENAME = "OperateName";
    }
}

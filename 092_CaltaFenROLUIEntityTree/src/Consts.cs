/*
 * Holds string constants for the entity-management tree: one fixed key for the tree's root entry
 * and the command keys of its toolbar items. The items fall into general entity-editing commands
 * and, inside the version region, commands for unit history versions. The class has no state or
 * behaviour. Every value is a compile-time constant, so any assembly that references one gets the
 * value copied in at build time and must be rebuilt when it changes.
 */
using System.Web.UI;
using System.Xml.Serialization;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class Consts
    {
        /// <summary>
        /// Fixed key for the root of the entity tree, defined once here so every comparison uses
        /// the same literal.
        /// </summary>
        public const string EntityRootKey = "$root_0AZ$";

        /// <summary>
        /// Each toolbar key value is EntityManage_ followed by the command word, which is what
        /// matching against these keys relies on rather than the constant names.
        /// </summary>
        public const string ToolbarItem_EntityManage_Entity = "EntityManage_Entity";
        /// <summary>
        /// 录入模式切换
        /// </summary>
        public const string ToolbarItem_EntityManage_InputMode = "EntityManage_InputMode";
        public const string ToolbarItem_EntityManage_InsertGroup = "EntityManage_InsertGroup";
        /// <summary>
        /// The value is spelled EntityManage_BeforInsert, which differs from the constant's name,
        /// so any match must use this exact value.
        /// </summary>
        public const string ToolbarItem_EntityManage_BeforeInsert = "EntityManage_BeforInsert";
        public const string ToolbarItem_EntityManage_AfterInsert = "EntityManage_AfterInsert";
        /// <summary>
        /// The AfterInsert keys differ only by the trailing count in their values: 10, 15, 20, 50,
        /// 100 and 200.
        /// </summary>
        public const string ToolbarItem_EntityManage_AfterInsert10 = "EntityManage_AfterInsert10";
        public const string ToolbarItem_EntityManage_AfterInsert15 = "EntityManage_AfterInsert15";
        public const string ToolbarItem_EntityManage_AfterInsert20 = "EntityManage_AfterInsert20";
        public const string ToolbarItem_EntityManage_AfterInsert50 = "EntityManage_AfterInsert50";
        public const string ToolbarItem_EntityManage_AfterInsert100 = "EntityManage_AfterInsert100";
        public const string ToolbarItem_EntityManage_AfterInsert200 = "EntityManage_AfterInsert200";
        public const string ToolbarItem_EntityManage_Insert = "EntityManage_Insert";
        public const string ToolbarItem_EntityManage_ReferInsert = "EntityManage_ReferInsert";
        public const string ToolbarItem_EntityManage_Delete = "EntityManage_Delete";
        public const string ToolbarItem_EntityManage_BatchDelete = "EntityManage_BatchDelete";
        public const string ToolbarItem_EntityManage_Logout = "EntityManage_Logout";
        public const string ToolbarItem_EntityManage_MoveUp = "EntityManage_MoveUp";
        public const string ToolbarItem_EntityManage_MoveDown = "EntityManage_MoveDown";
        public const string ToolbarItem_EntityManage_Filter = "EntityManage_Filter";
        public const string ToolbarItem_EntityManage_Import = "EntityManage_Import";
        public const string ToolbarItem_EntityManage_Export = "EntityManage_Export";
        /// <summary>
        /// 枚举维护
        /// </summary>
        public const string ToolbarItem_EntityManage_EnumMaint = "EntityManage_EnumMaint";
        /// <summary>
        /// 切换录入窗口风格
        /// </summary>
        public const string ToolbarItem_EntityManage_FormStyle = "EntityManage_FormStyle";
        /// <summary>
        /// Current, Save, State and Close are plain command identifiers whose values carry no extra
        /// data.
        /// </summary>
        public const string ToolbarItem_EntityManage_Current = "EntityManage_Current";
        public const string ToolbarItem_EntityManage_Save = "EntityManage_Save";
        public const string ToolbarItem_EntityManage_State = "EntityManage_State";
        public const string ToolbarItem_EntityManage_Close = "EntityManage_Close";


        #region 版本节点
        /// <summary>
        /// 每个单位对应的历史版本维护
        /// </summary>
        public const string ToolbarItem_EntityManage_GroupManager = "EntityManage_GroupManager";
        /// <summary>
        /// 检查是否有过期单位的历史版本
        /// </summary>
        public const string ToolbarItem_EntityManage_CheckExGroup = "EntityManage_CheckExGroup";
        /// <summary>
        /// Key for the version group entry of this region, the only key here without a summary
        /// text.
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionGroup = "EntityManage_VersionGroup";
        /// <summary>
        /// 管理版本
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionMagager = "EntityManage_VersionMagager";
        /// <summary>
        /// 检查版本
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionCheck = "EntityManage_VersionCheck";
        /// <summary>
        /// 检查所有
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionAllCheck = "EntityManage_VersionAllCheck";
        /// <summary>
        /// 设置版本所属时期
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionExDate = "EntityManage_VersionExDate";
        /// <summary>
        /// 设置版本所属结束时期
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionExEndDate = "EntityManage_VersionExEndDate";
        /// <summary>
        /// 批量变更单位
        /// </summary>
        public const string ToolbarItem_EntityManage_VersionChangeDWZDM = "EntityManage_VersionChangeDWZDM";
        /// <summary>
        /// 版本合并
        /// </summary>
        public const string ToolbarItem_EntityManage_MergeVersion = "EntityManage_MergeVersion"; 
        #endregion
    }
}

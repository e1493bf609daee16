/*
 * Builds the entity-management toolbar and keeps its buttons in step with the page state. On every
 * request OnInit subscribes OnRefreshToolbar to MSGRefreshToolbar messages and recreates all tool
 * items through InitToolItems. It then calls Update, but only on the first, non-postback request.
 * Each refresh message first hides every button the handler manages, then re-shows a set chosen by
 * the message's input mode, table kind and version flags, and finally writes the entity title into
 * the header text item. Every click goes through one handler that rebroadcasts the clicked item's
 * Name as an MSGToolbarItemClicked message, so listeners tell buttons apart only by their Name
 * strings.
 */
using System;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// The toolbar keeps no fields beyond these string constants; all visibility, title and data
    /// state lives in the items registered with the base WebToolbar through AddItem.
    /// </summary>
    [Model]
    public class EntityManageToolBar : WebToolbar
    {
        /// <summary>
        /// Every tool item gets one of these two Target values. The header target is used by the
        /// entity title, static-tree update, form style, import/export, version and close items.
        /// The default target is used by the input-mode, insert, edit, filter, save, state and
        /// group-manager items.
        /// </summary>
        private const string target_default = "default";
        private const string target_header = "header";

        /// <summary>
        /// Group value used only by the input-mode switch item.
        /// </summary>
        private const string GlobleGroup = "globle";

        /// <summary>
        /// Group value shared by the row-editing buttons (insert, reference insert, delete, batch
        /// delete, logout, move up/down, filter) and the group-manager button.
        /// </summary>
        private const string EntityEditGroup = "entity_edit";

        /// <summary>
        /// Group value used only by the save button.
        /// </summary>
        private const string SaveGroup = "save";

        public override void OnInit(HttpContext context)
        {
            // The base initialisation runs first, so the handler and the items below are
            // registered on an already initialised toolbar.
            base.OnInit(context);
            //监听MSGRefreshToolbar消息
            Register<MSGRefreshToolbar>(OnRefreshToolbar);

            // Runs on every request, postbacks included. The Name values assigned here are the
            // keys that OnRefreshToolbar passes to SetVisable, SetItemTitle and SetItemData, and
            // that OnToolBarItemClick forwards.
            InitToolItems();

            // Update is skipped on postbacks; only the initial request triggers it.
            if (!IsPostBack)
            {
                Update();
            }
        }


        /// <summary>
        /// Recomputes visibility from scratch for one MSGRefreshToolbar message. Later calls in
        /// this method override earlier ones for the same name, so the order of the blocks below
        /// decides the final state.
        /// </summary>
        private void OnRefreshToolbar(object sender, MSGRefreshToolbar msg)
        {
            // Reset phase: each name in this block is hidden before any rule decides to show it.
            // This stops a button shown for a previous mode or table from carrying over.
            SetVisable("EntityManage_Entity", false);

            //input

            SetVisable("EntityManage_InputMode", false);

            SetVisable("EntityManage_BeforInsert", false);
            SetVisable("EntityManage_AfterInsert", false);
            SetVisable("EntityManage_AfterInsert10", false);
            SetVisable("EntityManage_AfterInsert15", false);
            SetVisable("EntityManage_AfterInsert20", false);
            SetVisable("EntityManage_AfterInsert50", false);
            SetVisable("EntityManage_AfterInsert100", false);
            SetVisable("EntityManage_AfterInsert200", false);
            SetVisable("EntityManage_Filter", false);

            //form,grid
            SetVisable("EntityManage_Insert", false);
            SetVisable("EntityManage_ReferInsert", false);
            SetVisable("EntityManage_Delete", false);
            SetVisable("EntityManage_BatchDelete", false);
            SetVisable("EntityManage_Logout", false);
            SetVisable("EntityManage_MoveUp", false);
            SetVisable("EntityManage_MoveDown", false);
            SetVisable("EntityManage_Filter", false);

            //enum,form,grid,input
            SetVisable("EntityManage_Import", false);
            SetVisable("EntityManage_Export", false);
            SetVisable("EntityManage_EnumMaint", false);
            SetVisable("EntityManage_FormStyle", false);
            SetVisable("EntityManage_Save", false);
            SetVisable("EntityManage_State", false);
            SetVisable("EntityManage_Close", false);

            SetVisable("EntityManage_GroupManager", false);

            // The version buttons are hidden here too; the Multi-mode and DW-table rules below may
            // show some of them again.
            SetVisable("EntityManage_VersionMagager", false);
            SetVisable("EntityManage_VersionCheck", false);
            SetVisable("EntityManage_VersionAllCheck", false);
            SetVisable("EntityManage_MergeVersion", false);
            SetVisable("EntityManage_VersionExDate", false);
            SetVisable("EntityManage_VersionExEndDate", false);

            // TableId > 0 is tested first, and && short-circuits, so GetTableDefine is not called
            // for a zero or negative id. The group manager depends only on the table being a
            // property table, not on the input mode, and no later line in this method hides it
            // again.
            if (msg.TableId > 0 && EntityUtil.GetTableDefine(msg.TableId).Kind == TableKind.PropertyTable)
            {
                SetVisable("EntityManage_GroupManager", true);
            }

            // Three cases follow on InputMode: Input, Multi, and any other value. The fallback
            // shows only the title, static-tree update, form style and close buttons.
            if (msg.InputMode == EntityInputMode.Input)
            {
                SetVisable("EntityManage_Entity", true);

                SetVisable("EntityManage_InputMode", true);

                // In Input mode all eight insert-position buttons are shown together. The plain
                // insert, reference insert, logout, move and state items stay hidden.
                SetVisable("EntityManage_BeforInsert", true);
                SetVisable("EntityManage_AfterInsert", true);
                SetVisable("EntityManage_AfterInsert10", true);
                SetVisable("EntityManage_AfterInsert15", true);
                SetVisable("EntityManage_AfterInsert20", true);
                SetVisable("EntityManage_AfterInsert50", true);
                SetVisable("EntityManage_AfterInsert100", true);
                SetVisable("EntityManage_AfterInsert200", true);

                SetVisable("EntityManage_Filter", true);

                SetVisable("EntityManage_Delete", true);
                SetVisable("EntityManage_BatchDelete", true);

                SetVisable("EntityManage_Filter", true);

                SetVisable("EntityManage_Import", true);
                SetVisable("EntityManage_Export", true);
                SetVisable("EntityManage_EnumMaint", true);
                SetVisable("EntityManage_FormStyle", true);
                SetVisable("EntityManage_Save", true);
                SetVisable("EntityManage_Close", true);

                // The switch item's caption reflects the current mode. Input mode gets the
                // single-entry caption here, and Multi mode gets the grid caption set below.
                SetItemTitle("EntityManage_InputMode", "单例录入");
            }
            else if (msg.InputMode == EntityInputMode.Multi)
            {
                SetVisable("EntityManage_Entity", true);

                SetVisable("EntityManage_InputMode", true);

                // Exactly one of the two insert buttons is visible. The reference insert shows
                // when ReferVersionTable is true; the plain insert shows otherwise.
                SetVisable("EntityManage_Insert", !msg.ReferVersionTable);
                SetVisable("EntityManage_ReferInsert", msg.ReferVersionTable);

                SetVisable("EntityManage_Delete", true);
                SetVisable("EntityManage_BatchDelete", true);
                // Logout, MoveUp and MoveDown are switched on here, but the conditional calls
                // further down override them. Their final state therefore depends only on those
                // conditions.
                SetVisable("EntityManage_Logout", true);
                SetVisable("EntityManage_MoveUp", true);
                SetVisable("EntityManage_MoveDown", true);

                SetVisable("EntityManage_Import", true);
                SetVisable("EntityManage_Export", true);
                SetVisable("EntityManage_EnumMaint", true);
                SetVisable("EntityManage_FormStyle", true);
                SetVisable("EntityManage_Save", true);
                SetVisable("EntityManage_State", true);
                SetVisable("EntityManage_Close", true);

                // Logout stays visible only when the message reports dated-version support.
                SetVisable("EntityManage_Logout", msg.SupportDatedVersion);
                // The move buttons need input-order support, Mode 1, and a neighbouring row in
                // that direction. Example with Count 5: Index 0 hides MoveUp and shows MoveDown (0
                // < 4), while Index 4 shows MoveUp and hides MoveDown. With Count 1 both are
                // hidden.
                SetVisable("EntityManage_MoveUp", msg.SupportInputOrder && msg.Mode == 1 && msg.Index > 0);
                SetVisable("EntityManage_MoveDown", msg.SupportInputOrder && msg.Mode == 1 && msg.Index < msg.Count - 1);

                SetItemTitle("EntityManage_InputMode", "表格录入");
                // The State text item receives the message's ModeString only in Multi mode; the
                // other modes leave State hidden.
                SetItemData("EntityManage_State", msg.ModeString);

                // In Multi mode the version manager is shown only when IsDWTableUsedByManage is
                // set. The DW block below can still hide it again.
                if (msg.IsDWTableUsedByManage)
                {
                    SetVisable("EntityManage_VersionMagager", true);
                }
            }
            else
            {
                SetVisable("EntityManage_Entity", true);

                SetVisable("EntityManage_EnumMaint", true);
                SetVisable("EntityManage_FormStyle", true);
                SetVisable("EntityManage_Close", true);
            }

            // These DW-table rules run after the mode branch and override it. The all-unit check,
            // merge and two date-extension buttons appear whatever the input mode. Without
            // dated-version support they are hidden again, together with the version manager.
            // VersionCheck stays hidden in this branch.
            if (msg.IsDWTable)
            {
                SetVisable("EntityManage_VersionCheck", false);
                SetVisable("EntityManage_VersionAllCheck", true);
                SetVisable("EntityManage_MergeVersion", true);
                SetVisable("EntityManage_VersionExDate", true);
                SetVisable("EntityManage_VersionExEndDate", true);
                if (!msg.SupportDatedVersion)
                {
                    SetVisable("EntityManage_VersionMagager", false);
                    SetVisable("EntityManage_VersionAllCheck", false);
                    SetVisable("EntityManage_MergeVersion", false);
                    SetVisable("EntityManage_VersionExDate", false);
                    SetVisable("EntityManage_VersionExEndDate", false);
                }
            }

            // The title text is written in every mode, after all visibility changes.
            SetItemData("EntityManage_Entity", msg.EntityTitle);
        }

        /// <summary>
        /// Creates each tool item, sets its display properties and registers it with the shared
        /// click handler. The local variable is given a new ToolItem before every AddItem call, so
        /// each call receives a distinct instance. Names here must match the strings used in
        /// OnRefreshToolbar, so renaming an item means changing both places.
        /// </summary>
        private void InitToolItems()
        {
            ToolItem item = null;

            //globle
            item = new ToolItem();
            // This initial caption is replaced by SetItemTitle in OnRefreshToolbar whenever the
            // mode is Input or Multi.
            item.Name = "EntityManage_InputMode";
            item.Title = "单例输入";
            item.ImageCssClass = "entitymanage-changemode";
            item.Target = target_default;
            item.Style = "none";
            item.Group = GlobleGroup;
            AddItem(item, OnToolBarItemClick);


            //input mode
            item = new ToolItem();
            item.Name = "EntityManage_BeforInsert";
            // The trailing &nbsp; entities pad the titles so that the grouped insert buttons line
            // up at a similar width.
            item.Title = "前插1行&nbsp;&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-w";
            item.Target = target_default;
            // All eight insert-position buttons share Style "group" and the
            // EntityManage_InsertGroup group. The other items use Style "none" or "text" instead.
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert";
            item.Title = "后插1行&nbsp;&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert10";
            item.Title = "后插10行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert15";
            item.Title = "后插15行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert20";
            item.Title = "后插20行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert50";
            item.Title = "后插50行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert100";
            item.Title = "后插100行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_AfterInsert200";
            item.Title = "后插200行&nbsp;";
            item.ImageCssClass = "ui-icon ui-icon-arrowstop-1-e";
            item.Target = target_default;
            item.Style = "group";
            item.Group = "EntityManage_InsertGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Insert";
            item.Title = "新增";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-insert";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_ReferInsert";
            item.Title = "关联插入";
            item.Target = target_default;
            item.Style = "none";
            // Uses the same icon as the plain insert; OnRefreshToolbar shows at most one of the
            // two at a time.
            item.ImageCssClass = "entitymanage-insert";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Delete";
            item.Title = "删除";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-delete";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_BatchDelete";
            item.Title = "批量删除";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-delete";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Logout";
            item.Title = "注销";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-logout";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_MoveUp";
            item.Title = "上移";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-moveup";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_MoveDown";
            item.Title = "下移";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-movedown";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Filter";
            item.Title = "过滤";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-filter";
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Save";
            item.Title = "保存";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-save";
            item.Group = SaveGroup;
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_State";
            item.Title = "状态";
            item.Target = target_default;
            // A text-style item with a fixed width of 50. Its data is the ModeString set in Multi
            // mode, and it still goes through the common click handler.
            item.Style = "text";
            item.Width = 50;
            item.Group = "info";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_GroupManager";
            item.Title = "分组管理";
            item.Target = target_default;
            item.Style = "none";
            item.ImageCssClass = "GroupManager";
            // Although it sits in the edit group, the group manager's visibility is governed only
            // by the property-table check in OnRefreshToolbar.
            item.Group = EntityEditGroup;
            AddItem(item, OnToolBarItemClick);

            //header
            item = new ToolItem();
            item.Name = "EntityManage_Entity";
            item.Title = "实体";
            item.Target = target_header;
            // A header text item, 150 wide, whose data is replaced by the entity title on each
            // refresh.
            item.Style = "text";
            item.Width = 150;
            item.Group = "Header_BaseGroup";
            AddItem(item, OnToolBarItemClick);


            item = new ToolItem();
            item.Name = "EntityManage_EnumMaint";
            item.Title = "更新静态树";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-enumupdate";
            item.Group = "Header_BaseGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            // This name is not among those OnRefreshToolbar changes, so the refresh logic never
            // alters this item's visibility.
            item.Name = "EntityManage_Current";
            item.Title = "更新当前静态树";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-enumupdatecurrent";
            item.Group = "Header_BaseGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_FormStyle";
            item.Title = "生成全部表样";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-enummaint";
            item.Group = "Header_BaseGroup";
            AddItem(item, OnToolBarItemClick);

            //import/export
            item = new ToolItem();
            item.Name = "EntityManage_Import";
            item.Title = "导入";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "datainput-importdata";
            item.Group = "importexport";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Export";
            item.Title = "导出";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "datainput-exportdata";
            item.Group = "importexport";
            AddItem(item, OnToolBarItemClick);

            //dw
            item = new ToolItem();
            item.Name = "EntityManage_VersionAllCheck";
            item.Title = "检查所有单位";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-check";
            // The version items share EntityManage_VersionGroup, and their visibility is driven by
            // the DW and dated-version flags of the refresh message.
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_MergeVersion";
            item.Title = "合并多版本";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-check";
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_VersionCheck";
            item.Title = "多版本检查";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-check";
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_VersionExDate";
            item.Title = "开始时间扩展";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-extime";
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_VersionExEndDate";
            item.Title = "结束时间扩展";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-extime";
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_VersionMagager";
            item.Title = "多版本管理";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "dwmanage-multimanage";
            item.Group = "EntityManage_VersionGroup";
            AddItem(item, OnToolBarItemClick);

            item = new ToolItem();
            item.Name = "EntityManage_Close";
            item.Title = "关闭";
            item.Target = target_header;
            item.Style = "none";
            item.ImageCssClass = "entitymanage-close";
            // The close button sits in its own group; OnRefreshToolbar shows it in all three
            // input-mode cases.
            item.Group = "closeGroup";
            AddItem(item, OnToolBarItemClick);
        }


        /// <summary>
        /// One handler serves every item. It receives the item's Name and forwards it inside an
        /// MSGToolbarItemClicked message, leaving the actual action to whoever handles that
        /// message.
        /// </summary>
        private void OnToolBarItemClick(string name)
        {
            SendMessage(new MSGToolbarItemClicked(name));
        }
    }
}

/*
 * Base class for query-panel toolbar plugins. It names the toolbar items, builds ToolItem entries,
 * and renders drop-down choices as concatenated OptionHtml strings. It handles item clicks by
 * checking the current state and then delegating to the query services. Handlers reach the
 * toolbar, services and workspace only through three virtual properties that return null here, so
 * a derived class must override the ones it uses. Failures of state are reported through a client
 * message box rather than by exceptions.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.QueryPanel.Block;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    public class ToolbarPluginBase
    {
        /// <summary>
        /// These item names link registration and click handling: OnExports compares against
        /// Toolbar_Export_Excel, and OnDataArea reads the selection stored under Toolbar_DataArea,
        /// so changing a value changes which item those handlers see.
        /// </summary>
        public const string Toolbar_Target_01 = "target_01";
        public const string Toolbar_Target_02 = "target_02";
        public const string Toolbar_New = "Toolbar_New";
        public const string Toolbar_Layout = "Toolbar_Layout";
        public const string Toolbar_QueryData = "Toolbar_QueryData";
        public const string Toolbar_Save = "Toolbar_Save";
        public const string Toolbar_SaveTo = "Toolbar_SaveTo";
        public const string Toolbar_SaveData = "Toolbar_SaveData";
        public const string Toolbar_Calculate = "Toolbar_Calculate";
        public const string Toolbar_Check = "Toolbar_Check";
        public const string Toolbar_Set = "Toolbar_Set";
        public const string Toolbar_DataArea = "Toolbar_DataArea";
        public const string Toolbar_Export = "Toolbar_Export";
        public const string Toolbar_Export_Excel = "Toolbar_Export_Excel";
        public const string Toolbar_Export_Word = "Toolbar_Export_Word";
        public const string Toolbar_Print = "Toolbar_Print";
        public const string Toolbar_ShutDown = "Toolbar_ShutDown";
        public const string Toolbar_SelectUnits = "Toolbar_SelectUnits";
        public const string Toolbar_SelectPeriods = "Toolbar_SelectPeriods";
        public const string Toolbar_SelectFields = "Toolbar_SelectFields";
        public const string Toolbar_RelatedFields = "Toolbar_RelatedFields";
        public const string Toolbar_ConditionSetting = "Toolbar_ConditionSetting";
        public const string Toolbar_Show = "Toolbar_Show";
        public const string Toolbar_Insert = "Toolbar_Insert";
        public const string Toolbar_Delete = "Toolbar_Delete";
        public const string Toolbar_Block_CopyTo = "Toolbar_Block_CopyTo";
        public const string Toolbar_Transpose = "Toolbar_Transpose";
        public const string Toolbar_BasicPropty = "Toolbar_BasicPropty";
        public const string Toolbar_TitleSetting = "Toolbar_TitleSetting";
        public const string Toolbar_PreWarnSetting = "Toolbar_PreWarnSetting";
        public const string Toolbar_Grid_InsertBeforeRow = "Toolbar_Grid_InsertBeforeRow";
        public const string Toolbar_Grid_DelBeforeRow = "Toolbar_Grid_DelBeforeRow";
        public const string Toolbar_Grid_InsertAfterRow = "Toolbar_Grid_InsertAfterRow";
        public const string Toolbar_Grid_DelAfterRow = "Toolbar_Grid_DelAfterRow";
        public const string Toolbar_Grid_InsertBeforeColumn = "Toolbar_Grid_InsertBeforeColumn";
        public const string Toolbar_Grid_InsertAfterColumn = "Toolbar_Grid_InsertAfterColumn";
        public const string Toolbar_Grid_DelBeforeCol = "Toolbar_Grid_DelBeforeCol";
        public const string Toolbar_Grid_DelAfterCol = "Toolbar_Grid_DelAfterCol";
        public const string Toolbar_Grid_ShowRelatedFormulas = "Toolbar_Grid_ShowRelatedFormulas";
        public const string Toolbar_Grid_Unit = "Toolbar_Grid_Unit"; //行列单位设置
        public const string Toolbar_Grid_CellSetting = "Toolbar_Grid_CellSetting"; //单元格设置
        public const string Toolbar_Grid_ClearCellSetting = "Toolbar_Grid_ClearCellSetting";
        public const string Toolbar_Grid_SortType = "Toolbar_Grid_SortType";
        public const string Toolbar_Grid_ExtendPropty = "Toolbar_Grid_ExtendPropty";
        public const string Toolbar_Grid_FieldsSet = "Toolbar_Grid_FieldsSet";
        public const string Toolbar_Chart_ChartType = "Toolbar_Chart_ChartType";
        public const string Toolbar_Chart_Setting = "Toolbar_Chart_Setting";
        public const string Toolbar_Grid_Stat = "Toolbar_Grid_Stat"; //统计设置
        public const string Toolbar_Text_Setting = "Toolbar_Text_Setting";
        //口径管理
        public const string Toolbar_CaliberManage = "Toolbar_CaliberManage";
        public const string Toolbar_Upper = "Toolbar_Upper";
        public const string Toolbar_Downner = "Toolbar_Downner";
        public const string Toolbar_SurveyGrid_Setting = "Toolbar_SurveyGrid_Setting";
        public const string Toolbar_AdvancedSetting = "Toolbar_AdvancedSetting";
        public const string Toolbar_CreateChart = "Toolbar_CreateChart";

        /// <summary>
        /// Returns null in this class; AddToolItem, OnDataArea and OnBlockInsertItemClick
        /// dereference it, so they throw NullReferenceException unless a derived class supplies a
        /// toolbar.
        /// </summary>
        public virtual IQueryToolBarPlugin ToolBar
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Null here; every handler with a body calls through it, so an override is a precondition
        /// for using any of them.
        /// </summary>
        public virtual IQueryServices Services
        {
            get { return null; }
        }
        /// <summary>
        /// Null here; only OnPrints and OnTranspose use it, to list the blocks or to replace one.
        /// </summary>
        public virtual IQueryWorkspacePlugin Workspace
        {
            get { return null; }
        }

        #region
        /// <summary>
        /// Fills a new ToolItem from the arguments and registers it with the toolbar together with
        /// its click callback. It then marks the item clickable and returns it so that callers can
        /// set more properties.
        /// </summary>
        public ToolItem AddToolItem(String name, String title, int width,
            String group, String target, ToolBarItemClick onClick)
        {
            ToolItem item = null;
            item = new ToolItem();
            item.Name = name;
            item.Title = title;
            item.Width = width;
            item.Group = group;
            item.Target = target;
            this.ToolBar.AddItem(item, onClick);
            item.CanClick = true;
            return item;
        }

        /// <summary>
        /// Chains to the six-argument overload, so registration and CanClick happen before the
        /// image class and the style are applied to the returned item.
        /// </summary>
        public ToolItem AddToolItem(String name, String title, int width,
            String group, String target, ToolBarItemClick onClick, String imgClass, String style)
        {
            ToolItem item = this.AddToolItem(name, title, width, group, target, onClick);

            item.ImageCssClass = imgClass;
            item.Style = style;
            return item;
        }

        /// <summary>
        /// Like the previous overload, but it also places the item in a sub-group: SubGroup takes
        /// the same value as group, and SubGroupTitle supplies the caption.
        /// </summary>
        public ToolItem AddToolItem(String name, String title, int width,
            String group, String target, ToolBarItemClick onClick, String imgClass, String style,
            String SubGroupTitle)
        {
            ToolItem item = this.AddToolItem(name, title, width, group, target, onClick);
            item.SubGroupTitle = SubGroupTitle;
            item.SubGroup = group;
            item.ImageCssClass = imgClass;
            item.Style = style;
            return item;
        }

        #endregion

        /// <summary>
        /// Produces a single option with an empty value and the third OptionHtml argument set to
        /// true, the same flag GetDataAreaItemData uses to mark the default; derived classes can
        /// override it to offer real choices.
        /// </summary>
        public virtual string GetShowItemData()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(new OptionHtml("无", "", true).ToString());
            return buff.ToString();
        }

        /// <summary>
        /// Lists every data area define from the runtime parameter controller as one option, with
        /// Title as its caption and Code as its value; only the option whose Code equals
        /// defaultArea gets a true flag. For codes "A" and "B" with defaultArea "B", only the
        /// second option is flagged; an empty define list yields an empty string.
        /// </summary>
        public virtual string GetDataAreaItemData(string defaultArea)
        {
            StringBuilder buff = new StringBuilder();
            IList<CaltaFen.ROL.Definitions.DataAreaDefine> list = global::CaltaFen.ROL.Query.QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController().getAllDataAreaDefines();
            for (int i = 0; i < list.Count; i++)
            {
                Definitions.DataAreaDefine define = list[i];
                buff.Append(new OptionHtml(define.Title, define.Code, defaultArea == define.Code).ToString());
            }
            return buff.ToString();
        }

        /// <summary>
        /// Emits one option per registered block type, with its Name as the value. For grid and
        /// chart it adds a second option whose value is Name + "-empty" and whose caption is the
        /// Caption plus a suffix, so "grid" is followed by "grid-empty". OnBlockInsertItemClick
        /// later passes the selected value on to AddNewBlock.
        /// </summary>
        public virtual string GetInsertItemData()
        {
            StringBuilder buff = new StringBuilder();
            var blockTypes = QueryBlockManagerService.GetAllBlockTypes();
            foreach (var editorType in blockTypes)
            {
                buff.Append(new OptionHtml(editorType.Caption, editorType.Name, false).ToString());
                if (editorType.Name == "grid" || editorType.Name == "chart")
                {
                    var title = editorType.Caption + "（空）";
                    buff.Append(new OptionHtml(title, editorType.Name + "-empty", false).ToString());
                }
            }
            return buff.ToString();
        }

        /// <summary>
        /// Fixed list of statistic choices, none flagged. A selection yields one of the values
        /// StatNode, StatData, MaxData, MinData, AvageData, SortData or SetStat, and the "---"
        /// entry uses the same string as both caption and value.
        /// </summary>
        public virtual string GetStatItemData()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(new OptionHtml("无", "StatNode", false).ToString());
            buff.Append(new OptionHtml("合计", "StatData", false).ToString());
            buff.Append(new OptionHtml("最大值", "MaxData", false).ToString());
            buff.Append(new OptionHtml("最小值", "MinData", false).ToString());
            buff.Append(new OptionHtml("平均值", "AvageData", false).ToString());
            buff.Append(new OptionHtml("排名", "SortData", false).ToString());
            buff.Append(new OptionHtml("---", "---", false).ToString());
            buff.Append(new OptionHtml("设置", "SetStat", false).ToString());
            return buff.ToString();
        }

        /// <summary>
        /// Eight chart types with the values "0" through "7" in the order they are appended, so
        /// each value equals the option's zero-based position in this list.
        /// </summary>
        public virtual string GetChartItemData()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(new OptionHtml("直方图", "0", true).ToString());
            buff.Append(new OptionHtml("条形图", "1", true).ToString());
            buff.Append(new OptionHtml("饼形图", "2", true).ToString());
            buff.Append(new OptionHtml("线形图", "3", true).ToString());
            buff.Append(new OptionHtml("面积图", "4", true).ToString());
            buff.Append(new OptionHtml("区域图", "5", true).ToString());
            buff.Append(new OptionHtml("点阵图", "6", true).ToString());
            buff.Append(new OptionHtml("雷达图", "7", true).ToString());
            return buff.ToString();
        }
        #region 工具条事件
        /// <summary>
        /// 选择单位
        /// </summary>
        /// <param name="name"></param>
        public virtual void OnSelectUnits(string name)
        {
            // Works on the block that the services report as current; if there is none, the user
            // gets a message and nothing else happens.
            var block = Services.CurrentBlockModal;
            if (block != null)
            {
                // Relating blocks refuse unit, period and field selection; the handler returns
                // after the message without touching the block.
                if (block.BlockModelManager.IsRelating)
                {
                    Services.ClientMessageBox("关联块拒绝该操作");
                    return;
                }
                var context = Services.Context;
                // Uses the default entity view of the first task id, so Services.TaskIds must hold
                // at least one element. Only the drag whose view id matches that view is offered
                // for unit selection.
                var viewDefine = EntityTree.EntityUtil.GetDefaultEntityView(context, Services.TaskIds[0]);
                var drag = block.BlockModelManager.BlockItem.FindQueryDragByViewId(viewDefine.ID);
                if (drag != null)
                {
                    this.Services.SelectUnit(block.BlockModelManager.BlockItem, drag);
                }
                else
                {
                    Services.ClientMessageBox("行列维度上没有单位拖拉项");
                }
            }
            else
            {
                Services.ClientMessageBox("没有选中任何块");
            }
        }

        /// <summary>
        /// 选择时间
        /// </summary>
        /// <param name="name"></param>
        public virtual void OnSelectPeriods(string name)
        {
            var block = Services.CurrentBlockModal;
            if (block != null)
            {
                if (block.BlockModelManager.IsRelating)
                {
                    Services.ClientMessageBox("关联块拒绝该操作");
                    return;
                }
                // Records whether any drag matched. Each VIEW drag on a period view gets its own
                // SelectPeriod call, so a block with two period drags gets two calls, and only
                // zero matches produce the message.
                bool select = false;
                foreach (var drag in block.BlockModelManager.BlockItem.QueryDrags)
                {
                    if (drag.DragType == global::CaltaFen.ROL.Query.QueryDragType.VIEW && EntityTree.EntityUtil.IsPeriodView(Services.Context
                        , drag.ViewId))
                    {
                        this.Services.SelectPeriod(block.BlockModelManager.BlockItem, drag);
                        select = true;
                    }
                }
                if (!select)
                {
                    Services.ClientMessageBox("没有时期拖拉项");
                }
            }
            else
            {
                Services.ClientMessageBox("没有选中任何块");
            }
        }

        /// <summary>
        /// 选择指标
        /// </summary>
        /// <param name="name"></param>
        public virtual void OnSelectFields(string name)
        {
            var block = Services.CurrentBlockModal;
            if (block != null)
            {
                if (block.BlockModelManager.IsRelating)
                {
                    Services.ClientMessageBox("关联块拒绝该操作");
                    return;
                }
                bool select = false;
                // Each MEASURE drag goes to SelectField and each SURVEY_GRID_QUERY drag goes to
                // SelectGridField; other drag types are skipped, and the message appears only when
                // neither kind was found.
                foreach (var drag in block.BlockModelManager.BlockItem.QueryDrags)
                {
                    if (drag.DragType == global::CaltaFen.ROL.Query.QueryDragType.MEASURE)
                    {
                        this.Services.SelectField(block.BlockModelManager.BlockItem, drag);
                        select = true;
                    }
                    else if (drag.DragType == global::CaltaFen.ROL.Query.QueryDragType.SURVEY_GRID_QUERY)
                    { //调研表查询拖拉项
                        this.Services.SelectGridField(block.BlockModelManager.BlockItem, drag);
                        select = true;
                    }
                }
                if (!select)
                {
                    Services.ClientMessageBox("没有指标拖拉项");
                }
            }
            else
            {
                Services.ClientMessageBox("没有选中任何块");
            }
        }

        public virtual void OnRelatedFields(string name)
        {
            this.Services.SetRelatedFields();
        }

        public virtual void OnDataArea(string name)
        {
            // Reads the data stored for the selected entry of the data-area item;
            // GetDataAreaItemData builds those option values from Code strings. The data is passed
            // as text to ChangeDataArea, and a null selection would throw on ToString.
            string code = this.ToolBar.GetSelItemData(Toolbar_DataArea).ToString();
            this.Services.ChangeDataArea(code);
        }

        public virtual void OnExports(string name)
        {
            // Only the exact Toolbar_Export_Excel name exports to Excel; Toolbar_Export_Word and
            // any other name fall through to Word.
            if (name == Toolbar_Export_Excel)
            {
                this.Services.ExportsExcel();
            }
            else
            {
                this.Services.ExportsWord();
            }
        }

        public virtual void ShowExportMode(string name)
        {
        }

        public virtual void OnPrints(string name)
        {
            var allItems = Workspace.GetAllQueryBlocks().ToList();
            // The flag starts true and turns false as soon as any block has type "grid"; printing
            // proceeds only then. A workspace with chart blocks alone, for example, gets the
            // message that there is no printable table.
            var hasNotPrintGrid = true;
            foreach (var queryBlockItem in allItems)
            {
                var type = queryBlockItem.BlockType;
                switch (type)
                {
                    case "grid":
                        //有表格
                        hasNotPrintGrid = false;
                        break;
                }
            }
            if (!hasNotPrintGrid)
            {
                this.Services.Prints();
            }
            else
            {
                Services.ClientMessageBox("没有可供打印的表格数据");
            }
        }

        public virtual void OnSaveData(string name)
        {
            // Saving data, calculating and checking all require query mode; outside it the user
            // gets a message and nothing is sent to the services.
            if (!Services.IsQueryMode)
            {
                Services.ClientMessageBox("非查询状态下不能执行该操作!");
                return;
            }
            this.Services.SaveAllData();
        }

        public virtual void OnSaveModal(string name)
        {
            this.Services.SaveModal();
        }

        public virtual void OnNewModal(string name)
        {
            this.Services.NewModal();
        }

        public virtual void OnSaveModalTo(string name)
        {
            this.Services.SaveModalTo();
        }

        public virtual void OnBlockCopyTo(string name)
        {
            this.Services.BlockCopyToNewBlock();
        }

        public virtual void OnTranspose(string name)
        {
            // Transposes the current block's item through QueryBlockModelManager and hands the
            // result to the workspace to update the block. Unlike the selection handlers there is
            // no null check, so a current block must exist.
            var newblockItem = Block.QueryBlockModelManager.Transpose(this.Services.CurrentBlockModal.BlockModelManager.BlockItem);
            Workspace.UpdateQueryBlock(newblockItem);
        }

        /// <summary>
        /// 显示表格块的基本属性
        /// </summary>
        /// <param name="name"></param>
        public virtual void OnBasicPropty(string name)
        {
            // Also requires a current block, for the same reason.
            this.Services.BlockBasicPropty(this.Services.CurrentBlockModal.BlockModelManager.BlockItem);
        }
        #endregion

        #region 工具条按钮点击
        public void OnModalSetItemClick(String name)
        {
            Services.ModalPropertySet();
        }

        public void OnModalConditionSettingClick(String name)
        {
            Services.SetConditionItems();
        }

        public void OnBlockInsertItemClick(String name)
        {
            // The clicked item's name is used to read its selected data, a block type value such
            // as "grid-empty" from GetInsertItemData, which is cast to string and passed to
            // AddNewBlock.
            Services.AddNewBlock((String)ToolBar.GetSelItemData(name));
        }
        /// <summary>
        /// 清除格式化样式
        /// </summary>
        /// <param name="name"></param>
        public void OnClearBlockCellStyle(String name)
        {
            // Clearing sets CellProps to null on the current block item rather than to an empty
            // collection, so GetCurrentBlockItem must return a block.
            Services.GetCurrentBlockItem().CellProps = null;
        }

        public void OnCaliberManageItemClick(String name)
        {
            Services.CaliberManage();
        }
        public void OnCalculateItemClick(String name)
        {
            if (!Services.IsQueryMode)
            {
                Services.ClientMessageBox("非查询状态下不能执行该操作!");
                return;
            }
            Services.CaculateAll();
        }

        public void OnCheckItemClick(String name)
        {
            if (!Services.IsQueryMode)
            {
                Services.ClientMessageBox("非查询状态下不能执行该操作!");
                return;
            }
            Services.CheckAll();
        }

        public void OnAdvancedItemClick(String name)
        {
            Services.AdvancedSetting();
        }

        public void OnCreateChartClick(String name)
        {
        }

        #endregion
    }
}

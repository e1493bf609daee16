/*
 * Plugs a data-entry studio into a form host. PlugIn stores the context and studio, builds the
 * toolbar items with their click handlers, and hooks entity-select, form-change, data-load,
 * data-save and toolbar-refresh events. Initialize registers message listeners keyed by message
 * type name; each listener casts the payload and forwards it to a typed handler for paging, sort,
 * filter, totals, export or prior-period pickup. The handlers share state through the studio's
 * Services.UserData dictionary. They read keys such as "CurReg", "CurPage", "CurPageSize",
 * "CurPageCount", "ToolBarName", "dataChange" and "IsUploaded", and rebuild a FormSetting for the
 * current region before calling CurFormEditor.LoadData. RefreshButtonState recomputes each
 * button's visible and enabled flags from the active form type, workflow rights, the uploaded flag
 * and whether the period can be written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BasicBizServices.FieldFilter;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.New.FormSelector;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /// <summary>
    /// Implements IPlugin. Every handler reaches the host through the studio field, so PlugIn
    /// (which calls SetStudio) must run before Initialize and before any event or message arrives;
    /// until then that field is null.
    /// </summary>
    public class CsDataInputPlugin : IPlugin
    {
        private const string GridEditGroup = "grid_edit";
        /// <summary>
        /// Toolbar group name shared by the first, previous, next and last page buttons, the page
        /// indicator text and the go-to button, so they render together.
        /// </summary>
        private const string Pagination = "Pagination";
        /// <summary>
        /// Group for the full-screen item on the status area; the other two constants are plain
        /// group labels used only as toolbar keys.
        /// </summary>
        private const string CellGroup = "cell_info";
        /// <summary>
        /// Host context captured in PlugIn. It is passed to DataInputCommon, DataAuthority and the
        /// field filter helper, and it is unwrapped by Context.GetRolContext to get the user id
        /// that keys the page, sort, filter and total profiles.
        /// </summary>
        protected IContext context;
        /// <summary>
        /// Holds the studio as IPluggableFormStudioNew, but every handler casts it to
        /// IPluggableFormStudio before use, so the object given to SetStudio must implement both
        /// interfaces.
        /// </summary>
        private IPluggableFormStudioNew studio;
        /// <summary>
        /// Runtime view controller, created once per plugin instance at construction. It resolves
        /// data region definitions by id and enumerates the data links inside a region.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Runtime data-definition controller, used to resolve field and table definitions when
        /// mapping bound fields to entity views.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Fixed caption reported to the plugin host; it has the same text as UniqueCode.
        /// </summary>
        public string Caption
        {
            get
            {
                return "DataInputPlugin";
            }
        }
        /// <summary>
        /// Fixed description string for the host's plugin listing.
        /// </summary>
        public string Description
        {
            get
            {
                return "DataInputPlugin v1.0";
            }
        }

        /// <summary>
        /// Adapter with the (string, object) signature that OnMessageHandler expects. The model
        /// name is passed on as the sender. A payload of any other type throws
        /// InvalidCastException, and a null payload reaches ConditionSelect as null, where it is
        /// checked.
        /// </summary>
        private void CsConditionSelect(string modelname, object msg)
        {
            ConditionSelect(modelname, (WizardReturnInfo)msg);
        }

        /// <summary>
        /// Adapter for export messages. The hard cast means only DataInuptExportMSG payloads are
        /// accepted.
        /// </summary>
        private void OnCsExport(string modelname, object msg)
        {
            OnExport(modelname, (DataInuptExportMSG)msg);
        }
        /// <summary>
        /// Adapter for the page-size dialog's result message, which OnPageSizeSetting applies to
        /// the current region.
        /// </summary>
        private void OnCsPageSizeSetting(string modelname, object msg)
        {
            OnPageSizeSetting(modelname, (DataInuptPagingMSG)msg);
        }

        /// <summary>
        /// Adapter for the go-to-page dialog's message. OnGoPage then replays the paging click
        /// path.
        /// </summary>
        private void OnCsGoPage(string modelname, object msg)
        {
            OnGoPage(modelname, (DataInuptGoPageMSG)msg);
        }

        /// <summary>
        /// Adapter for the filter dialog's result. OnFilter dereferences the payload, so a null
        /// payload fails there.
        /// </summary>
        private void OnCsFilter(string modelname, object msg)
        {
            OnFilter(modelname, (FilterSelectMSG)msg);
        }
        /// <summary>
        /// Adapter for the sort dialog's result, which is saved as a user profile and applied to
        /// the current region.
        /// </summary>
        private void OnCsSort(string modelname, object msg)
        {
            OnSort(modelname, (MSGSortSetted)msg);
        }
        /// <summary>
        /// Adapter for the total dialog's result, which either cancels or saves the total profile
        /// before reloading.
        /// </summary>
        private void OnCsTotalSetting(string modelname, object msg)
        {
            OnTotalSetting(modelname, (DataInuptTotalMSG)msg);
        }
        /// <summary>
        /// 插件初始化
        /// </summary>
        public virtual void Initialize(IContext context, IStudio studio)
        {
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(DataInuptTotalMSG).FullName, new MessageListener(new OnMessageHandler(OnCsTotalSetting)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(MSGSortSetted).FullName, new MessageListener(new OnMessageHandler(OnCsSort)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(FilterSelectMSG).FullName, new MessageListener(new OnMessageHandler(OnCsFilter)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(DataInuptPagingMSG).FullName, new MessageListener(new OnMessageHandler(OnCsPageSizeSetting)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(DataInuptGoPageMSG).FullName, new MessageListener(new OnMessageHandler(OnCsGoPage)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(DataInuptExportMSG).FullName, new MessageListener(new OnMessageHandler(OnCsExport)));
            ((IPluggableFormStudio)this.studio).Services.RegMessageListener(typeof(WizardReturnInfo).FullName, new MessageListener(new OnMessageHandler(CsConditionSelect)));


        }

        /// <summary>
        /// Casts the incoming studio. A studio that is not IPluggableFormStudioNew throws
        /// InvalidCastException here, so plugging in fails before any toolbar item is added. The
        /// method is virtual, so a subclass can store a different studio.
        /// </summary>
        protected virtual void SetStudio(IStudio studio)
        {
            this.studio = (IPluggableFormStudioNew)studio;
        }

        /// <summary>
        /// 插件启动
        /// </summary>
        public void PlugIn(IContext context, IStudio studio)
        {
            // The context is stored first because several later handlers, and RefreshButtonState
            // via DataAuthority, read it.
            this.context = context;
            // Must run before the first ToolBar call below, because every toolbar access goes
            // through the studio field.
            SetStudio(studio);
            // One variable is reassigned to a fresh ToolItem before each AddItem, so setting
            // properties for a later button never alters one already added.
            ToolItem item;
            //单位选择信息
            item = new ToolItem();
            // The Name is the key that later UpdateItemState and UpdateItemData calls use, so its
            // exact spelling, including "DataInupt", must match those calls. OnItemEntiySelected
            // writes the selected entity's title into this text item.
            item.Name = "DataInupt_CurDw";
            item.Title = "单位";
            item.Target = "title";
            item.Style = "text";
            // Order and Group are strings. This text item sits in its own "state" group with a
            // fixed width of 280.
            item.Order = "99999";
            item.Group = "state";
            item.Width = 280;
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, null);

            //保存按钮
            item = new ToolItem();
            // Save is added without a click handler here. Its visible and enabled state is driven
            // by RefreshButtonState and SetButtionStatus, and it also appears in the form editor
            // menu at order "005_05".
            item.Name = "DataInupt_Save";
            item.Title = "保存";
            item.ImageCssClass = "datainput datainput-save";
            item.Target = "default";
            item.Style = "none";
            item.Group = "Group_Save";
            item.Order = "7";
            item.MenuTarget = "MenuFormEditor";
            item.MenuGroupOrder = "005";
            item.MenuOrder = "005_05";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //刷新按钮
            item = new ToolItem();
            // Refresh goes through OnItemClickFormSetting. That method lets "DataInupt_Refresh"
            // pass even when unsaved changes are flagged, and reloads the current region at page
            // index 0.
            item.Name = "DataInupt_Refresh";
            item.Title = "刷新";
            item.Target = "default";
            item.ImageCssClass = "datainput datainput-redo";
            item.Style = "none";
            item.Group = "Group_Save";
            item.Order = "3";
            item.MenuTarget = "MenuFormEditor";
            item.MenuGroupOrder = "005";
            item.MenuOrder = "005_10";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFormSetting));

            //导入数据按钮
            item = new ToolItem();
            // Import has no click handler and no menu entry. RefreshButtonState enables it only
            // for Vertical and VFormGroup forms, and shows it disabled otherwise.
            item.Name = "DataInupt_Import";
            item.Title = "导入";
            item.ImageCssClass = "datainput datainput-exportdata";
            item.Target = "default";
            item.Style = "none";
            item.Group = "Group_Unit";
            item.Order = "10";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //导出数据按钮
            item = new ToolItem();
            // Export's click handler does nothing by itself. The export runs when a
            // DataInuptExportMSG arrives and OnExport calls CurFormEditor.DataExport with the
            // chosen file type and flags.
            item.Name = "DataInupt_Export";
            item.Title = "导出";
            item.ImageCssClass = "datainput datainput-exportdata";
            item.Target = "default";
            item.Style = "none";
            item.Group = "Group_Unit";
            item.Order = "10";
            item.MenuTarget = "MenuFormEditor";
            item.MenuGroupOrder = "005";
            item.MenuOrder = "005_15";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickExport));

            //图表按钮
            item = new ToolItem();
            // The chart button opens the series-direction dialog through OnItemGraphClick. It sits
            // in the "Group_Advanced" subgroup, and RefreshButtonState shows it only for vertical
            // form types.
            item.Name = "DataInupt_Graph";
            item.Title = "图表";
            item.ImageCssClass = "datainput datainput-chart";
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.Group = "Group_DeleteTable";
            item.SubGroup = "Group_Advanced";
            item.SubGroupTitle = "高级";
            item.Order = "6";
            item.MenuTarget = "MenuFormEditor";
            item.MenuGroupOrder = "005";
            item.MenuOrder = "005_20";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemGraphClick));

            //ETL取数按钮
            if (!string.IsNullOrEmpty(SystemOption.EfdcSysOption.EtlServiceUrl))
            {
                // Added only when an ETL service URL is configured. Without that URL the item is
                // never registered, and no code here changes its state.
                item = new ToolItem();
                item.Name = "DataInupt_Etl";
                item.Title = "Etl取数";
                item.Target = "default";
                item.ImageCssClass = "datainput datainput-pickup";
                item.Style = "defaultGroupStyle";
                item.SubGroupTitle = "取数";
                item.SubGroup = "Group_PickupData";
                item.Group = "Group_Save";
                item.Order = "4";
                ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);
            }

            if (!string.IsNullOrEmpty(SystemOption.EfdcSysOption.EfdcHttpUrl))
            {
                // Added only when EfdcHttpUrl is set. Its click runs OnItemCwsjtq, which blocks
                // the action and sets FinancePickupState to false when the entity's forms cannot
                // be edited.
                item = new ToolItem();
                item.Name = "DataInupt_FinancePickup";
                item.Title = "财务数据提取";
                item.Target = "default";
                item.ImageCssClass = "datainput datainput-efdcpickup";
                item.Style = "defaultGroupStyle";

                item.SubGroupTitle = "取数";
                item.SubGroup = "Group_PickupData";
                item.Group = "Group_Save";
                item.Order = "4";
                ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemCwsjtq));
            }

            if (!string.IsNullOrEmpty(SystemOption.EfdcSysOption.EfdcPenetrateUrl))
            {
                // Added only when a penetrate URL is set. It shares OnItemCwsjtq, but that handler
                // acts only when the name is "DataInupt_FinancePickup", so clicks on this item
                // pass through it without checks.
                item = new ToolItem();
                item.Name = "DataInupt_Cwsjct";
                item.Title = "财务数据穿透";
                item.ImageCssClass = "datainput datainpu-cwsjct";
                item.Target = "default";
                item.Style = "defaultGroupStyle";
                item.SubGroup = "Group_PickupData";
                item.Group = "Group_Save";
                item.SubGroupTitle = "取数";
                item.Order = "4";
                ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemCwsjtq));
            }
            //当前信息
            item = new ToolItem();
            // Text item for current-cell information. OnAfterFormChange clears it, and
            // RefreshButtonState shows it only for Vertical and VFormGroup forms.
            item.Name = "DataInput_CellCode";
            item.Title = "当前";
            item.Target = "form";
            item.Style = "text";
            item.Width = 300;
            item.Group = "Group_Current";
            item.Order = "1";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //删表按钮
            item = new ToolItem();
            // Delete-table has no click handler here. RefreshButtonState disables it while
            // UserData["IsUploaded"] is true and hides it for Vfl, Vfg and Vfc forms.
            item.Name = "DataInput_deleteAll";
            item.Title = "删表";
            item.ImageCssClass = "datainput datainput-deleteTable";
            item.Target = "form";
            item.Style = "image";
            item.Order = "5";
            item.Group = "Group_DeleteTable";
            item.MenuTarget = "MenuFormEditor";
            item.MenuGroupOrder = "020";
            item.MenuOrder = "020_05";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //锁表头按钮
            item = new ToolItem();
            // The lock-title toggle is shown only for vertical form types, and SetButtionStatus
            // always hides it.
            item.Name = "DataInput_LockTitle";
            item.Title = "锁定表头";
            item.ImageCssClass = "datainput datainput-lock";
            item.Target = "form";
            item.Style = "image";
            item.Group = "Group_EnterDirection";
            item.Order = "4";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            #region 插行区域
            //前插1行按钮
            item = new ToolItem();
            // First of the insert-row buttons, grouped under the "Group_InsertLine" subgroup.
            // SetButtionStatus always hides the whole insert-row family, and no code here shows
            // them again.
            item.Name = "DataInput_BeforInsert";
            item.Title = "前插1行";
            item.ImageCssClass = "datainput datainput-beforeinsert";
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "插行";
            item.Group = "Group_Float";
            item.SubGroup = "Group_InsertLine";
            item.Order = "20";
            item.MenuTarget = "MenuFormEditor";
            item.MenuParentId = "FloatParentId";
            item.MenuGroupOrder = "015";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //后插1行按钮
            string afterinsertcss = "datainput datainput-afterinsert";
            // After-insert variant that carries IsClickByGroup = true. The 10-row and any-count
            // variants below reuse the same icon class.
            item = new ToolItem();
            item.Name = "DataInput_AfterInsert";
            item.Title = "后插1行";
            item.ImageCssClass = afterinsertcss;
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "插行";
            item.IsClickByGroup = true;
            item.Group = "Group_Float";
            item.SubGroup = "Group_InsertLine";
            item.Order = "20";
            item.MenuTarget = "MenuFormEditor";
            item.MenuParentId = "FloatParentId";
            item.MenuGroupOrder = "015";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //后插10行按钮
            item = new ToolItem();
            // Inserts ten rows after the current one. It shares the subgroup, menu parent and menu
            // order with the other insert items.
            item.Name = "DataInput_AfterInsert10";
            item.Title = "后插10行";
            item.ImageCssClass = afterinsertcss;
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "插行";
            item.Group = "Group_Float";
            item.SubGroup = "Group_InsertLine";
            item.Order = "20";
            item.MenuTarget = "MenuFormEditor";
            item.MenuParentId = "FloatParentId";
            item.MenuGroupOrder = "015";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //后插指定行数按钮
            item = new ToolItem();
            // Insert-any-count item. Unlike its siblings it sets no MenuParentId or
            // MenuGroupOrder, although it is still targeted at the editor menu.
            item.Name = "DataInput_AfterInsertAny";
            item.Title = "后插指定行";
            item.ImageCssClass = afterinsertcss;
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "插行";
            item.Group = "Group_Float";
            item.MenuTarget = "MenuFormEditor";
            item.SubGroup = "Group_InsertLine";
            item.Order = "20";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //卡片录入按钮
            item = new ToolItem();
            // The card-input button shares "Group_Float" and order "21" with the delete-rows
            // button.
            item.Name = "DataInput_CardInput";
            item.Title = "卡片录入";
            item.ImageCssClass = "datainput datainput-cardinput";
            item.Target = "form";
            item.Style = "none";
            item.Group = "Group_Float";
            item.Order = "21";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //删除浮动行
            item = new ToolItem();
            // Deletes the selected floating rows. Its menu order "015_015" is placed under menu
            // group "020".
            item.Name = "DataInput_delete";
            item.Title = "删除选择的行";
            item.ImageCssClass = "datainput datainput-deleterow";
            item.Target = "form";
            item.Style = "image";
            item.Group = "Group_Float";
            item.Order = "21";
            item.MenuGroupOrder = "020";
            item.MenuTarget = "MenuFormEditor";
            item.MenuOrder = "015_015";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);
            #endregion 插行区域

            #region 设置区域
            //排序设置按钮
            item = new ToolItem();
            // Sort settings. The click only checks for unsaved edits; the chosen sort arrives
            // later as MSGSortSetted and is handled by OnSort.
            item.Name = "DataInupt_Sort";
            item.ImageCssClass = "datainput datainput-sortsetting";
            item.Title = "排序设置";
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "设置";
            item.Group = "Group_Float";
            item.SubGroup = "Group_DisplaySetting";
            item.Order = "22";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickSort));

            //筛选设置按钮
            item = new ToolItem();
            // Floating-row filter. Its click stores the current region's GatherFields in
            // UserData["FloadCode"] when a region is recorded.
            item.Name = "DataInupt_Filter";
            item.ImageCssClass = "datainput datainput-filter";
            item.Title = "浮动行数据筛选";
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "设置";
            item.Group = "Group_Float";
            item.SubGroup = "Group_DisplaySetting";
            item.Order = "22";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFilter));

            //合计设置按钮
            item = new ToolItem();
            // Graded totals. Its click fills the FloadCode, FloadGrade and FloadOnlySum keys of
            // UserData from the saved profile or from region defaults.
            item.Name = "DataInupt_Total";
            item.ImageCssClass = "datainput datainput-floattotal";
            item.Title = "浮动行分级合计";
            item.Target = "form";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "设置";
            item.Group = "Group_Float";
            item.SubGroup = "Group_DisplaySetting";
            item.Order = "22";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickTotal));
            #endregion 设置区域

            #region 分页区域
            //最前页按钮
            item = new ToolItem();
            // The four paging buttons all route to OnItemClickFormSetting. Which page is loaded is
            // decided by UserData["ToolBarName"], not by the clicked name.
            item.Name = "DataInput_FirstPage";
            item.Title = "最前页";
            item.ImageCssClass = "datainput datainput-pagetop";
            item.Target = "form";
            item.Style = "image";
            item.Group = Pagination;
            item.Order = "30";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFormSetting));

            //上一页按钮
            item = new ToolItem();
            item.Name = "DataInput_UpPage";
            item.Title = "上一页";
            item.ImageCssClass = "datainput datainput-pageup";
            item.Target = "form";
            item.Style = "image";
            item.CanClick = true;
            item.Group = Pagination;
            item.Order = "31";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFormSetting));

            //下一页按钮
            item = new ToolItem();
            item.Name = "DataInput_NextPage";
            item.Title = "下一页";
            item.ImageCssClass = "datainput datainput-pagedown";
            item.Target = "form";
            item.Style = "image";
            item.Group = Pagination;
            item.CanClick = true;
            item.Order = "34";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFormSetting));
            //最后页按钮
            item = new ToolItem();
            item.Name = "DataInput_LastPage";
            item.ImageCssClass = "datainput datainput-pageend";
            item.Title = "最后页";
            item.Target = "form";
            item.Style = "image";
            item.Group = Pagination;
            item.Order = "35";
            item.CanClick = true;
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickFormSetting));
            
            //当前页/总页数
            item = new ToolItem();
            // Empty-titled text item that shows the "current/total" page indicator, for example
            // "2/5". OnItemClickFormSetting, OnSort and OnPageSizeSetting update it, and a form
            // change clears it.
            item.Name = "DataInput_PerPage";
            item.Title = "";
            item.Target = "form";
            item.Style = "text";
            item.Width = 25;
            item.Group = Pagination;
            item.Order = "32";
            item.CanClick = true;
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);

            //转至按钮
            item = new ToolItem();
            // Opens the go-to dialog when a current region is set. The dialog's result message
            // then replays OnItemClickFormSetting with "DataInput_Go".
            item.Name = "DataInput_Go";
            item.ImageCssClass = "datainput datainput-gopage";
            item.Title = "转至";
            item.Target = "form";
            item.Style = "image";
            item.Group = Pagination;
            item.Order = "33";
            item.CanClick = true;
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickGoPage));

            //设置分页大小按钮
            item = new ToolItem();
            // Page-size dialog. This is the only item added here without a Style.
            item.Name = "DataInput_PageSetting";
            item.Title = "设置分页大小";
            item.ImageCssClass = "datainput datainput-pagesetting";
            item.Target = "form";
            item.Group = "Group_Float";
            item.SubGroup = "Group_DisplaySetting";
            item.Order = "22";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickPageSizeSetting));
            #endregion 分页区域

            #region 录入方向区域
            // Entry-direction group item with no title. Only its "_Right" icon is set here, and
            // RefreshButtonState toggles it together with the direction sub-items.
            item = new ToolItem();
            item.Name = "DataInput_EnterDirection";
            item.ImageCssClass = "datainput datainput-enterDirection-right";
            item.Target = "form";
            item.Style = "group";
            item.Group = "Group_EnterDirection";
            item.Order = "3";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);
            #endregion 录入方向区域

            #region 取数区域
            //提取上期数
            item = new ToolItem();
            // Prior-period pickup. The click runs OnItemClickPickup's editability check, and the
            // extraction itself runs when the wizard sends WizardReturnInfo to ConditionSelect.
            item.Name = "DataInupt_Pickup";
            item.Title = "提取上期数";
            item.Target = "default";
            item.ImageCssClass = "datainput datainput-pickup";
            item.Style = "defaultGroupStyle";
            item.SubGroupTitle = "取数";
            item.SubGroup = "Group_PickupData";
            item.Group = "Group_Save";
            item.ImageCssClass = "datainput datainput-pickup";
            item.Order = "4";
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, new ToolBarItemClick(OnItemClickPickup));
            #endregion 取数区域
            #region 状态栏全屏显示按钮
            item = new ToolItem();
            // Full-screen toggle in the cell group. RefreshButtonState makes it visible whenever a
            // form is active.
            item.Name = "FullScreen";
            item.Title = "全屏显示(F11)";
            item.Target = "form";
            item.Style = "image";
            item.ImageCssClass = "datainput datainput-fullscreen";
            item.Order = "9999";
            item.Width = 40;
            item.Group = CellGroup;
            ((IPluggableFormStudio)this.studio).ToolBar.AddItem(item, (ToolBarItemClick)null);
            #endregion 
            ((IPluggableFormStudio)this.studio).EntitySelector.OnEntitySelect.Add(new EntitySelectNotify(OnItemEntiySelected));

            ((IPluggableFormStudio)this.studio).FormSelector.AfterFormChange.Add(new ActiveFormChange(OnAfterFormChange), 99);

            ((IPluggableFormStudio)this.studio).CurFormEditor.AfterDataSave.Add(OnInitFormCondition); //添加保存后查询隐藏数据

            // The toolbar is pushed with Update only while the services report that they are not
            // yet initialised.
            if (!((IPluggableFormStudio)this.studio).Services.Inited)
            {
                ((IPluggableFormStudio)this.studio).ToolBar.Update();
            }
            ((IPluggableFormStudio)this.studio).FormSelector.BeforeFormChange.Add(new ActiveFormChange(OnBeforeFormChange));
            ((IPluggableFormStudio)this.studio).EntitySelector.OnEntitySelect.Add(new EntitySelectNotify(OnEntitySelectNotify));
            // Evaluated once, at plug-in time. The load and save hooks below are attached only if
            // the form that is active at that moment is Vertical or VFormGroup; later form
            // switches neither add nor remove them.
            bool isVfm = ((IPluggableFormStudio)this.studio).FormSelector != null && (((IPluggableFormStudio)this.studio).FormSelector.ActiveFormType == FormType.Vertical
                || ((IPluggableFormStudio)this.studio).FormSelector.ActiveFormType == FormType.VFormGroup);

            // Without a current form editor neither vertical-form hook is attached.
            if (((IPluggableFormStudio)this.studio).CurFormEditor != null)
            {
                // After a load, OnAfterFormDataLoad recomputes Form_DataWritable at priority 99.
                // After a save, OnAfterDataSave reloads the data at priority 100, in addition to
                // the OnInitFormCondition save hook added above.
                if (isVfm)
                {
                    ((IPluggableFormStudio)this.studio).CurFormEditor.AfterDataLoad.Add(this.OnAfterFormDataLoad, 99);
                    ((IPluggableFormStudio)this.studio).CurFormEditor.AfterDataSave.Add(OnAfterDataSave, 100);

                }
            }

            ((IPluggableFormStudio)this.studio).ToolBar.OnToolBarRefresh.Add(OnToolBarRefresh);

        }

        /// <summary>
        /// Raised by the toolbar, and explicitly by OnAfterFormChange, so button states are
        /// recomputed after every refresh.
        /// </summary>
        private void OnToolBarRefresh()
        {
            RefreshButtonState();
        }


        #region 保存后初始化
        /// <summary>
        /// 数据保存后重新初始化表单隐藏状态
        /// </summary>
        private void OnInitFormCondition(int formid, NameValueSet masterkeys)
        {
            ((IPluggableFormStudio)studio).FormSelector.InitFormHidden();
            ((IPluggableFormStudio)studio).FormSelector.IntiGroupHidden();

            // Only a FormSelectorBase exposes SetInitItemsByHiddes. Other selector types get just
            // the two hidden-state resets above.
            if (((IPluggableFormStudio)studio).FormSelector is FormSelectorBase)
            {
                ((FormSelectorBase)((IPluggableFormStudio)studio).FormSelector).SetInitItemsByHiddes();
            }
        }

        #endregion

        #region 上期数提取
        /// <summary>
        /// Runs the prior-period extraction that the wizard requested. Any exception in the body,
        /// including a missing working task or a failed reload, ends in the generic failure message
        /// box. The LogInfo text and the log entry are written only when the steps before them
        /// succeed.
        /// </summary>
        protected void ConditionSelect(object sender, WizardReturnInfo msg)
        {
            try
            {
                // WorkingTask is dereferenced without a null check; a null task throws and lands
                // in the catch.
                int taskid = ((IPluggableFormStudio)studio).Services.WorkingTask.ID;
                // An empty previous period means the current period is the earliest one. In that
                // case LogInfo is set and the method returns without a message box.
                string oldPeriod = DataInputCommon.GetPerPeriod(taskid, context, ((IPluggableFormStudio)studio).Services.WorkPeriod);
                if (string.IsNullOrEmpty(oldPeriod))
                {
                    ((IPluggableFormStudio)studio).Services.UserData["LogInfo"] = "数据提取失败，当前时期已经是最前时期。";
                    return;
                }
                // The pickup object is built before the null check on msg, so a null message still
                // performs the period lookup above and then returns quietly.
                DataPickup dp = new DataPickup();
                if (msg == null)
                {
                    return;
                }
                // When the wizard supplies no entity keys, only the entity currently selected in
                // the entity selector is extracted. It is looked up by the entity field key for
                // the working task.
                if (msg.EntityKeys == null)
                {
                    IList<string> entitiylist = new List<string>();
                    string entitydimName = DataInputCommon.GetEntityFieldKey(context, ((IPluggableFormStudio)studio).Services.WorkingTask.ID, false);

                    entitiylist.Add(((IPluggableFormStudio)studio).EntitySelector.EntityKeys[entitydimName].ToString());

                    dp.EntityList = entitiylist;
                }
                else
                {
                    // The wizard's entity list replaces the selector's single entity.
                    dp.EntityList = msg.EntityKeys;
                }
                // The form ids come from the wizard, and IsChoose decides whether existing data is
                // replaced.
                dp.FormIdList = msg.FormIds;
                dp.IsReplaceData = msg.IsChoose;
                //添加过滤条件，读取状态中返回的值
                IList<FieldDefine> FieldDefines = new FieldFilterHelper().GetFilterFields(context, ((IPluggableFormStudio)studio).Services.WorkingTask.ID, ((IPluggableFormStudio)studio).Services.WorkPeriod, ((IPluggableFormStudio)studio).Services.DataAreaCode);
                // The filter fields for the task, period and data area restrict which fields the
                // pickup reads.
                dp.FilterFields = FieldDefines;
                //单位上报过滤
                dp.EntityIsUploaded = new EntityIsUploaded(EntryIsUploaded);
                // The condition describes the target: the current task, data area, period and
                // selected entity keys. GetConditionInfo later renders it into text.
                DataInputCondition condition = new DataInputCondition();
                condition.Context = context;
                condition.TaskId = taskid;
                condition.DataAreaCode = ((IPluggableFormStudio)studio).Services.DataAreaCode;
                condition.Period = ((IPluggableFormStudio)studio).Services.WorkPeriod;
                condition.EntityKeys = ((IPluggableFormStudio)studio).EntitySelector.EntityKeys;
                // When no entity view is defined for the task, EntityViewID keeps its default
                // value.
                EntityViewDefine ev = DataInputCommon.GetEntityViewDefine(taskid, context);
                if (ev != null)
                    dp.EntityViewID = ev.ID;
                dp.Condition = condition;
                // The condition text is captured before Pickup runs, and Pickup's result is
                // appended to it. The combined string becomes both the LogInfo shown to the user
                // and the log message.
                string pickInfo = dp.GetConditionInfo();

                string info = dp.Pickup();
                // An empty result from Pickup is treated as success and replaced by a standard
                // success text.
                if (string.IsNullOrEmpty(info))
                {
                    info = "执行结果：\r\n  数据提取成功。";
                }
                pickInfo += info;

                ((IPluggableFormStudio)studio).Services.UserData["LogInfo"] = pickInfo;

                // After the extraction, the active form's multi-dimension settings are pushed to
                // the form selector provider, but only when there are any and the provider exists.
                IList<MultiDimItem> multiDimItemlist = MultiDimHelper.GetFormMultiDimSet(((IPluggableFormStudio)studio).FormSelector.ActiveFormId, context, ((IPluggableFormStudio)studio).Services.WorkingTask.ID);

                if (multiDimItemlist.Count > 0 && FormSelectorProvider != null)
                {
                    FormSelectorProvider["MultiDimSet"] = multiDimItemlist;
                }

                // The editor reloads so the extracted values appear, and then the form and group
                // hidden states are recomputed.
                if (((IPluggableFormStudio)studio).CurFormEditor != null)
                {
                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData();
                }
                ((IPluggableFormStudio)studio).FormSelector.InitFormHidden();

                ((IPluggableFormStudio)studio).FormSelector.IntiGroupHidden();

                // The log entry is written outside the current transaction and records the user
                // name, the period and the full pickup text under user id and module.
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Information, "在线客户端_上期数据提取", "用户(" + (Context.GetRolContext(context)).UserName + "),时期(" + condition.Period + ")上期数提取:" + pickInfo, (Context.GetRolContext(context)).UserID, "数据录入"));
                if (((IPluggableFormStudio)studio).FormSelector is FormSelectorBase)
                {
                    ((FormSelectorBase)((IPluggableFormStudio)studio).FormSelector).SetInitItemsByHiddes();
                }
            }
            catch (Exception)
            {
                ((IPluggableFormStudio)studio).Services.ClientMessageBox("数据提取失败。");
            }
        }

        /// <summary>
        /// Returns null when the model domain is not an IDomain. Otherwise it returns the provider
        /// registered under the selector-base name, which may itself be null.
        /// </summary>
        private IProvider FormSelectorProvider
        {
            get
            {
                IDomain ms = ((IPluggableFormStudio)studio).Services.ModelDomain as IDomain;
                if (ms == null)
                {
                    return null;
                }
                IProvider mspvd = ms.FindProvider("ModelNFormSelectorBase");
                return mspvd;
            }
        }


        #endregion



        /// <summary>
        /// 单位指标是否已经上报
        /// </summary>
        private bool EntryIsUploaded(string entity)
        {
            // With no working task the entity is reported as not uploaded.
            if (((IPluggableFormStudio)studio).Services.WorkingTask != null)
            {
                int taskid = ((IPluggableFormStudio)studio).Services.WorkingTask.ID;
                // Reads the upload state of the entity for the current task, period and data area,
                // with no form restriction (null).
                RolDataState curstate = DataUploadManager.Instance.GetEntityState(taskid, ((IPluggableFormStudio)studio).Services.WorkPeriod, ((IPluggableFormStudio)studio).Services.DataAreaCode, entity, null);
                // Both Uploaded and Checked count as uploaded. DataPickup receives this method as
                // its EntityIsUploaded callback.
                if (curstate == RolDataState.Uploaded || curstate == RolDataState.Checked)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 上期数提取按钮点击
        /// </summary>
        private void OnItemClickPickup(string name)
        {
            // Without a working task the click does nothing.
            if (((IPluggableFormStudio)studio).Services.WorkingTask == null)
                return;
            // The key of the selected entity is found through the entity dimension name.
            // ConditionSelect uses GetEntityFieldKey for the same purpose.
            string entitydimName = DataInputCommon.GetEntityDimName(context, ((IPluggableFormStudio)studio).Services.WorkingTask.ID, false);
            string entitykey = ((IPluggableFormStudio)studio).EntitySelector.EntityKeys[entitydimName].ToString();

            int taskid = ((IPluggableFormStudio)studio).Services.WorkingTask.ID;
            Dictionary<int, RolDataState> dims = new Dictionary<int, RolDataState>();
            // CanEditDataByFormState returns false when some form of the entity is in a state that
            // blocks editing, and it fills dims by reference.
            bool editauthority = DataInputCommon.CanEditDataByFormState(taskid, ((IPluggableFormStudio)studio).Services.WorkPeriod, ((IPluggableFormStudio)studio).Services.DataAreaCode, entitykey, ref dims);
            // When editing is blocked, a toolbar message is shown and PickUpState is set to false.
            // When editing is allowed, nothing else happens here and PickUpState is left as it
            // was.
            if (!editauthority)
            {
                ((IPluggableFormStudio)studio).ToolBar.SetMessage("当前部分表单处于" + StaticName.Upload + "状态，不允许进行【上期数提取】");
                ((IPluggableFormStudio)studio).Services.UserData["PickUpState"] = false;
                return;
            }
        }

        /// <summary>
        /// 表单加载事件处理函数
        /// </summary>
        public void OnFormLoaded(int formId)
        {
        }

        /// <summary>
        /// 选中表单变化事件处理函数
        /// </summary>
        public void OnFormSelect(int oldFormId, int newFormId)
        {
            // Entity write authority for the selected keys in the current area and task.
            // WorkingTask must be non-null here.
            bool entityAuthority = DataAuthority.CanWriteEntitys(context,
                ((IPluggableFormStudio)studio).Services.DataAreaCode,
                ((IPluggableFormStudio)studio).EntitySelector.EntityKeys,
                ((IPluggableFormStudio)studio).Services.WorkingTask.ID);
            if (((IPluggableFormStudio)studio).FormSelector != null)
            {
                bool formReadOnly = false;
                // A read-only form forces Form_DataWritable to false. Otherwise the value follows
                // the entity write authority.
                formReadOnly = ((IPluggableFormStudio)studio).FormSelector.IsFormReadOnly(newFormId);
                ((IPluggableFormStudio)studio).Services.UserData["Form_DataWritable"] = formReadOnly ? false : entityAuthority;
            }

            // The toolbar is recomputed for the newly selected form.
            RefreshButtonState();
        }

        /// <summary>
        /// 表单数据加载后处理函数
        /// </summary>
        public void OnAfterFormDataLoad(int formId, NameValueSet masterKeys)
        {
            // Only with a current editor; the debug message below is sent in every case.
            if (((IPluggableFormStudio)studio).CurFormEditor != null)
            {
                bool isReadFormOnly = false;
                // Same rule as OnFormSelect, but the read-only check comes from the editor for the
                // loaded form id, not from the selector.
                isReadFormOnly = ((IPluggableFormStudio)studio).CurFormEditor.IsFormReadOnly(formId);
                bool entityAuthority = DataAuthority.CanWriteEntitys(context,
                ((IPluggableFormStudio)studio).Services.DataAreaCode,
                ((IPluggableFormStudio)studio).EntitySelector.EntityKeys,
                ((IPluggableFormStudio)studio).Services.WorkingTask.ID);

                ((IPluggableFormStudio)studio).Services.UserData["Form_DataWritable"] = isReadFormOnly ? false : entityAuthority;
            }



            ((IPluggableFormStudio)studio).InfoViewer.SendInformation(new Information("debug", "OnAfterFormDataLoaded：" + formId, false));
        }

        /// <summary>
        /// 选中实体值设置后处理函数
        /// </summary>
        public void OnEntitySelectNotify(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string entityTiltle)
        {
            // A positive entity table id shows and enables Refresh; otherwise Refresh is shown
            // disabled. RefreshButtonState, called right after, may overwrite this.
            if (entityTableId > 0)
            {
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, true);
            }
            else
            {
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, false);
            }

            // Runs after the Refresh update above, so its workflow and uploaded rules decide the
            // final button states.
            RefreshButtonState();
        }

        /// <summary>
        /// 表单选中前事件处理函数
        /// </summary>
        public void OnBeforeFormChange(int oldFormId, int newFormId)
        {
            ((IPluggableFormStudio)studio).InfoViewer.SendInformation(new Information("debug", "FormBeforeChange:" + newFormId, false));
        }

        /// <summary>
        /// 表单选中后事件处理函数
        /// </summary>
        public void OnAfterFormChange(int oldFormId, int newFormId)
        {
            ((IPluggableFormStudio)studio).InfoViewer.CloseView("Description");
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_PerPage", "");
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_CellCode", "");
            // Resets the page to the first one for the new form. The value is stored as int 0 here
            // and as a string elsewhere; Convert.ToInt32 in GetPagingInfo accepts both.
            if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPage"))
            {
                ((IPluggableFormStudio)studio).Services.UserData["CurPage"] = 0;
            }
            else
            {
                ((IPluggableFormStudio)studio).Services.UserData.Add("CurPage", 0);
            }

            ((IPluggableFormStudio)studio).ToolBar.OnToolBarRefresh.Invoke(new object[0]);
        }

        /// <summary>
        /// 刷新工具栏状态
        /// </summary>
        private void RefreshButtonState()
        {
            // With no active form every editing button is hidden through SetButtionStatus(false).
            // Export, chart and paging are hidden as well, because the flag is false.
            if (((IPluggableFormStudio)studio).FormSelector.ActiveFormId > 0)
            {
                // In workflow mode the rights come from the current work item. Data admins get the
                // first branch even without a work item.
                if (((IPluggableFormStudio)studio).Services.IsSupportWorkflow)
                {
                    WorkItemsInfo wii = ((IPluggableFormStudio)studio).Services.CurrentWork;
                    WorkItemData currentWorkItemData = ((IPluggableFormStudio)studio).Services.CurrentWorkItem;
                    // Editing is allowed when a current work item exists and the work allows
                    // edits, or when the user is a data admin. Otherwise Save, delete-table,
                    // pickup and Refresh are all hidden.
                    if ((currentWorkItemData != null && wii.CanEdit) || ((IPluggableFormStudio)studio).Services.IsDataAdmin)
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Save", ((IPluggableFormStudio)studio).Services.IsDataAdmin || wii.CanEdit, false);


                        // Delete-table is visible for admins or editable work and is enabled only
                        // while the entity is not uploaded. For example, with IsUploaded true and
                        // an editable work item it is shown but disabled.
                        if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(((IPluggableFormStudio)studio).Services.UserData["IsUploaded"]))
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", ((IPluggableFormStudio)studio).Services.IsDataAdmin || wii.CanEdit, false);
                        }
                        else
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", ((IPluggableFormStudio)studio).Services.IsDataAdmin || wii.CanEdit, true);
                        }

                        // Publishes in UserData["IsInputAllow"] whether the current period of the
                        // working task accepts writes.
                        IRunTimeViewController periodController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                        ((IPluggableFormStudio)studio).Services.UserData["IsInputAllow"] = periodController.IsCurrentPeriodCanWrite(((IPluggableFormStudio)studio).Services.WorkingTask.ID, ((IPluggableFormStudio)studio).Services.WorkPeriod);


                        // An uploaded entity keeps pickup visible but disabled, so prior-period
                        // data cannot overwrite uploaded data.
                        if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(((IPluggableFormStudio)studio).Services.UserData["IsUploaded"]))
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", true, false);
                        }
                        else
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", ((IPluggableFormStudio)studio).Services.IsDataAdmin || wii.CanEdit, true);
                        }

                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, true);
                    }
                    else
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Save", false, false);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", false, false);

                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", false, false);
                    }
                }
                else
                {
                    // Outside workflow, any entity selection enables Save, Refresh and pickup.
                    // Pickup and delete-table are still governed by the uploaded flag.
                    if (((IPluggableFormStudio)studio).EntitySelector.EntityKeys != null)
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Save", true, false);
                        // Uploaded entities hide delete-table but keep it enabled; non-uploaded
                        // ones show it enabled.
                        if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(((IPluggableFormStudio)studio).Services.UserData["IsUploaded"]))
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", false, true);
                        }
                        else
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", true, true);
                        }

                        if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(((IPluggableFormStudio)studio).Services.UserData["IsUploaded"]))
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", true, false);
                        }
                        else
                        {
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", true, true);
                        }
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, true);
                    }
                    else
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Save", false, false);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", false, true);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", false, true);

                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", false, true);
                    }
                }

                //设置插行操作可见性
                if (((IPluggableFormStudio)studio).FormSelector.ActiveFormType == FormType.Vertical
                    || ((IPluggableFormStudio)studio).FormSelector.ActiveFormType == FormType.VFormGroup)
                {
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_CellCode", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Right", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Left", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Up", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Down", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_LockTitle", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Fml_ViewFml", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Graph", true, true);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Mean", true, true);

                }
                // For these form types the cell info, entry direction, lock, formula view, chart,
                // meaning and delete-table items are hidden. This overrides anything set above.
                if (((IPluggableFormStudio)studio).FormSelector.ActiveFormType == FormType.Vfl || ((IPluggableFormStudio)studio).FormSelector.ActiveFormType == FormType.Vfg
                    || ((IPluggableFormStudio)studio).FormSelector.ActiveFormType == FormType.Vfc)
                {
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_CellCode", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Right", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Left", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Up", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection_Down", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_LockTitle", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Fml_ViewFml", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Graph", false, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Mean", false, false);

                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
                }
                // Vfl forms also hide export. The block at 936 turns export back on only for
                // Vertical and VFormGroup forms.
                if (((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine != null && ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.FormType
                    == FormType.Vfl)
                {
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Export", false, false);

                }
                if (((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine != null)
                {
                    // Vertical forms allow import and export. All other defined form types show
                    // import disabled and leave export as it is.
                    if (((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.FormType
                        == FormType.Vertical || ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.FormType
                        == FormType.VFormGroup)
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Import", true, true);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Export", true, true);
                    }
                    else
                    {
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Import", true, false);
                    }
                }
                else
                {
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Import", true, false);

                }

                // Vfc forms keep import disabled but enable export, which is used for bulk
                // extraction from fact tables.
                if (((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine != null && ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.FormType
                        == FormType.Vfc)
                {
                    //表事实表大量取数
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Import", true, false);
                    ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Export", true, true);
                }
                // A period that cannot be written calls SetButtionStatus(true) after all the rules
                // above. That hides or disables the editing buttons and leaves export, chart and
                // paging untouched.
                IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                if (!runtimeController.IsCurrentPeriodCanWrite(((IPluggableFormStudio)studio).Services.WorkingTask.ID, ((IPluggableFormStudio)studio).Services.WorkPeriod))
                {
                    SetButtionStatus(true);
                }
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("FullScreen", true, true);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_CurDw", true, true);
            }
            else
            {
                // No active form: this also hides paging, sort, filter, total, export and chart,
                // because the flag is false.
                SetButtionStatus(false);
            }

            // 刷新多版本按钮状态
            if (((IPluggableFormStudio)studio).Services.CurrentDataVerNo > 0)
            {
                ((IPluggableFormStudio)studio).Services.SendMessage("UpdateStateForDateInputButtonMsg", new UpdateStateForDateInputButtonMsg());
            }
        }

        /// <summary>
        /// 按钮状态设置
        /// </summary>
        /// <param name="IsCanWriteSet">实体是否有写权限</param>
        private void SetButtionStatus(bool IsCanWriteSet)
        {
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Pickup", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Save", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Refresh", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_FormDescription", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_FinancePickup", true, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_LockTitle", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_EnterDirection", false, false);

            // True means read-only mode, where the navigation and view items keep their state.
            // False also hides or disables export, chart, paging, sort, filter and total. Pickup,
            // Save, Refresh, description and finance pickup stay visible but disabled in both
            // cases, while the insert-row and delete-row items are always hidden.
            if (!IsCanWriteSet)
            {
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Export", true, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Graph", true, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_CellCode", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_PageSetting", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_FirstPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_UpPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_NextPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_LastPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Go", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_GoPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_PerPage", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Sort", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Filter", false, false);
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInupt_Total", false, false);
            }
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_BeforInsert", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert10", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert15", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert20", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert50", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert100", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_AfterInsert200", false, false);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_delete", false, false);
        }

        /// <summary>
        /// 获取包含行～列的维度实体视图集合
        /// </summary>
        private IDictionary<string, EntityViewDefine> GetRegDimensionEntityViewSet(DataRegionDefine dataRegionDefine)
        {
            // Maps each binding code to an entity view. For every link in the region, the binding
            // expression is split into code=value pairs. For each pair whose value is "#", the
            // method finds the field of that code in the link's table, follows its reference to
            // the referenced table, and records the first entity view on that table.
            Dictionary<string, EntityViewDefine> entityViewSet = new Dictionary<string, EntityViewDefine>();
            // All entity views are loaded once and scanned linearly for each matched code.
            IEntityViewRuntimeController viewControler = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            List<EntityViewDefine> entityViewDefines = viewControler.GetAllEntityView();
            IList<DataLinkDefine> dataLinkDefines = _runTimeViewControl.GetAllLinksInRegion(dataRegionDefine.ID);
            foreach (DataLinkDefine dataLinkDefine in dataLinkDefines)
            {
                // Links without a binding expression are skipped.
                if (dataLinkDefine.BindingExpression != null)
                {
                    string bindingExpression = dataLinkDefine.BindingExpression;
                    // Full-width commas are normalised to ASCII commas, so "DW=#，KM=01" becomes
                    // "DW=#,KM=01" and splits into "DW=#" and "KM=01".
                    if (bindingExpression.Contains("，"))
                    {
                        bindingExpression = bindingExpression.Replace("，", ",");
                    }
                    // Leading and trailing commas are trimmed so the split yields no empty first
                    // or last part.
                    var path = bindingExpression.Trim(',');
                    var expressions = path.Split(',');
                    for (int i = 0; i < expressions.Count(); i++)
                    {
                        var bindInfos = expressions[i].Split('=');
                        // Only a pair with exactly one "=" and a value of "#" (after trimming)
                        // qualifies, and the first mapping for a code wins. The code itself is not
                        // trimmed, so " DW" and "DW" are different keys.
                        if (bindInfos.Length == 2 && bindInfos[1].Trim().Equals("#") && !entityViewSet.ContainsKey(bindInfos[0]))
                        {
                            int fieldId = 0;
                            // LinkExpression must be a numeric field id. A non-numeric or zero
                            // value leaves fieldId at 0 and the pair is skipped.
                            int.TryParse(dataLinkDefine.LinkExpression, out fieldId);
                            if (fieldId != 0)
                            {
                                FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldId);
                                // The code is looked up among the fields of the table that owns
                                // the linked field, not in the referenced table.
                                ICollection<FieldDefine> referFields = _dataDefineRuntimeCtl.GetAllFieldsInTable(field.OwnerTableID);
                                foreach (FieldDefine referFiled in referFields)
                                {
                                    if (referFiled.Code == bindInfos[0])
                                    {
                                        // ReferField names the field this column points to, and
                                        // its owner table is the table the entity view must be
                                        // defined on.
                                        var queryFiled = _dataDefineRuntimeCtl.QueryFieldDefine(referFiled.ReferField);
                                        var queryTable = _dataDefineRuntimeCtl.QueryTableDefine(queryFiled.OwnerTableID);
                                        foreach (EntityViewDefine entityView in entityViewDefines)
                                        {
                                            if (entityView.TableID == queryTable.ID)
                                            {
                                                entityViewSet.Add(bindInfos[0], entityView);
                                                // Only the first entity view on the referenced table
                                                // is used.
                                                break;
                                            }
                                        }
                                        // The search stops at the first field with the matching
                                        // code, even when no entity view was found for it.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The result is keyed by binding code and may be empty when no pair uses "#".
            return entityViewSet;
        }

        /// <summary>
        /// 表单数据保存后处理函数
        /// </summary>
        public void OnAfterDataSave(int formId, NameValueSet masterKeys)
        {
            ((IPluggableFormStudio)studio).CurFormEditor.LoadData();

        }



        /// <summary>
        ///  表单说明工具选项点击处理函数
        /// </summary>
        public void OnItemClickFormDescription(string name)
        {
            // Unsaved edits block the action; the same guard appears at the start of most click
            // handlers.
            if (IsDataChange())
            {
                return;
            }
            object objCurrentRegionTableField = null;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField == null)
            {
                objCurrentRegionTableField = "";
            }
            // The description view opens only for an active form, and it shows the form's TextData
            // or a placeholder when that is empty.
            if (((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine != null)
            {
                ((IPluggableFormStudio)studio).InfoViewer.OpenView("Description");
                string desc = ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.TextData;
                if (string.IsNullOrEmpty(desc))
                {
                    desc = "无";
                }
                ((IPluggableFormStudio)studio).InfoViewer.SendInformation(new Information("Description", desc, true));
            }
        }

        /// <summary>
        /// Export is carried out in OnExport once the export dialog sends its message.
        /// </summary>
        public void OnItemClickExport(string name)
        {
        }

        public void OnItemClickPageSizeSetting(string name)
        {
            if (IsDataChange())
            {
                return;
            }
            // Region id 0 means no current region, and then no dialog opens.
            int currRegId = GetCurRegID();
            if (currRegId > 0)
            {
                // The user's saved page-size profile for this form and region. The dialog URL's
                // RegionId parameter is filled from this profile's string form.
                var profile = PageSetProfileProvider.QueryProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, currRegId);



                // A modal 300×150 dialog closed by its close button. Its result returns as
                // DataInuptPagingMSG and is handled by OnPageSizeSetting.
                WebWindowDefine wd = new WebWindowDefine();
                wd.Title = "浮动行分页大小设置";
                wd.Width = 300;
                wd.Height = 150;
                wd.Buttons = "close";
                wd.Modal = true;
                wd.Url = string.Format(
                    "~/Modules/DataInput/UI.DataInput.Plugin/Paging/DataInuptPaging.ascx?RegionId={0}&Domains=['DataInput']&TaskId={1}",
                        profile.ToString(), ((IPluggableFormStudio)studio).Services.WorkingTask.ID);
                ((IPluggableFormStudio)studio).Services.OpenWindow(wd);

            }

        }

        /// <summary>
        /// 转至按钮点击
        /// </summary>
        public void OnItemClickGoPage(string name)
        {
            if (IsDataChange())
            {
                return;
            }
            object CurrentRegionTableField = null;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out CurrentRegionTableField);
            // The go-to dialog opens only when a current region is recorded. Its URL carries that
            // region value and the working task id.
            if (CurrentRegionTableField != null)
            {
                WebWindowDefine wd = new WebWindowDefine();
                wd.Title = "浮动行跳转页设置";
                wd.Width = 300;
                wd.Height = 200;
                wd.Buttons = "close";
                wd.Modal = true;
                wd.Url = string.Format(
                    "~/Modules/DataInput/UI.DataInput.Plugin/GoPage/DataInuptGoPage.ascx?RegionId={0}&Domains=['DataInput']&TaskId={1}",
                        CurrentRegionTableField.ToString(), ((IPluggableFormStudio)studio).Services.WorkingTask.ID);
                ((IPluggableFormStudio)studio).Services.OpenWindow(wd);



            }
        }

        /// <summary>
        /// 获取当前总页数
        /// </summary>
        private int GetCurPageCount()
        {
            // The page count defaults to 1 and is clamped to at least 1. A stored "0" yields 1,
            // and a non-numeric value makes Convert.ToInt32 throw.
            object pageCountOb = null;
            int pageCount = 1;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurPageCount", out pageCountOb);
            if (pageCountOb != null)
            {
                pageCount = Convert.ToInt32(pageCountOb);

                if (pageCount < 1)
                {
                    pageCount = 1;
                }
            }

            return pageCount;
        }

        /// <summary>
        /// ToolBarName是注册过滤、排序等信息。
        /// </summary>
        public void OnItemClickFormSetting(string name)
        {
            // Unsaved edits block every name except Refresh, which reloads regardless.
            if (IsDataChange() && name != "DataInupt_Refresh")
            {
                return;
            }
            ((IPluggableFormStudio)studio).InfoViewer.SendInformation(new Information("debug", "ToolItemClick:" + name, false));

            ((IPluggableFormStudio)studio).InfoViewer.SendInformation(new Information("debug", ((IPluggableFormStudio)studio).ToolBar.GetItemData(name) as string, false));
            ((IPluggableFormStudio)studio).Services.SendMessage("Reresh", new object());
            // Only these names cause a reload; other names stop after the debug messages and the
            // "Reresh" broadcast.
            if (name == "DataInput_FirstPage" || name == "DataInput_NextPage" || name == "DataInput_UpPage" || name == "DataInput_LastPage"
                || name == "DataInput_Go" || name == "DataInupt_Refresh")
            {
                // A fresh FormSetting is built on each click. Its Paging entry for the current
                // region carries the page index and page size that LoadData receives.
                FormSetting formSetting = new FormSetting();

                object objCurrentRegionTableField = null;
                ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
                if (objCurrentRegionTableField != null)
                {
                    string regionID = objCurrentRegionTableField.ToString();
                    Regions regionTemp = (Regions)formSetting.Paging;
                    PagingInfo pagingInfo = (PagingInfo)regionTemp[regionID];


                    // Page, size and count come from UserData through GetPagingInfo. A page size
                    // of 0 means the region is not paged.
                    CurPagingInfo curPage = GetPagingInfo();
                    if (curPage.CurPageSize > 0)
                    {
                        int currentPage = 0;
                        objCurrentRegionTableField = null;
                        ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("ToolBarName", out objCurrentRegionTableField);

                        if (objCurrentRegionTableField != null)
                        {
                            // currentPage starts at 0, so Refresh and any unmatched name reload
                            // the first page. Previous stays at 0 when already there, for example
                            // 3 becomes 2 and 0 stays 0. Next stops at the last page, for example
                            // page 2 of 5 becomes 3 and page 4 stays 4.
                            switch (objCurrentRegionTableField.ToString())
                            {
                                case "DataInupt_Refresh":
                                    break;
                                case "DataInput_FirstPage":
                                    currentPage = 0;
                                    break;
                                case "DataInput_UpPage":
                                    if (curPage.CurPage > 0)
                                    {
                                        currentPage = curPage.CurPage - 1;
                                    }
                                    break;
                                case "DataInput_NextPage":
                                    if (curPage.CurPage < curPage.CurPageCount - 1)
                                    {
                                        currentPage = curPage.CurPage + 1;
                                    }
                                    else
                                    {
                                        currentPage = curPage.CurPageCount - 1;
                                    }
                                    break;
                                case "DataInput_LastPage":
                                    // Last page is CurPageCount - 1, for example 4 when the count
                                    // is 5.
                                    currentPage = curPage.CurPageCount - 1;
                                    break;
                                case "DataInput_Go":
                                    object curGOPage = null;
                                    ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurGoPage", out curGOPage);

                                    if (curGOPage != null)
                                    {
                                        // CurGoPage is one-based and is converted to a zero-based
                                        // index in both branches, so an entry of 3 loads index 2.
                                        // Negative entries load the first page.
                                        int goPage = Convert.ToInt32(curGOPage);
                                        if (goPage < 0)
                                        {
                                            currentPage = 0;
                                        }
                                        else
                                        {
                                            if (goPage >= 0 && goPage < curPage.CurPageCount - 1)
                                            {
                                                currentPage = goPage - 1;
                                            }
                                            else if (goPage >= curPage.CurPageCount - 1)
                                            {
                                                currentPage = goPage - 1;
                                            }
                                        }
                                    }
                                    break;
                            }
                            // Stored as strings on the paging entry before the load. After the
                            // load, CurPage is saved as a string and the go-to item shows the
                            // one-based number.
                            pagingInfo.CurrentPage = currentPage.ToString();
                            pagingInfo.PageSize = curPage.CurPageSize.ToString();
                            ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)formSetting);
                            ((IPluggableFormStudio)studio).Services.UserData["CurPage"] = currentPage.ToString();
                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_GoPage", currentPage + 1);
                            // The entry is fetched again after LoadData. Its PageCount, when
                            // non-empty, becomes the total and is clamped to at least 1.
                            pagingInfo = (PagingInfo)regionTemp[regionID];
                            if (!string.IsNullOrEmpty(pagingInfo.PageCount))
                            {
                                curPage.CurPageCount = Convert.ToInt32(pagingInfo.PageCount);
                            }
                            if (curPage.CurPageCount <= 0)
                            {
                                curPage.CurPageCount = 1;
                            }

                            // The indicator is one-based: index 2 with 5 pages shows "3/5". The
                            // total is also written back to CurPageCount as a string.
                            string pageScale = (currentPage + 1).ToString() + "/" + curPage.CurPageCount.ToString();

                            ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_PerPage", pageScale);
                            if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPageCount"))
                            {
                                ((IPluggableFormStudio)studio).Services.UserData["CurPageCount"] = curPage.CurPageCount.ToString();
                            }
                            else
                            {
                                ((IPluggableFormStudio)studio).Services.UserData.Add("CurPageCount", curPage.CurPageCount.ToString());
                            }

                            //当WebSingleFloatRow.CurRegion为null时应隐藏分页操作按钮..
                            if (((IPluggableFormStudio)studio).CurFormEditor.IsSingleFloadRegion)
                            {
                                // Paging controls are shown only when the editor reports a single
                                // floating region; otherwise they are hidden and disabled.
                                SetPageSettingToolBarState(true, true);
                            }
                            else
                            {
                                SetPageSettingToolBarState(false, false);
                            }
                        }
                    }
                    else
                    {
                        ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)formSetting);
                        // Unpaged region: the data loads with the unchanged setting, then the
                        // entry is set to page 0 and size 0 and the indicator is fixed at "1/1".
                        pagingInfo.CurrentPage = "0";
                        pagingInfo.PageSize = "0";
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_GoPage", 1);
                        ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_PerPage", "1/1");

                        if (((IPluggableFormStudio)studio).CurFormEditor.IsSingleFloadRegion)
                        {
                            SetPageSettingToolBarState(true, true);
                        }
                        else
                        {
                            SetPageSettingToolBarState(false, false);
                        }
                    }
                }
                else
                {
                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData();
                }
            }
        }

        /// <summary>
        /// 根据当前单元格位置获取分页尺寸
        /// </summary>
        private CurPagingInfo GetPagingInfo()
        {
            // Starts from the defaults set by Init. Each UserData value overrides a default only
            // when a current region is recorded.
            CurPagingInfo curpage = new CurPagingInfo();
            curpage.Init();

            object RegionTableField = null;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out RegionTableField);
            if (RegionTableField != null)
            {
                #region 取分页大小，如果分页大小小于0，操作无效。

                RegionTableField = null;
                ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurPageSize", out RegionTableField);
                if (RegionTableField != null)
                {
                    // Only a positive page size is taken; zero, a negative value or an absent key
                    // keeps the default.
                    int iPageSetting = Convert.ToInt32(RegionTableField);
                    if (iPageSetting > 0)
                    {
                        curpage.CurPageSize = iPageSetting;
                    }
                }

                #endregion 取分页大小，如果分页大小小于0，忽略。

                RegionTableField = null;
                ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurPage", out RegionTableField);
                if (RegionTableField != null)
                {
                    int curPage = Convert.ToInt32(RegionTableField);
                    // A negative stored page is clamped to 0.
                    if (curPage < 0)
                    {
                        curPage = 0;
                    }
                    curpage.CurPage = curPage;
                }

                RegionTableField = null;
                ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("ToolBarName", out RegionTableField);
                // CurPageCount is read only when ToolBarName is present, and it is clamped to at
                // least 1.
                if (RegionTableField != null)
                {
                    object curPageCount = null;
                    ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurPageCount", out curPageCount);
                    if (curPageCount != null)
                    {
                        int CurPageCount = Convert.ToInt32(curPageCount);
                        if (CurPageCount < 1)
                        {
                            CurPageCount = 1;
                        }
                        curpage.CurPageCount = CurPageCount;
                    }
                }
            }
            return curpage;
        }

        /// <summary>
        /// Sets the same visible and enabled flags on the seven paging items, including
        /// "DataInput_GoPage".
        /// </summary>
        private void SetPageSettingToolBarState(bool visible, bool enable)
        {
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_FirstPage", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_UpPage", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_NextPage", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_LastPage", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_Go", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_GoPage", visible, enable);
            ((IPluggableFormStudio)studio).ToolBar.UpdateItemState("DataInput_PerPage", visible, enable);
        }
        /// <summary>
        /// Only the unsaved-edit guard runs here; the sort takes effect when the sort dialog's
        /// message reaches OnSort.
        /// </summary>
        public void OnItemClickSort(string name)
        {
            if (IsDataChange())
            {
                return;
            }
        }

        public void OnItemClickFilter(string name)
        {
            if (IsDataChange())
            {
                return;
            }
            // A filter needs a current region (id > 0). FloadCode is cleared first and then set to
            // the region's GatherFields.
            int currentID = GetCurRegID();
            if (currentID > 0)
            {
                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadCode"] = (object)string.Empty;
                DataRegionDefine dataRegionDef = _runTimeViewControl.QueryDataRegionDefine(currentID);
                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadCode"] = (object)dataRegionDef.GatherFields;
            }
        }

        public void OnItemClickTotal(string name)
        {
            if (IsDataChange())
            {
                return;
            }
            int currentID = this.GetCurRegID();
            if (currentID > 0)
            {
                DataRegionDefine reginfo = _runTimeViewControl.QueryDataRegionDefine(currentID);
                // Totals require the region's GatherFields. Without them a toolbar message names
                // the region id and title, and no key is changed.
                if (string.IsNullOrEmpty(reginfo.GatherFields))
                {
                    ((IPluggableFormStudio)studio).ToolBar.SetMessage(string.Format("区域【{0} | {1}】未设置合计编码，请先设置！", reginfo.ID, reginfo.Title));
                    return;
                }
                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadCode"] = (object)string.Empty;
                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadGrade"] = (object)string.Empty;
                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadOnlySum"] = (object)"false";

                ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadCode"] = (object)reginfo.GatherFields;
                if (!string.IsNullOrEmpty(reginfo.GatherFields))
                {
                    // A saved total profile for user, form and region wins. Its FloadGrade is
                    // copied only when non-empty, and FloadOnlySum becomes "true" or "false".
                    TotalSetDef tsDef = TotalSetProfileProvider.QueryProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, currentID);
                    if (tsDef != null)
                    {
                        if (!string.IsNullOrEmpty(tsDef.FloadGrade))
                        {
                            ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadGrade"] = (object)tsDef.FloadGrade;
                        }
                        ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadOnlySum"] = (object)(tsDef.IsOnlySum ? "true" : "false");
                    }
                    else
                    {
                        // Without a saved profile the region's default total info is used, but
                        // only when it has a non-empty grade; FloadOnlySum is then "false".
                        DataRegionDefine dataRegDef = _runTimeViewControl.QueryDataRegionDefine(currentID);
                        TotalSetDef defTsDef;
                        DataInputCommon.GetRegDefaultTotalInfo(dataRegDef, out defTsDef);
                        if (defTsDef != null && !string.IsNullOrEmpty(defTsDef.FloadGrade))
                        {
                            ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadGrade"] = (object)defTsDef.FloadGrade;
                            ((System.Collections.Generic.Dictionary<string, object>)((IPluggableFormStudio)studio).Services.UserData)["FloadOnlySum"] = (object)"false";
                        }
                    }
                }
            }
        }


        private void OnItemCwsjtq(string name)
        {
            // Only the finance pickup name is checked. It applies the same form-state editability
            // rule as the prior-period pickup and records FinancePickupState false when editing is
            // blocked.
            if (name.Equals("DataInupt_FinancePickup"))
            {
                if (((IPluggableFormStudio)studio).Services.WorkingTask == null)
                    return;
                string entitydimName = DataInputCommon.GetEntityDimName(context, ((IPluggableFormStudio)studio).Services.WorkingTask.ID, false);
                string entitykey = ((IPluggableFormStudio)studio).EntitySelector.EntityKeys[entitydimName].ToString();

                int taskid = ((IPluggableFormStudio)studio).Services.WorkingTask.ID;
                Dictionary<int, RolDataState> dims = new Dictionary<int, RolDataState>();
                bool editauthority = DataInputCommon.CanEditDataByFormState(taskid, ((IPluggableFormStudio)studio).Services.WorkPeriod, ((IPluggableFormStudio)studio).Services.DataAreaCode, entitykey, ref dims);
                if (!editauthority)
                {
                    ((IPluggableFormStudio)studio).ToolBar.SetMessage("当前部分表单处于" + StaticName.Upload + "状态，不允许进行【财务数据提取】");
                    ((IPluggableFormStudio)studio).Services.UserData["FinancePickupState"] = false;
                    return;
                }
            }
        }


        public void OnItemGraphClick(string name)
        {
            GetCurRegID();

            // The chart dialog reads the title of the active form from this key. The add-or-assign
            // branches avoid a duplicate-key exception, and ActiveFormDefine must be non-null.
            if (!((IPluggableFormStudio)studio).Services.UserData.ContainsKey("DataInupt_Chart_Titles"))
                ((IPluggableFormStudio)studio).Services.UserData.Add("DataInupt_Chart_Titles", ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.Title);
            else
                ((IPluggableFormStudio)studio).Services.UserData["DataInupt_Chart_Titles"] = ((IPluggableFormStudio)studio).FormSelector.ActiveFormDefine.Title;
            // A modal 300×200 dialog for choosing the chart series direction.
            WebWindowDefine wd = new WebWindowDefine();
            wd.Title = "图表序列方向选择";
            wd.Width = 300;
            wd.Height = 200;
            wd.Buttons = "close";
            wd.Modal = true;
            wd.Url = string.Format(
                "~/Modules/DataInput/UI.DataInput.Plugin/Chart/DataInuptChart.ascx?Domains=['DataInput']");
            ((IPluggableFormStudio)studio).Services.OpenWindow(wd);
        }

        private bool IsDataChange()
        {
            object outfocusobj = null;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("dataChange", out outfocusobj);
            // Only a value whose string form is exactly "true" counts. A boxed bool true gives
            // "True" and does not match, and a missing key means no changes.
            if (outfocusobj != null && outfocusobj.ToString() == "true")
            {
                return true;
            }
            return false;
        }

        protected void OnFilter(object sender, FilterSelectMSG msg)
        {
            #region FormSetting.xml
            // Each filter message builds a fresh FormSetting. Its Filter entry and its
            // SetingOutline entry for the current region carry the request to LoadData.
            FormSetting FS = new FormSetting();

            object objCurrentRegionTableField = null;
            objCurrentRegionTableField = null;

            Regions filterRegions = (Regions)FS.Filter;//过滤信息
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField != null)
            {
                Regions TaskSettingRegionTemp = (Regions)FS.SetingOutline;

                PagingInfo pagingInfoSetting = (PagingInfo)TaskSettingRegionTemp[objCurrentRegionTableField.ToString()];
                CurPagingInfo curPage = GetPagingInfo();
                // Filtering always restarts at page 0 and keeps the current page size.
                pagingInfoSetting.CurrentPage = "0";
                pagingInfoSetting.PageSize = curPage.CurPageSize.ToString();

                SetingOutline TaskSetting = (SetingOutline)TaskSettingRegionTemp[objCurrentRegionTableField.ToString()];
                FilterInfo filterInfo = (FilterInfo)filterRegions[objCurrentRegionTableField.ToString()];
                //全部显示
                if (msg.IsShowAll)
                {
                    TaskSetting.IsFilter = "false";
                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)FS);
                }
                else if (!string.IsNullOrEmpty(msg.FilterCondition))
                {
                    TaskSetting.IsFilter = "true";
                    filterInfo.Condition = msg.FilterCondition;
                    filterInfo.OlnyTotal = msg.IsOnlyTotal ? "true" : "false";

                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)FS);
                }
            }

            #endregion
        }

        protected void OnSort(object sender, MSGSortSetted msg)
        {
            // The sort string is saved as the user's profile for this form and region only when a
            // region is current.
            int curRegId = GetCurRegID();
            if (curRegId > 0)
            {
                SortSetProfileProvider.SaveProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, GetCurRegID(), msg.SortSettingString);
            }
            #region FormSetting.xml
            FormSetting FS = new FormSetting();

            object objCurrentRegionTableField = null;


            Regions SortRegions = (Regions)FS.Sorting;//排序信息
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField != null)
            {
                Regions TaskSettingRegion = (Regions)FS.SetingOutline;
                PagingInfo pagingInfoSetting = (PagingInfo)TaskSettingRegion[objCurrentRegionTableField.ToString()];
                CurPagingInfo curPage = GetPagingInfo();
                pagingInfoSetting.CurrentPage = "0";
                pagingInfoSetting.PageSize = curPage.CurPageSize.ToString();

                SetingOutline TaskSetting = (SetingOutline)TaskSettingRegion[objCurrentRegionTableField.ToString()];
                SortingInfo sortInfo = (SortingInfo)SortRegions[objCurrentRegionTableField.ToString()];

                // A non-empty sort turns sorting on and totals off for the region. An empty sort
                // reloads without settings, which drops the sort.
                if (!string.IsNullOrEmpty(msg.SortSettingString))
                {
                    TaskSetting.IsSort = "true";
                    TaskSetting.IsTotal = "false";
                    sortInfo.Sort = msg.SortSettingString;

                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)FS);
                }
                else
                {
                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData();
                }
                // Sorting resets to the first page, stored as the string "0".
                if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPage"))
                {
                    ((IPluggableFormStudio)studio).Services.UserData["CurPage"] = "0";
                }
                else
                {
                    ((IPluggableFormStudio)studio).Services.UserData.Add("CurPage", "0");
                }
                // The indicator shows page 1 of the count from GetPagingInfo, for example "1/4".
                // That count stays at its Init default unless ToolBarName is present.
                string pageScale = "1/" + curPage.CurPageCount;

                ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_PerPage", pageScale);
            }

            #endregion
        }

        protected void OnTotalSetting(object sender, DataInuptTotalMSG msg)
        {
            int curRegId = GetCurRegID();
            // Cancel deletes the profile, sets UserData["CancelTotal_" + id] to true (for example
            // "CancelTotal_12"), reloads and returns without building a setting.
            if (msg.IsCancel)
            {
                TotalSetProfileProvider.DeleteProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, GetCurRegID());
                ((IPluggableFormStudio)studio).Services.UserData["CancelTotal_" + curRegId] = true;
                ((IPluggableFormStudio)studio).CurFormEditor.LoadData();
                return;
            }
            else
            {
                // A saved total profile requires a region id above 0 and clears the cancel flag
                // for that region.
                if (curRegId > 0)
                {
                    TotalSetDef tdDef = new TotalSetDef();
                    tdDef.FloadTotalCode = msg.FloadTotal;
                    tdDef.FloadGrade = msg.FloadGrade;
                    tdDef.IsTotal = true;
                    tdDef.IsOnlySum = msg.FloadOnlySum;
                    TotalSetProfileProvider.SaveProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, GetCurRegID(), tdDef);
                    ((IPluggableFormStudio)studio).Services.UserData["CancelTotal_" + curRegId] = false;
                }
            }

            #region FormSetting.xml
            FormSetting FS = new FormSetting();

            object objCurrentRegionTableField = null;


            Regions SortRegions = (Regions)FS.Totaling;//合计信息
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField != null)
            {
                Regions TaskSettingRegion = (Regions)FS.SetingOutline;
                PagingInfo pagingInfoSetting = (PagingInfo)TaskSettingRegion[objCurrentRegionTableField.ToString()];
                CurPagingInfo curPage = GetPagingInfo();
                pagingInfoSetting.CurrentPage = "0";
                pagingInfoSetting.PageSize = curPage.CurPageSize.ToString();

                SetingOutline TaskSetting = (SetingOutline)TaskSettingRegion[objCurrentRegionTableField.ToString()];
                TotalingInfo totalInfo = (TotalingInfo)SortRegions[objCurrentRegionTableField.ToString()];

                // The total is applied only when both the total code and the grade are present.
                // Sorting is turned off, and IsTotal is set to true only when a filter profile
                // exists for user, form and region.
                if (!string.IsNullOrEmpty(msg.FloadTotal) && !string.IsNullOrEmpty(msg.FloadGrade))
                {
                    TaskSetting.IsSort = "false";
                    if (FilterSetProfileProvider.QueryProfile(Context.GetRolContext(context).UserID, ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, GetCurRegID()) != null)
                    {
                        TaskSetting.IsTotal = "true";
                    }
                    totalInfo.Level = msg.FloadGrade;
                    totalInfo.OnlySum = msg.FloadOnlySum ? "true" : "false";

                    ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)FS);
                }
            }

            #endregion
        }

        protected void OnGoPage(object sender, DataInuptGoPageMSG msg)
        {
            // Reuses the paging click path. It lands on CurGoPage only when
            // UserData["ToolBarName"] holds "DataInput_Go".
            OnItemClickFormSetting("DataInput_Go");
        }


        /// <summary>
        /// Hands the chosen file type and the back-colour and print-label flags to the editor's
        /// export.
        /// </summary>
        protected void OnExport(object sender, DataInuptExportMSG msg)
        {
            ((IPluggableFormStudio)studio).CurFormEditor.DataExport(msg.FileType, msg.IsExpBackColor, msg.IsExpPrintLabel);
        }

        protected void OnPageSizeSetting(object sender, DataInuptPagingMSG msg)
        {
            #region FormSetting.xml
            FormSetting FS = new FormSetting();

            object objCurrentRegionTableField = null;

            Regions PageRegions = (Regions)FS.Paging;//分页信息
            // The size is saved to the user's profile before the region check, with region id 0
            // when no region is current.
            PageSetProfileProvider.SaveProfile(Context.GetRolContext(context).UserID,
                ((IPluggableFormStudio)studio).FormSelector.ActiveFormId, GetCurRegID(), msg.PageSize);
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField != null)
            {
                // An empty size is stored as "0", which turns paging off for the region.
                string tempPageValue = "0";
                if (!string.IsNullOrEmpty(msg.PageSize))
                {
                    tempPageValue = msg.PageSize;
                }
                if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPageSize"))
                {
                    ((IPluggableFormStudio)studio).Services.UserData["CurPageSize"] = tempPageValue;
                }
                else
                {
                    ((IPluggableFormStudio)studio).Services.UserData.Add("CurPageSize", tempPageValue);
                }
                Regions TaskSettingRegion = (Regions)FS.Paging;
                string regionID = objCurrentRegionTableField.ToString();
                PagingInfo pagingInfoSetting = (PagingInfo)PageRegions[regionID];
                pagingInfoSetting.PageSize = tempPageValue;
                // Changing the size always returns to page 0, so the indicator shows "1/" plus
                // PageCount, for example "1/4".
                pagingInfoSetting.CurrentPage = "0";

                ((IPluggableFormStudio)studio).CurFormEditor.LoadData((Dictionary<string, object>)FS);

                int pageIndex = Convert.ToInt32(pagingInfoSetting.CurrentPage);
                if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPage"))
                {
                    ((IPluggableFormStudio)studio).Services.UserData["CurPage"] = pagingInfoSetting.CurrentPage;
                }
                else
                {
                    ((IPluggableFormStudio)studio).Services.UserData.Add("CurPage", pagingInfoSetting.CurrentPage);
                }

                // The entry is read again after LoadData, and its PageCount feeds both the
                // indicator and UserData["CurPageCount"].
                pagingInfoSetting = (PagingInfo)TaskSettingRegion[regionID];

                string DisplayMessage = (pageIndex + 1).ToString() + "/" + pagingInfoSetting.PageCount;

                if (((IPluggableFormStudio)studio).Services.UserData.ContainsKey("CurPageCount"))
                {
                    ((IPluggableFormStudio)studio).Services.UserData["CurPageCount"] = pagingInfoSetting.PageCount;
                }
                else
                {
                    ((IPluggableFormStudio)studio).Services.UserData.Add("CurPageCount", pagingInfoSetting.PageCount);
                }
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInput_PerPage", DisplayMessage);

                //当WebSingleFloatRow.CurRegion为null时应隐藏分页操作按钮..
                if (((IPluggableFormStudio)studio).CurFormEditor.IsSingleFloadRegion)
                {
                    SetPageSettingToolBarState(true, true);
                }
                else
                {
                    SetPageSettingToolBarState(false, false);
                }
            }

            #endregion
        }

        public void OnItemSaveClick(string name)
        {
        }

        public void OnItemClick(string name)
        {
        }

        #region 实体选中状态
        /// <summary>
        /// 实体选择事件
        /// </summary>
        public void OnItemEntiySelected(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            // A null or empty title leaves the previous entity label in place.
            if (!string.IsNullOrEmpty(title))
            {
                ((IPluggableFormStudio)studio).ToolBar.UpdateItemData("DataInupt_CurDw", title);
            }
        }

        #endregion

        private int GetCurRegID()
        {
            object objCurrentRegionTableField = null;
            int curRegId = 0;
            ((IPluggableFormStudio)studio).Services.UserData.TryGetValue("CurReg", out objCurrentRegionTableField);
            if (objCurrentRegionTableField != null)
            {
                // Accepts an int or a numeric string in CurReg; "12" gives 12. An absent key gives
                // 0, which callers treat as no current region.
                curRegId = Convert.ToInt32(objCurrentRegionTableField);
            }
            return curRegId;
        }

        #region IPlugin 成员

        /// <summary>
        /// 依赖的插件,使用插件唯一代码区分
        /// </summary>
        public string[] RequiredPlugins
        {
            // No plugin dependencies; a new empty array is returned on each get.
            get { return new string[] { }; }
        }

        /// <summary>
        /// 加载次序：mergeIcons/afterregions/beforeregions
        /// </summary>
        public string LoadOrder
        {
            // An empty load order.
            get { return ""; }
        }

        /// <summary>
        /// 程序集不能有跨域名,唯一代码=文件夹名称.类名("MasterDetail.VerticalFormPlugin")
        /// </summary>
        public string UniqueCode
        {
            // The identifier the host uses for this plugin; it has the same text as Caption.
            get { return "DataInputPlugin"; }
        }

        /// <summary>
        /// 插件停止
        /// </summary>
        public void PlugOut(IContext context, IStudio studio)
        {
        }

        #endregion IPlugin 成员
    }
}

/*
 * Connects the data-entry studio's toolbar, entity selector, form selector and active form editor.
 * PlugIn caches the studio services and subscribes handlers: entity and form changes save and
 * restore the grid cursor per form, rebuild the go-to-region combo and reapply the frozen-header
 * state, while data-load, focus, change and save events recompute writability and toolbar states.
 * Every toolbar click goes to DefaultToolItemClick, a switch on the item name that opens dialogs,
 * calls the toolbar extension's Command() and reloads the editor. Much shared state lives in the
 * studio services' UserData dictionary (VersionId, AmountConverted, IsUploaded, CurReg and
 * others), which these handlers both read and write, so the order of events and commands matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using com.miletra.expression.common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Chart.Window;
using CaltaFen.ROL.CS.DataInput.DataMultiVer;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.CS.DataInput.Filter;
using CaltaFen.ROL.CS.DataInput.ShowGatherDetail;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
using CaltaFen.ROL.CS.DataInput.ChartDataSource;
using static CaltaFen.ROL.CS.DataInput.ChartDataSource.DataSourceClass;
using CaltaFen.ROL.CS.DataInput.Upload;
using CaltaFen.ROL.CS.DataInput.InsertRows;
using CaltaFen.ROL.CS.Chart;
using CaltaFen.ROL.CS.DataInput.Export;
using CaltaFen.ROL.CS.DataInput.Print;
using CaltaFen.Nep;
using CaltaFen.ROL.CS.DataInput.Import;
using CaltaFen.ROL.CS.DataInput.ButtonConfig;
using CaltaFen.ROL.CS.DataInput.FormEditor;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Client.WinMain.Common.WorkFlow;
using CaltaFen.ROL.CS.Gather.NodeGather;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.CS.DataInput.FileAttach;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.CS.DataInput.PickUp;
using CaltaFen.ROL.CS.CWExtraction.ETL;
using CaltaFen.ROL.CS.CWExtraction.PenetrateQuery;
using CaltaFen.ROL.CS.DataInput.Total;
using CaltaFen.ROL.CS.CWExtraction.FormulaSchemeSelect;
using CaltaFen.ROL.CS.CWExtraction;
using CaltaFen.ROL.CS.DataInput.SortSetting;
using CaltaFen.ROL.CS.DataInput.TrackData;
using CaltaFen.ROL.CS.DataInput.MeasureConversion;
using CaltaFen.ROL.CS.DataInput.MultiStageDeploy;
using CaltaFen.CommonControl.Control.ToolItemText;
using System.Windows.Forms;
using CaltaFen.ROL.CS.DataInput.FormEditor.MultiDimension;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.UI.EntityTree.New;
using WeifenLuo.WinFormsUI.Docking;

// The data-entry studio (041 CsDataInputGlobalBase) plugs this in.
[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.ICsPluggableFormStudio), typeof(CaltaFen.ROL.CS.DataInput.CsDataInputPlugin))]

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 录入器的插件
    /// </summary>
    public class CsDataInputPlugin : IPlugin
    {
        /// <summary>
        /// 录入器父窗口刷新工作流
        /// </summary>
        public DelegateRefreshWorkFlow DoRefreshWorkFlo;

        /// <summary>
        /// 插件实例
        /// </summary>
        private ICsPluggableFormStudio _studio = null;
        /// <summary>
        /// These four references are copied from the studio once during PlugIn and never refreshed.
        /// The FormEditor property, by contrast, asks the studio for the current editor on every
        /// access.
        /// </summary>
        private ICsFormSelector formSelector;
        private IPFSFormEditor formEditor;
        private IPFSServices pfsServices;
        private ICsEntitySelector entitySelector;
        /// <summary>
        /// Regions listed in the go-to-region combo, in the combo's order but offset by one,
        /// because combo item 0 is the placeholder prompt. Item i+1 corresponds to _regions[i]. The
        /// list is rebuilt on each form change.
        /// </summary>
        private List<DataRegionDefine> _regions = null;
        /// <summary>
        /// Working task id seen at the last form change. When the current task id differs, the
        /// saved cell positions are cleared, so positions saved under the previous task are never
        /// restored under the new one.
        /// </summary>
        private int _oldTaskId;
        /// <summary>
        /// Combo found by the last successful region rebuild. UpdateToolBarItemState shows or hides
        /// it depending on whether the grid holds float data.
        /// </summary>
        private ToolStripComboBox _cmbGo2Region = null;
        /// <summary>
        /// Last selected grid cell per form id, stored as [column, row]. It is written before a
        /// form or entity change and read after a form change to reselect the same cell.
        /// </summary>
        private Dictionary<int, int[]> formSelectedCells = new Dictionary<int,int[]>();

        /// <summary>
        /// 是否在查看版本数据
        /// </summary>
        private bool _viewDataVerison = false;

        #region IPlugin 成员

        /// <summary>
        /// Entry point called by the studio. Handlers registered by the earlier Init calls read
        /// fields that later calls fill; for example, OnEntityAfterSelect uses formSelector and
        /// pfsServices. Those events are therefore expected only after PlugIn has returned.
        /// </summary>
        public void PlugIn(IContext context, IStudio studio)
        {
            // Direct cast: PlugIn requires a studio that implements ICsPluggableFormStudio and
            // throws InvalidCastException for any other IStudio.
            _studio = (ICsPluggableFormStudio)studio;

            InitToolBar();
            InitEntitySelector();
            InitPfsServices();
            InitFormEditor();
            InitFormSelector();
            InitInfoView();
        }

        private void InitInfoView()
        {
            var view = _studio.InfoViewer;
        }

        /// <summary>
        /// 初始化表单选择器
        /// </summary>
        private void InitFormSelector()
        {
            formSelector = _studio.FormSelector;
        }

        /// <summary>
        /// Captures the editor that is current at plug-in time and subscribes the form-selector and
        /// editor events through BindingEvent. The editor handlers are attached to this editor
        /// instance only.
        /// </summary>
        private void InitFormEditor()
        {
            formEditor = _studio.CurFormEditor;
            BindingEvent();
        }

        /// <summary>
        /// 初始化PFS服务
        /// </summary>
        private void InitPfsServices()
        {
            pfsServices = _studio.Services;
        }

        /// <summary>
        /// 初始化EntitySelector
        /// </summary>
        private void InitEntitySelector()
        {
            entitySelector = _studio.EntitySelector;

            // Both notifications carry the full key set of the chosen entity, but only the
            // after-select handler does any work.
            entitySelector.OnAfterEntitySelect.Add(new EntitySelectNotify(OnEntityAfterSelect));
            entitySelector.OnBeforeEntitySelect.Add(new EntitySelectNotify(OnEntitySelectChangeBefore));
        }

        /// <summary>
        /// Runs after the user picks another entity. It stores the active form's grid cursor, then
        /// re-initialises the form selector with the new entity keys and the current task, period
        /// and data-area code.
        /// </summary>
        private void OnEntityAfterSelect(NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
        {
            // Recreates the map if it is null. The same guard appears in every handler that
            // touches the map.
            if (formSelectedCells == null)
            {
                formSelectedCells = new Dictionary<int, int[]>();
            }
            int[] vals;
            // The first visit to a form stores a new zeroed [0, 0] slot. Later visits reuse the
            // same array, so writing into vals updates the dictionary entry in place.
            if (!formSelectedCells.TryGetValue(_studio.FormSelector.ActiveFormId, out vals))
            {
                vals = new int[2];
                formSelectedCells.Add(_studio.FormSelector.ActiveFormId, vals);
            }
            // Only grid editors have a cursor. For other editors, such as the attachment editor,
            // the slot keeps its previous or zero values.
            if (FormEditor is FormGridEditorCtrl)
            {
                vals[0] = ((FormGridEditorCtrl)FormEditor).GridEditor.CurCol;
                vals[1] = ((FormGridEditorCtrl)FormEditor).GridEditor.CurRow;
            }
            formSelector.InitFormSelector(allentitykeys, _studio.Services.WorkingTaskId, _studio.Services.WorkPeriod,pfsServices.DataAreaCode);
        }

        private void OnEntitySelectChangeBefore(NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
        {
        }

        #endregion

        /// <summary>
        /// 初始化ToolBar
        /// </summary>
        private void InitToolBar()
        {
            // Click handling needs the extended toolbar interface. With a plain IPFSToolBar the
            // method returns before subscribing anything, so no item click ever reaches
            // DefaultToolItemClick.
            IPFSToolBar toolbar = _studio.ToolBar;
            IPFSToolBarEx toolBarEx = toolbar as IPFSToolBarEx;
            if (null == toolBarEx)
            {
                return;
            }
            toolBarEx.OnToolItemClick.Add(new ActiveToolItemClick(OnToolItemClick));

            CsPFSToolBarBase csToolbarBase = toolBarEx as CsPFSToolBarBase;
            if (csToolbarBase != null)
            {
                // The common event comes from the go-to-region combo and exists only on the
                // concrete CsPFSToolBarBase.
                csToolbarBase.ToolItemCommonEvent += new EventHandler(csToolbarBase_ToolItemCommonEvent);
            }
        }

        //定位浮动区域
        void csToolbarBase_ToolItemCommonEvent(object sender, EventArgs e)
        {

            // Moves the grid to the float region chosen in the go-to-region combo. A sender that
            // is not a ToolStripComboBox is ignored, and so is any call made before a region list
            // exists.
            ToolStripComboBox cmb = sender as ToolStripComboBox;
            if (cmb == null || _regions == null)
            {
                return;
            }
            // Index 0 is the prompt, so only indexes 1..Count name regions. With three regions,
            // choosing item 3 selects _regions[2]. Item 0 or an out-of-range index does nothing.
            if (cmb.SelectedIndex <= 0 || cmb.SelectedIndex > _regions.Count)
            {
                return;
            }
            DataRegionDefine reg = _regions[cmb.SelectedIndex - 1];
            // curFormEditor is used without a null check, so this handler requires a grid editor
            // to be active. GoToRegion takes the region id as a string, and the combo then returns
            // to its prompt item.
            FormGridEditorCtrl curFormEditor = _studio.CurFormEditor as FormGridEditorCtrl;
            curFormEditor.GridEditor.GoToRegion(reg.ID.ToString());
            cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Every toolbar click is passed straight to DefaultToolItemClick, and its bool result goes
        /// back to the toolbar unchanged.
        /// </summary>
        private bool OnToolItemClick(string name, int code, CsDataInputEventArgs args)
        {
            return DefaultToolItemClick(name, code, args);
        }

        #region IPlugin 成员

        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        #endregion

        /// <summary>
        /// Add-or-replace helper. An existing key gets the new value and a missing key is added, so
        /// callers never hit the duplicate-key exception of Dictionary.Add. A null dictionary
        /// throws.
        /// </summary>
        private void SetDataToDictionary(Dictionary<string, object> dictionary, string keyStr, object value)
        {
            if (dictionary.ContainsKey(keyStr))
            {
                dictionary[keyStr] = value;
                return;
            }
            dictionary.Add(keyStr, value);
        }

        /// <summary>
        /// 当前激活状态的表单编辑器
        /// </summary>
        private ICsPFSFormEditor FormEditor
        {
            // Read from the studio on every access, so it follows editor switches. The formEditor
            // field, set in InitFormEditor, does not.
            get
            {
                return _studio.CurFormEditor;
            }
        }

        /// <summary>
        /// 表单切换前消息
        /// </summary>
        /// <param name="oldFormId"></param>
        /// <param name="newFormId"></param>
        /// <param name="e"></param>
        private void Plugin_OnBeforeFormChange(int oldFormId, int newFormId, EventArgs e)
        {
            // Saves the cursor of the form being left under oldFormId, before the selector
            // switches forms. Plugin_OnAfterFormChange restores it when that form is opened again.
            if (formSelectedCells == null)
            {
                formSelectedCells = new Dictionary<int, int[]>();
            }
            int[] vals;
            if (!formSelectedCells.TryGetValue(oldFormId, out vals))
            {
                vals = new int[2];
                formSelectedCells.Add(oldFormId, vals);
            }
            if (FormEditor is FormGridEditorCtrl)
            {
                vals[0] = ((FormGridEditorCtrl)FormEditor).GridEditor.CurCol;
                vals[1] = ((FormGridEditorCtrl)FormEditor).GridEditor.CurRow;
            }
        }
        /// <summary>
        /// Applies or toggles the frozen header of a form, keeping LockHeadHelper's per-form cache,
        /// the grid and the DataInput_LockTitle icon in step. A cached pair of (-1, -1) marks an
        /// unlocked form; any other pair is the row and column the lock is applied with. With
        /// isInit true the cached state is reapplied, or derived from the grid's head rows and
        /// columns on the first visit. With isInit false the current state is flipped.
        /// </summary>
        private void ChangeFormLocked(int formId, bool isInit)
        {
            // A negative formId, as passed by the LockTitle button, stands for the selector's
            // active form.
            if (formId < 0)
            {
                formId = formSelector.ActiveFormId;
            }
            // Only grid editors can be frozen. For any other editor, neither the icon nor the
            // cache changes.
            FormGridEditorCtrl grid = FormEditor as FormGridEditorCtrl;
            if (grid == null)
            {
                return;
            }

            int _lockRow;
            int _lockCol;

            if (isInit)
            {

                // No cache entry means this form is met for the first time. Its state comes from
                // the grid's configured head rows and columns and is then cached, so later visits
                // take the else branch.
                if (!CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.GetLockHeadCache(formId, out _lockRow, out _lockCol))
                {
                    //判断该表是否有冻结区域
                    bool hasLockedTitle = grid.GridEditor.GridView.HeadColCount > 0 || grid.GridEditor.GridView.HeadRowCount > 0;
                    // Any head row or head column counts as a frozen title. The cache stores
                    // (HeadRowCount, HeadColCount); two title rows and one title column give (2,
                    // 1). The icon switches to the unlock picture.
                    if (hasLockedTitle)
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-unlock");
                        CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.SetLockHeadCache(formId, grid.GridEditor.GridView.HeadRowCount, grid.GridEditor.GridView.HeadColCount);
                    }
                    else
                    {
                        // A form without configured heads is explicitly unlocked, and (-1, -1) is
                        // cached for it.
                        grid.UnLock();
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-lock");
                        CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.SetLockHeadCache(formId, -1, -1);
                    }
                }
                else
                {
                    // A cached (-1, -1) shows the form unfrozen again, with the lock icon.
                    if (_lockRow == -1 && _lockCol == -1)
                    {
                        grid.UnLock();
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-lock");
                    }
                    else
                    {
                        // Any other cached pair is reapplied through GridEditor.Lock, row first
                        // and then column, exactly as stored.
                        grid.GridEditor.Lock(_lockRow, _lockCol);
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-unlock");
                    }
                }
            }
            else
            {
                // A toggle with no cache entry for the form unlocks the grid and caches (-1, -1).
                if (!CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.GetLockHeadCache(formId, out _lockRow, out _lockCol))
                {
                    grid.UnLock();
                    _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-lock");
                    CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.SetLockHeadCache(formId, -1, -1);
                }
                else
                {
                    // From the unlocked state, the grid freezes at the cursor and the cursor is
                    // cached as the lock point. With the cursor at row 4, column 2 the cache
                    // becomes (4, 2), which a later isInit call reapplies through GridEditor.Lock.
                    if (_lockRow == -1 && _lockCol == -1)
                    {
                        grid.Lock();
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-unlock");
                        CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.SetLockHeadCache(formId, grid.GridEditor.CurRow, grid.GridEditor.CurCol);
                    }
                    else
                    {
                        // From the locked state, the grid unfreezes and (-1, -1) is cached.
                        grid.UnLock();
                        _studio.ToolBar.UpdateItemIcon("DataInput_LockTitle", "datainput datainput-lock");
                        CaltaFen.ROL.CS.DataInput.FormEditor.LockHeadHelper.SetLockHeadCache(formId, -1, -1);
                    }
                }
            }
        }
        /// <summary>
        /// 表单切换后消息
        /// </summary>
        /// <param name="oldFormId"></param>
        /// <param name="newFormId"></param>
        /// <param name="e"></param>
        private void Plugin_OnAfterFormChange(int oldFormId, int newFormId, EventArgs e)
        {
            // When the working task id differs from the last one seen, all saved cursor positions
            // are discarded before any restore happens.
            if (_oldTaskId != _studio.Services.WorkingTaskId)
            {
                _oldTaskId = _studio.Services.WorkingTaskId;
                if (formSelectedCells == null)
                {
                    formSelectedCells = new Dictionary<int, int[]>();
                }
                formSelectedCells.Clear();
            }
            if (formSelectedCells == null)
            {
                formSelectedCells = new Dictionary<int, int[]>();
            }
            int[] vals;
            // Restores the saved cursor only for a form visited before, and only in a grid editor.
            // SetSelectedCell receives the column first and then the row, matching the [column,
            // row] layout.
            if (formSelectedCells.TryGetValue(newFormId, out vals) && FormEditor is FormGridEditorCtrl)
            {
                ((FormGridEditorCtrl)FormEditor).SetSelectedCell(vals[0], vals[1]);
            }
            // Reapplies the frozen-header state cached for the new form, or derives it on the
            // first visit.
            ChangeFormLocked(newFormId, true);
            // The paging and region keys in UserData describe the previous form, so each one is
            // reset if present: CurReg, CurPageCount, Locked and CurGoPage to null, and CurPage to
            // 0. Keys that are absent stay absent.
            if (_studio.Services.UserData.ContainsKey("CurReg"))
            {
                SetDataToDictionary(_studio.Services.UserData, "CurReg", null);
            }
            if (_studio.Services.UserData.ContainsKey("CurPageCount"))
            {
                SetDataToDictionary(_studio.Services.UserData, "CurPageCount", null);
            }
            if (_studio.Services.UserData.ContainsKey("Locked"))
            {
                SetDataToDictionary(_studio.Services.UserData, "Locked", null);
            }
            if (_studio.Services.UserData.ContainsKey("CurPage"))
            {
                SetDataToDictionary(_studio.Services.UserData, "CurPage", 0);
            }
            if (_studio.Services.UserData.ContainsKey("CurGoPage"))
            {
                SetDataToDictionary(_studio.Services.UserData, "CurGoPage", null);
            }
            if (null != _studio.FormSelector)
            {
                // Group-total and analysis forms empty and hide the go-to-region combo. The block
                // below still rebuilds the combo and resets its visibility whenever the active
                // editor is a grid editor.
                if (_studio.FormSelector.ActiveFormType == FormType.GroupTotal
                    || _studio.FormSelector.ActiveFormType == FormType.Analysis)//表分析表和分组合计表去掉定位浮动区命令
                {
                    CsPFSToolBarBase cspfsToolbar = _studio.ToolBar as CsPFSToolBarBase;
                    if (null == cspfsToolbar)
                    {
                        return;
                    }
                    ToolStripComboBox cmb = cspfsToolbar.GetToolStripItemByName("GoToRegion") as ToolStripComboBox;
                    if (null == cmb)
                    {
                        return;
                    }
                    cmb.Items.Clear();
                    cmb.Visible = false;
                }
            }

            // The region list is created lazily, then cleared and refilled together with the combo
            // items, so both stay index-aligned.
            if (_regions == null)
            {
                _regions = new List<DataRegionDefine>();
            }
            CsPFSToolBarBase cspfsToolbar1 = _studio.ToolBar as CsPFSToolBarBase;
            FormGridEditorCtrl curFormEditor = _studio.CurFormEditor as FormGridEditorCtrl;
            // Without the concrete toolbar or a grid editor, the combo and the region list keep
            // their previous contents.
            if (null == cspfsToolbar1 || curFormEditor == null)
            {
                return;
            }
            ToolStripComboBox cmb1 = cspfsToolbar1.GetToolStripItemByName("GoToRegion") as ToolStripComboBox;
            if (null == cmb1)
            {
                return;
            }
            cmb1.Items.Clear();
            _regions.Clear();
            // Placeholder at index 0, which csToolbarBase_ToolItemCommonEvent treats as no region
            // chosen.
            cmb1.Items.Add("定位到浮动区域");
            string regText;
            foreach (DataRegionDefine region in curFormEditor.GridEditor.GetAllRegions())
            {
                regText = region.Title;
                // A region title that contains the form title loses as many leading characters as
                // the form title has. With form title "Sales" and region title "Sales detail", the
                // combo shows " detail".
                if (region.Title.Contains(curFormEditor.FormDefine.Title))
                {
                    regText = region.Title.Substring(curFormEditor.FormDefine.Title.Length);
                }
                cmb1.Items.Add(regText);
                _regions.Add(region);
            }
            cmb1.SelectedIndex = 0;
            _cmbGo2Region = cmb1;
            // The combo is shown only when the grid reports at least one region.
            cmb1.Visible = _regions.Count > 0;
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void BindingEvent()
        {
            // Form-change handlers go on the studio's form selector. Data handlers go on the
            // editor captured in InitFormEditor.
            _studio.FormSelector.BeforeFormChange.Add(new ActiveCsFormChange(Plugin_OnBeforeFormChange));
            _studio.FormSelector.AfterFormChange.Add(new ActiveCsFormChange(Plugin_OnAfterFormChange));

            //数据加载后更新表单可写性
            FormEditor.BeforeDataLoad.Add(new FormDataNotify(Plugin_BeforeDataLoad));
            // After a load, writability and toolbar states are recomputed. Before a load, the
            // grid's digit count is set.
            FormEditor.AfterDataLoad.Add(new FormDataNotify(Plugin_AfterDataLoad));
            //录入单元格获得焦点
            FormEditor.OnCellFocus.Add(new CellFocusNotify(Plugin_OnCellFocus));
            // Both handlers are added to the same focus list. One updates the cell code and
            // CurReg; the other shows the float-row history popup while a data version is viewed.
            FormEditor.OnCellFocus.Add(new CellFocusNotify(Plugin_OnCellFocusShowFloatHistory));
            //数据修改后消息
            FormEditor.OnDataChange.Add(new DataChangeNotify(Plugin_OnDataChange));
            //保存后消息(删除表单也是调用保存)
            FormEditor.AfterDataSave.Add(new FormDataNotify(Plugin_AfterDataSave));
        }

        /// <summary>
        /// 表单加载前处理
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="masterkeys"></param>
        private void Plugin_BeforeDataLoad(int formid, NameValueSet masterkeys)
        {
            // Runs before the editor loads and decides how many decimal digits the grid displays.
            FormGridEditorCtrl grid = FormEditor as FormGridEditorCtrl;
            if (grid != null)
            {
                // A stored DigitCount applies only while UserData marks an amount conversion as
                // active. If DigitCount is missing or cannot be parsed, the grid's current value
                // is left untouched.
                if (_studio.Services.UserData.ContainsKey("AmountConverted") && _studio.Services.UserData["AmountConverted"] != null && Convert.ToBoolean(_studio.Services.UserData["AmountConverted"]))
                {
                    int digitCount = -1;
                    if (_studio.Services.UserData.ContainsKey("DigitCount") && int.TryParse(_studio.Services.UserData["DigitCount"].ToString(),out digitCount))
                    {
                        grid.GridEditor.DigitCount = digitCount;
                    }
                }
                else
                {
                    // Without a conversion, -1 is written, replacing any digit count left over
                    // from an earlier conversion.
                    grid.GridEditor.DigitCount = -1;
                }
            }
        }

        /// <summary>
        /// While a historical data version is viewed, focusing a cell of a float row opens
        /// MyFloatControl for that cell's region. The control receives the current task, area,
        /// entity keys, active form and version.
        /// </summary>
        private void Plugin_OnCellFocusShowFloatHistory(FormData formdata, ICellInfo focuscell, ICellInfo oldcell)
        {
            //多维度选项触发查看历史版本的数据修改后处理
            if (_studio.Services.UserData.ContainsKey("DataMultiFloatSelfClick") && (bool)_studio.Services.UserData["DataMultiFloatSelfClick"])
            {
                return;
            }
            // _viewDataVerison is set by the view-version button and cleared by the compare and
            // cancel buttons. The popup therefore appears only in view mode, and only for cells
            // that carry float data info.
            if (_viewDataVerison && focuscell!=null && focuscell.FloatDataInfo != null)
            {
                MyFloatControl floatControl = new MyFloatControl(focuscell.RegionId);
                floatControl.SetParentWindow((IWindow)_studio);
                floatControl.TaskId = _studio.Services.WorkingTaskId;
                floatControl.DataAreaCode = _studio.Services.DataAreaCode;
                // Direct cast: the entity selector must be a CsEntitySelectBase here.
                floatControl.MasterKeys = ((CsEntitySelectBase)_studio.EntitySelector).EntityKeys;
                floatControl.FormId = _studio.FormSelector.ActiveFormId;
                object verId;
                // VersionId is a comma-separated string, and its second part becomes the control's
                // version; "a,b" gives "b". Without a VersionId value, nothing is shown.
                if (_studio.Services.UserData.TryGetValue("VersionId", out verId) && verId!=null)
                {
                    floatControl.VersionId = verId.ToString().Split(',')[1];
                    floatControl.MyAction();
                }
            }
        }
        /// <summary>
        /// 表单加载后处理
        /// </summary>
        /// <param name="formid"></param>
        /// <param name="masterkeys"></param>
        private void Plugin_AfterDataLoad(int formid, NameValueSet masterkeys)
        {
            // Writability is pushed into the editor first. Toolbar states are then recomputed from
            // UserData and the editor.
            ChangeFormWritable();

            UpdateToolBarItemState();
            CsFormSelector cfs = _studio.FormSelector as CsFormSelector;
            // Forms with a multi-dimension selection get their own add-option and delete-option
            // buttons. Their state depends on whether the loaded data already exists.
            if (cfs != null && cfs.MultiDimSet != null && cfs.MultiDimSet.Count > 0)
            {
                bool existData = false;
                FormGridEditorCtrl cgec = FormEditor as FormGridEditorCtrl;
                if (cgec != null && cgec.RegNewRecordMark != null && cgec.RegNewRecordMark.Count > 0)
                {
                    List<bool> dataMarks = new List<bool>(cgec.RegNewRecordMark.Values);
                    // Only the first value in RegNewRecordMark is looked at, and existData is its
                    // negation. Marks {7: false} give existData true; a missing or empty map
                    // leaves existData false.
                    existData = !dataMarks[0];
                }
                bool noLocked = CheckCanModify();

                // Both option buttons are disabled when existData is false; otherwise they are
                // enabled exactly when CheckCanModify allows edits. Delete-all is switched off for
                // multi-dimension forms, as UpdateToolBarItemState also does.
                _studio.ToolBar.UpdateItemState("DataInput_MultiDim_AddOption", true, existData == false ? false : noLocked);
                _studio.ToolBar.UpdateItemState("DataInput_MultiDim_DelOption", true, existData == false ? false : noLocked);
                _studio.ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
            }
            // The form type sets the Enter-key direction, and the toolbar icon is updated to
            // match: filter forms move left to right, statement forms top to bottom. Other types
            // keep their current direction.
            switch (FormEditor.FormType)
            {
                case FormType.Filter:
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-right");
                        FormEditor.EnterDirection = EnterDirection.LeftToRight;
                        FormGridEditorCtrl floatFormEditor = FormEditor as FormGridEditorCtrl;
                        // CFSCOLOR, when present, must hold a List of GridColorInfo, as the cast
                        // requires. Each entry is applied to the grid.
                        if (_studio.Services.UserData.ContainsKey("CFSCOLOR"))
                        {
                            object colorList;
                            if (_studio.Services.UserData.TryGetValue("CFSCOLOR", out colorList))
                            {
                                List<CaltaFen.ROL.UI.DataInput.GridColorInfo> list = (List<CaltaFen.ROL.UI.DataInput.GridColorInfo>)colorList;
                                if (floatFormEditor != null)
                                {
                                    foreach (CaltaFen.ROL.UI.DataInput.GridColorInfo info in list)
                                    {
                                        floatFormEditor.SetColorInfo(info);
                                    }
                                }
                            }
                        }
                        if (floatFormEditor != null)
                        {
                            // Insert button captions follow the grid's float orientation, rows or
                            // columns.
                            SetInserRecTollBarTitle(floatFormEditor.GridEditor.IsColFloat);
                        }
                        break;
                    }
                case FormType.Statement:
                    _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-dwon");
                    FormEditor.EnterDirection = EnterDirection.TopToBottom;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Decides whether the loaded data may be edited. Amount conversion or a historical version
        /// always blocks edits. Otherwise the workflow flag in UserData decides when present, and
        /// failing that the formEditor field's DataWritable combined with not uploaded. Unlike
        /// ChangeFormWritable, this ignores IgnoreFormReadOnly and reads the editor instead of
        /// Form_DataWritable.
        /// </summary>
        private bool CheckCanModify()
        {
            object obj;
            bool isUploaded = false;
            if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("IsUploaded", out obj))
            {
                isUploaded = Convert.ToBoolean(obj);
            }
            bool haveConvert = false;
            if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("AmountConverted", out obj))
            {
                haveConvert = Convert.ToBoolean(obj);
            }
            bool viewHistoryVersion = false;

            if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("VersionId", out obj) && obj != null)
            {
                // Only a second part different from "-10000" sets viewHistoryVersion. A null
                // VersionId, or a second part of exactly "-10000", leaves it false.
                if (obj.ToString().Split(',')[1] != "-10000")
                {
                    viewHistoryVersion = true;
                }
            }
            // Reset so that obj cannot keep the VersionId value when UserData is null and the
            // lookup below is skipped.
            obj = null;
            if (_studio.Services.UserData != null)
            {
                _studio.Services.UserData.TryGetValue("Form_WorkFlow_DataWritable", out obj);
            }
            bool formWriteble;
            if (obj != null)
            {
                bool newWriteble = Convert.ToBoolean(obj);
                // Precedence example: AmountConverted true with a workflow flag of true still
                // gives false, because conversion and history viewing are checked first.
                formWriteble = haveConvert || viewHistoryVersion ? false : newWriteble;
            }
            else
            {
                formWriteble = haveConvert || viewHistoryVersion ? false : (formEditor.DataWritable && !isUploaded);
            }
            return formWriteble;
        }

        /// <summary>
        /// 切换表单时改变表单的可写性
        /// </summary>
        private void ChangeFormWritable()
        {
            // Pushes writability into the active editor from UserData. IgnoreFormReadOnly true
            // overrides everything. Otherwise conversion or a history view forces read-only, a
            // workflow flag decides when present, and the fallback is Form_DataWritable combined
            // with not uploaded. Called after every load and after the workflow commands.
            object obj;
            bool formWriteble = false;
            _studio.Services.UserData.TryGetValue("IgnoreFormReadOnly", out obj);
            if (obj != null && Convert.ToBoolean(obj))
            {
                formWriteble = true;
            }
            else
            {
                // A missing key leaves obj null, and Convert.ToBoolean(null) is false. So an
                // absent Form_DataWritable makes the form read-only, while an absent IsUploaded or
                // AmountConverted counts as false.
                _studio.Services.UserData.TryGetValue("Form_DataWritable", out obj);
                bool dwrite = Convert.ToBoolean(obj);
                _studio.Services.UserData.TryGetValue("IsUploaded", out obj);
                bool isUploaded = Convert.ToBoolean(obj);
                _studio.Services.UserData.TryGetValue("AmountConverted", out obj);
                bool convertted = Convert.ToBoolean(obj);
                bool viewHistoryVersion = false;
                if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("VersionId", out obj) && obj != null)
                {
                    if (obj.ToString().Split(',')[1] != "-10000")
                    {
                        viewHistoryVersion = true;
                    }
                }
                _studio.Services.UserData.TryGetValue("Form_WorkFlow_DataWritable", out obj);
                if (obj != null)
                {
                    bool workFlowWriteable = Convert.ToBoolean(obj);
                    formWriteble = convertted || viewHistoryVersion ? false : workFlowWriteable;
                }
                else
                {
                    // Example: Form_DataWritable true, IsUploaded true, no workflow flag and no
                    // conversion give false. The same values with IsUploaded false give true.
                    formWriteble = convertted || viewHistoryVersion ? false : (dwrite && !isUploaded);
                }
            }
            if (formWriteble)
            {
                FormEditor.SetDataWritable(true);
            }
            else
            {
                FormEditor.SetDataWritable(false);
            }
        }

        /// <summary>
        /// 获得焦点后处理
        /// </summary>
        /// <param name="formData"></param>
        /// <param name="focusCell"></param>
        /// <param name="oldCell"></param>
        private void Plugin_OnCellFocus(FormData formData, ICellInfo focusCell, ICellInfo oldCell)
        {
            // With no focused cell, the cell-code box shows whatever the editor returns for a null
            // cell (empty when that is null or empty), and CurReg becomes 0.
            if (focusCell == null)
            {
                FormGridEditorCtrl siv = FormEditor as FormGridEditorCtrl;
                string showStr = siv.GetCellInfoShowStr(focusCell);
                _studio.ToolBar.UpdateItemData("DataInput_CellCode", string.IsNullOrEmpty(showStr) ? "" : showStr);
                SetDataToDictionary(_studio.Services.UserData, "CurReg", 0);
            }
            else
            {
                FormGridEditorCtrl siv = FormEditor as FormGridEditorCtrl;
                if (siv != null)
                {
                    string showStr = siv.GetCellInfoShowStr(focusCell);
                    _studio.ToolBar.UpdateItemData("DataInput_CellCode", showStr ?? "");
                    // CurReg records the data region of the focused cell. The refresh, paging and
                    // total commands read this key.
                    SetDataToDictionary(_studio.Services.UserData, "CurReg", focusCell.ParaInfo.DataRegionId);
                }
                else
                {
                    // Non-grid editors show no cell code and report region 0.
                    _studio.ToolBar.UpdateItemData("DataInput_CellCode", "");
                    SetDataToDictionary(_studio.Services.UserData, "CurReg", 0);
                }
            }
            //单元格获得焦点时单元格代码显示和菜单删除浮动行
            UpdateToolBarItemState();
        }

        /// <summary>
        /// 数据修改后处理
        /// </summary>
        /// <param name="formeditor"></param>
        private void Plugin_OnDataChange(CaltaFen.ROL.UI.DataInput.FormEditor.IFormEditor formeditor, string state, object data)
        {
            // After any edit, toolbar states are recomputed and both multi-dimension option
            // buttons are disabled. Plugin_AfterDataLoad decides them again after the next load.
            UpdateToolBarItemState();
            _studio.ToolBar.UpdateItemState("DataInput_MultiDim_AddOption", true, false);
            _studio.ToolBar.UpdateItemState("DataInput_MultiDim_DelOption", true, false);
        }

        /// <summary>
        /// 数据保存后处理
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="masterKeys"></param>
        private void Plugin_AfterDataSave(int formId, NameValueSet masterKeys)
        {
            UpdateToolBarItemState();
        }

        /// <summary>
        /// 查找父窗口
        /// </summary>
        /// <returns></returns>
        private System.Windows.Forms.Form FindParentForm()
        {
            // Finds the window that owns the chart direction dialog: the editor's form, or the
            // form hosting it when the editor sits in a docked DockContent pane. Returns null when
            // the editor is not a WinForms control.
            if (this.FormEditor != null && this.FormEditor is System.Windows.Forms.Control)
            {
                System.Windows.Forms.Control ctrl = (this.FormEditor as System.Windows.Forms.Control);
                System.Windows.Forms.Form topForm = ctrl.FindForm();
                if (topForm != null&& topForm is DockContent )
                {
                    topForm = topForm.ParentForm;
                }
                return topForm;
            }
            return null;
        }

        /// <summary>
        /// 默认按钮处理
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private bool DefaultToolItemClick(string name, int code, CsDataInputEventArgs args)
        {
            FormGridEditorCtrl grid = FormEditor as FormGridEditorCtrl;
            if (grid != null && grid.GridEditor != null && grid.GridEditor.GridView != null)
            {
                // Every command first switches off grid editing, so it runs against a grid that is
                // not in cell-edit mode.
                grid.GridEditor.GridView.Editing = false;
            }
            object curRegValue;
            string buttonName = name;
            // Dispatch on the toolbar item name. Most branches end with break and reach the
            // toolbar refresh after the switch. Branches that reload data return true directly,
            // and failed entity lookups or refused steps return false.
            switch (buttonName)
            {
                #region "报表录入状态菜单"

                //提交
                case "wfDataInput_Upload_Submit":
                    {
                        // The workflow submit, upload and confirm buttons share one pattern. They
                        // refuse while edits are unsaved, collect an annotation for the forms of
                        // the current to-do work, and on OK refresh the workflow and the to-do
                        // tab. Writability is recomputed whether or not the dialog was confirmed.
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        if (PopupAnnotationFrm("wfDataInput_Upload_Submit") == DialogResult.OK)
                        {
                            // DoRefreshWorkFlo is a public delegate that may be null; in that case
                            // only the to-do tab is refreshed.
                            if (DoRefreshWorkFlo != null)
                            {
                                DoRefreshWorkFlo();
                            }
                            // Direct cast: the workflow buttons require the CsFormSelector
                            // implementation.
                            CsFormSelector selector = (CsFormSelector)_studio.FormSelector;
                            selector.SetToDoTabDisplay();
                        }
                        ChangeFormWritable();
                        break;
                    }
                //上报
                case "wfDataInput_Upload_DataUpload":
                    {
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        if (PopupAnnotationFrm("wfDataInput_Upload_DataUpload") == DialogResult.OK)
                        {
                            if (DoRefreshWorkFlo != null)
                            {
                                DoRefreshWorkFlo();
                            }
                            CsFormSelector selector = (CsFormSelector)_studio.FormSelector;
                            selector.SetToDoTabDisplay();
                        }
                        ChangeFormWritable();
                        break;
                    }
                //确认
                case "wfDataInput_Upload_DataConfirm":
                    {
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        if (PopupAnnotationFrm("wfDataInput_Upload_DataConfirm") == DialogResult.OK)
                        {
                            if (DoRefreshWorkFlo != null)
                            {
                                DoRefreshWorkFlo();
                            }
                            CsFormSelector selector = (CsFormSelector)_studio.FormSelector;
                            selector.SetToDoTabDisplay();
                        }
                        ChangeFormWritable();
                        break;
                    }
                //单表退回
                case "wfDataInput_Upload_Back":
                    {
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        // Form-level back and reject first let the user pick forms in
                        // WorklowFormSelected, then collect an annotation for just those forms.
                        // Cancelling the picker yields Cancel, and the refresh is skipped.
                        if (PopupFormSelectFrm("wfDataInput_Upload_Back") == DialogResult.OK)
                        {
                            if (DoRefreshWorkFlo != null)
                            {
                                DoRefreshWorkFlo();
                            }
                            CsFormSelector selector = (CsFormSelector)_studio.FormSelector;
                            selector.SetToDoTabDisplay();
                        }
                        ChangeFormWritable();
                        break;
                    }
                //退回
                case "wfDataInput_Upload_DataReject":
                    {
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        if (PopupFormSelectFrm("wfDataInput_Upload_DataReject") == DialogResult.OK)
                        {
                            if (DoRefreshWorkFlo != null)
                            {
                                DoRefreshWorkFlo();
                            }
                            CsFormSelector selector = (CsFormSelector)_studio.FormSelector;
                            selector.SetToDoTabDisplay();
                        }
                        ChangeFormWritable();
                        break;
                    }
                //阅读完成
                case "wfTraceComment":
                    {
                        // Trace-comment and comment buttons are handled entirely by the toolbar
                        // extension's Command().
                        _studio.Services.ToolBarEx.Command();
                        break;
                    }
                //阅读处理报表
                case "wfComment":
                    {
                        _studio.Services.ToolBarEx.Command();
                        break;
                    }
                //录入批注
                case "wfInputComment":
                    // Opens the comment dialog for the active form's work item.
                    PopuopCommentFrm(buttonName);
                    break;

                #endregion

                // Chooses a historical version to view. _viewDataVerison is set before the dialog
                // opens, so the float-history popup is active even if the dialog is cancelled.
                case "DataInput_Fml_ViewDataVersion":
                    {
                        //选择查看的版本
                        _viewDataVerison = true;
                        ViewDataVerSelect form = new ViewDataVerSelect();
                        form.EntityName = _studio.EntitySelector.EntityTitle;
                        form.TaskId = _studio.Services.WorkingTaskId;
                        form.DataAreaCode = _studio.Services.DataAreaCode;
                        form.FormId = _studio.FormSelector.ActiveFormId;
                        form.MasterKeys = ((CsEntitySelectBase)_studio.EntitySelector).EntityKeys;
                        form.SetParentWindow((IWindow)_studio);
                        // On OK, the chosen version is stored in UserData["VersionId"], where the
                        // writability checks and toolbar logic read it, and the editor reloads.
                        // The method then returns without the trailing toolbar refresh.
                        if (_studio.Services.OpenWindow(form, "选择查看历史版本", FormBorderStyle.FixedSingle) == DialogResult.OK)
                        {
                            _studio.Services.UserData["VersionId"] = form.VersionId;
                            _studio.CurFormEditor.LoadData();
                            return true;
                        }
                        break;
                    }


                // Compare mode opens the same selector with IsCompare set. View mode is switched
                // off, and nothing is reloaded here.
                case "DataInput_Fml_CompareDataVersion":
                    {
                        _viewDataVerison = false;
                        ViewDataVerSelect form = new ViewDataVerSelect();
                        form.EntityName = _studio.EntitySelector.EntityTitle;
                        form.TaskId = _studio.Services.WorkingTaskId;
                        form.DataAreaCode = _studio.Services.DataAreaCode;
                        form.FormId = _studio.FormSelector.ActiveFormId;
                        form.MasterKeys = ((CsEntitySelectBase)_studio.EntitySelector).EntityKeys;
                        form.IsCompare = true;
                        form.SetParentWindow((IWindow)_studio);
                        if (_studio.Services.OpenWindow(form, "选择比较版本", FormBorderStyle.FixedSingle) == DialogResult.OK)
                        {
                            return true;
                        }
                        break;
                    }
                // Leaves version viewing. It clears the flag, runs Command(), sets VersionId to
                // null if the key exists so every version check sees no version, and reloads the
                // current data.
                case "DataInput_Fml_CancelDataVersion":
                    {
                        _viewDataVerison = false;
                        _studio.Services.ToolBarEx.Command();
                        if (_studio.Services.UserData.ContainsKey("VersionId"))
                        {
                            _studio.Services.UserData["VersionId"] = null;
                        }
                        _studio.CurFormEditor.LoadData();
                        return true;
                    }
                //审批批注
                case "DataInput_ViewCommint":
                    _studio.Services.ToolBarEx.Command();
                    break;
                // 上报
                case "DataInput_Upload_DataUpload":
                    {
                        // Upload from the data-input toolbar. In order it requires saved data,
                        // asks for confirmation, lets Command() run, and then acts on the flags
                        // Command() leaves in UserData.
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        if (CommonMsgDlg.YesNoDlg("数据上报后将不能进行修改，是否继续上报？") != DialogResult.Yes)
                        {
                            break;
                        }

                        _studio.Services.ToolBarEx.Command();

                        // If CheckBeforeUpload is stored as false, the command stops here with
                        // false, and writability and the workflow are not refreshed.
                        if (_studio.Services.UserData.ContainsKey("CheckBeforeUpload") && !(bool)_studio.Services.UserData["CheckBeforeUpload"])
                        {
                            return false;
                        }
                        // IsSubmitByForm is parsed from its string form; a missing or unparsable
                        // value means false.
                        bool isSubmitByForm = false;
                        if (_studio.Services.UserData.ContainsKey("IsSubmitByForm"))
                        {
                            bool.TryParse(_studio.Services.UserData["IsSubmitByForm"].ToString(), out isSubmitByForm);
                        }

                        // The check-result and comment dialogs need both CanUploadControl and
                        // UploadState. Without them, only the per-form upload path below can run.
                        if (_studio.Services.UserData.ContainsKey("CanUploadControl") && _studio.Services.UserData.ContainsKey("UploadState"))
                        {
                            // Sub-check errors take priority: UploadTaskCheckFailedFrm opens for
                            // the current entity, task, period and area.
                            if (_studio.Services.UserData.ContainsKey("SubCheckedHasError") && (bool)_studio.Services.UserData["SubCheckedHasError"])
                            {
                                UploadTaskCheckFailedFrm formerror = new UploadTaskCheckFailedFrm();
                                formerror.TaskId = _studio.Services.WorkingTaskId;
                                formerror.Period = _studio.Services.WorkPeriod;
                                formerror.AreaCode = _studio.Services.DataAreaCode;
                                // The dimension name comes from the period cache for the task, and
                                // the entity key is the value stored under that name in the
                                // selector's keys. An empty name aborts with a message and false.
                                // Many branches below repeat this lookup.
                                string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                                if (String.IsNullOrEmpty(entityDimesion))
                                {
                                    CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                                    return false;
                                }
                                formerror.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                                formerror.HasError = true;
                                formerror.SetParentWindow(_studio.Services as IWindow);
                                formerror.StartPosition = FormStartPosition.CenterScreen;
                                _studio.Services.OpenWindow(formerror, "上报选项", FormBorderStyle.FixedSingle);
                            }
                            else if (!isSubmitByForm && (bool)_studio.Services.UserData["CanUploadControl"] && (RolDataState)_studio.Services.UserData["UploadState"] == RolDataState.OperationCheck)
                            {
                                //打开批注框
                                ConfirmComment commentfrom = new ConfirmComment();
                                // The upload comment opens only for uploads not made by form, when
                                // CanUploadControl is true and the state is OperationCheck.
                                // HasExplainedError is read once and removed, so it applies to a
                                // single upload.
                                commentfrom.CommentType = "DataUpLoadPlugin_Upload";
                                bool hasExplainedError = false;
                                if (_studio.Services.UserData.ContainsKey("HasExplainedError"))
                                {
                                    bool.TryParse(_studio.Services.UserData["HasExplainedError"].ToString(), out hasExplainedError);
                                    _studio.Services.UserData.Remove("HasExplainedError");
                                }
                                commentfrom.HasError = hasExplainedError;
                                _studio.Services.OpenWindow(commentfrom, "填写上报意见", FormBorderStyle.FixedSingle);
                            }
                        }
                        // Per-form upload: OperateUploadFrm receives the task, period, area,
                        // entity key, active form and current UploadState. UploadState must be
                        // present and be a RolDataState, as the cast requires.
                        if (isSubmitByForm && _studio.Services.UserData.ContainsKey("OperateType"))
                        {
                            OperateUploadFrm form = new OperateUploadFrm(_studio.Services.WorkingTaskId, _studio.Services.UserData["OperateType"].ToString());
                            form.SetParentWindow(_studio.Services as IWindow);
                            form.TaskId = _studio.Services.WorkingTaskId;
                            form.Period = _studio.Services.WorkPeriod;
                            form.DataAreaCode = _studio.Services.DataAreaCode;
                            string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                            if (String.IsNullOrEmpty(entityDimesion))
                            {
                                CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                                return false;
                            }
                            form.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                            form.CurrentForm = _studio.FormSelector.ActiveFormId;
                            form.FormState = (RolDataState)_studio.Services.UserData["UploadState"];
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                // MultiForm opens a second dialog that applies the same operation
                                // type to further forms.
                                if (form.MultiForm)
                                {
                                    OperateMultiFormsFrm formsform = new OperateMultiFormsFrm("上报");
                                    formsform.TaskId = _studio.Services.WorkingTaskId;
                                    formsform.Period = _studio.Services.WorkPeriod;
                                    formsform.AreaCode = _studio.Services.DataAreaCode;
                                    formsform.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                                    formsform.OperateType = _studio.Services.UserData["OperateType"].ToString();
                                    formsform.SetParentWindow(_studio.Services as IWindow);
                                    formsform.ShowDialog();
                                }
                            }
                            object obj;
                            _studio.Services.UserData.TryGetValue("UploadFormState", out obj);
                        }
                        // Whichever path ran above, writability is recomputed and the workflow
                        // refreshed.
                        ChangeFormWritable();
                        if (DoRefreshWorkFlo != null)
                        {
                            DoRefreshWorkFlo();
                        }
                        break;
                    }
                //审核
                case "DataInput_Upload_DataConfirm":
                    {
                        // Confirmation runs Command() first. With an OperateType, a comment window
                        // can open after the multi-form dialog returns OK and again when
                        // NeedCommont is set, so both may appear. Without an OperateType, a
                        // confirmation comment opens directly. This branch does not recompute
                        // writability.
                        _studio.Services.ToolBarEx.Command();
                        if (_studio.Services.UserData.ContainsKey("OperateType"))
                        {
                            OperateUploadFrm form = new OperateUploadFrm(_studio.Services.WorkingTaskId, _studio.Services.UserData["OperateType"].ToString());
                            form.SetParentWindow(_studio.Services as IWindow);
                            form.TaskId = _studio.Services.WorkingTaskId;
                            form.Period = _studio.Services.WorkPeriod;
                            form.DataAreaCode = _studio.Services.DataAreaCode;
                            string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                            if (String.IsNullOrEmpty(entityDimesion))
                            {
                                CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                                return false;
                            }
                            form.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                            form.CurrentForm = _studio.FormSelector.ActiveFormId;
                            form.FormState = (RolDataState)_studio.Services.UserData["UploadState"];
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                if (form.MultiForm)
                                {
                                    OperateMultiFormsFrm formsform = new OperateMultiFormsFrm("确认");
                                    formsform.NeedComment = true;
                                    formsform.TaskId = _studio.Services.WorkingTaskId;
                                    formsform.Period = _studio.Services.WorkPeriod;
                                    formsform.AreaCode = _studio.Services.DataAreaCode;
                                    formsform.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                                    formsform.OperateType = _studio.Services.UserData["OperateType"].ToString();
                                    formsform.SetParentWindow(_studio.Services as IWindow);
                                    if (formsform.ShowDialog() == DialogResult.OK)
                                    {
                                        ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Confirm");
                                        _studio.Services.OpenWindow(commentfrom, "填写确认意见", FormBorderStyle.FixedSingle);
                                    }
                                }
                                if (form.NeedCommont)
                                {
                                    ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Confirm");
                                    _studio.Services.OpenWindow(commentfrom, "填写确认意见", FormBorderStyle.FixedSingle);
                                }
                            }
                            object obj;
                            _studio.Services.UserData.TryGetValue("UploadFormState", out obj);

                        }
                        else
                        {
                            //打开审批批注
                            ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Confirm");
                            _studio.Services.OpenWindow(commentfrom, "填写确认意见", FormBorderStyle.FixedSingle);
                        }
                        if (DoRefreshWorkFlo != null)
                        {
                            DoRefreshWorkFlo();
                        }
                        break;
                    }
                //退回
                case "DataInput_Upload_DataReject":
                    {
                        // Rejection mirrors confirmation. Without an OperateType, the
                        // DataInput_Upload_DataReject item data chooses which comment window
                        // opens.
                        _studio.Services.ToolBarEx.Command();
                        //检查是否有错时
                        if (_studio.Services.UserData.ContainsKey("OperateType"))
                        {
                            OperateUploadFrm form = new OperateUploadFrm(_studio.Services.WorkingTaskId, _studio.Services.UserData["OperateType"].ToString());
                            form.SetParentWindow(_studio.Services as IWindow);
                            form.TaskId = _studio.Services.WorkingTaskId;
                            form.Period = _studio.Services.WorkPeriod;
                            form.DataAreaCode = _studio.Services.DataAreaCode;
                            string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                            if (String.IsNullOrEmpty(entityDimesion))
                            {
                                CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                                return false;
                            }
                            form.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                            form.CurrentForm = _studio.FormSelector.ActiveFormId;
                            form.FormState = (RolDataState)_studio.Services.UserData["UploadState"];
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                if (form.MultiForm)
                                {
                                    OperateMultiFormsFrm formsform = new OperateMultiFormsFrm("退回");
                                    formsform.NeedComment = true;
                                    formsform.TaskId = _studio.Services.WorkingTaskId;
                                    formsform.Period = _studio.Services.WorkPeriod;
                                    formsform.AreaCode = _studio.Services.DataAreaCode;
                                    formsform.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                                    formsform.OperateType = _studio.Services.UserData["OperateType"].ToString();
                                    formsform.SetParentWindow(_studio.Services as IWindow);
                                    if (formsform.ShowDialog() == DialogResult.OK)
                                    {
                                        ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Reject");
                                        _studio.Services.OpenWindow(commentfrom, "填写退回意见", FormBorderStyle.FixedSingle);
                                    }
                                }
                                if (form.NeedCommont)
                                {
                                    ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Reject");
                                    _studio.Services.OpenWindow(commentfrom, "填写退回意见", FormBorderStyle.FixedSingle);
                                }
                            }
                            object obj;
                            _studio.Services.UserData.TryGetValue("UploadFormState", out obj);
                        }
                        else
                        {
                            //打开批注框
                            //是否显示上报意见填写框,可编辑选项
                            int rejectcommentFlag = Convert.ToInt32(_studio.ToolBar.GetItemData("DataInput_Upload_DataReject"));
                            // Flag 0 opens the built-in comment dialog, and any flag above 1 opens
                            // the plugin reject control. A flag of exactly 1 opens nothing.
                            // Convert.ToInt32 of a null item data gives 0.
                            if (rejectcommentFlag == 0) //内置     0-只能选择，不重写, 2-只能重写，不能选择;4-可以选择和重写
                            {
                                ConfirmComment commentfrom = new ConfirmComment("DataUpLoadPlugin_Reject");
                                commentfrom.Text = "填写退回意见";
                                _studio.Services.OpenWindow(commentfrom, "填写退回意见", FormBorderStyle.FixedSingle);
                            }
                            else if (rejectcommentFlag > 1) //插件
                            {
                                //6 插件 单独选中一张表时退回
                                PluginRejectCtrl reject = new PluginRejectCtrl();
                                reject.PluginTask = _studio.Services.WorkingTaskId;
                                reject.Period = _studio.Services.WorkPeriod;
                                reject.DataAreaCode = _studio.Services.DataAreaCode;
                                string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                                if (String.IsNullOrEmpty(entityDimesion))
                                {
                                    CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                                    return false;
                                }
                                reject.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                                _studio.Services.OpenWindow(reject, "填写退回意见", FormBorderStyle.FixedSingle);
                            }
                        }
                        // Writability is recomputed and the workflow refreshed after any rejection
                        // path that did not return early.
                        ChangeFormWritable();
                        if (DoRefreshWorkFlo != null)
                        {
                            DoRefreshWorkFlo();
                        }
                        break;
                    }
                //查看任务状态
                case "DataInput_Upload_ViewTaskUploadState":
                    {
                        // Shows the task's upload state for the current entity, period and area.
                        // Nothing is reloaded.
                        UploadPluginRejectComment rejectcommentform = new UploadPluginRejectComment();
                        rejectcommentform.PluginTask = _studio.Services.WorkingTaskId;
                        string entityDimesion1 = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion1))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        rejectcommentform.EntityKey = _studio.EntitySelector.EntityKeys[entityDimesion1].ToString();
                        rejectcommentform.Period = _studio.Services.WorkPeriod;
                        rejectcommentform.DataAreaCode = _studio.Services.DataAreaCode;
                        _studio.Services.OpenWindow(rejectcommentform, "查看任务上报状态", FormBorderStyle.FixedSingle);
                        break;
                    }
                #region "行操作"

                // Insert buttons call InsertRec(count, flag). BeforInsert passes 1 and false; the
                // AfterInsert variants pass true with counts of 1, 10, 15, 20, 50, 100 or 200.
                case "DataInput_BeforInsert":
                    FormEditor.InsertRec(1, false);
                    break;

                case "DataInput_AfterInsert":
                    FormEditor.InsertRec(1, true);
                    break;

                case "DataInput_AfterInsert10":
                    FormEditor.InsertRec(10, true);
                    break;

                case "DataInput_AfterInsert15":
                    FormEditor.InsertRec(15, true);
                    break;

                case "DataInput_AfterInsert20":
                    FormEditor.InsertRec(20, true);
                    break;

                case "DataInput_AfterInsert50":
                    FormEditor.InsertRec(50, true);
                    break;

                case "DataInput_AfterInsert100":
                    FormEditor.InsertRec(100, true);
                    break;
                case "DataInput_AfterInsert200":
                    FormEditor.InsertRec(200, true);
                    break;
                // Custom count: the dialog title names rows or columns according to the grid's
                // float orientation. Non-grid editors count as row-floating. Number is inserted
                // only when the dialog closes with OK.
                case "DataInput_AfterInsertAny":
                    {
                        bool isColFloat = false;
                        FormGridEditorCtrl siv = FormEditor as FormGridEditorCtrl;
                        if (siv != null)
                        {
                            isColFloat = siv.GridEditor.IsColFloat;
                        }
                        string style = string.Format("设置插入{0}数", isColFloat ? "列" : "行");
                        CsInsertAny fromCsInsertAny = new CsInsertAny(isColFloat);
                        if (_studio.Services.OpenWindow(fromCsInsertAny, style, FormBorderStyle.FixedSingle) != DialogResult.OK)
                        {
                            break;
                        }
                        FormEditor.InsertRec(fromCsInsertAny.Number, true);
                        break;
                    }
                #endregion

                case "DataInput_delete":
                    {
                        // Deleting a single selected float row needs no prompt; two or more rows
                        // need confirmation.
                        FormDataFloadRegionData[] selectedRowKeys = FormEditor.GetSelectedFloadDatas();
                        //选中多行时会出现信息提示,选中单行时不会出现
                        if ((selectedRowKeys.Length > 1) && (CommonMsgDlg.YesNoDlg("选择了多行，确定要删除吗？") != DialogResult.Yes))
                        {
                            // Declining a multi-row delete stores MultDelete as the string
                            // "false", adding the key if needed.
                            if (_studio.Services.UserData.ContainsKey("MultDelete"))
                            {
                                //更改选择删除的对应该的值为false
                                SetDataToDictionary(_studio.Services.UserData, "MultDelete", "false");
                            }
                            else
                            {
                                _studio.Services.UserData.Add("MultDelete", "false");
                            }

                            break;
                        }
                        // A failing delete shows a warning and does not propagate to the toolbar.
                        try
                        {
                            FormEditor.DeleteSelectedRows();
                        }
                        catch (Exception err)
                        {
                            CommonMsgDlg.WarnDlg("删除出错：" + err.Message);
                        }
                        break;
                    }
                case "DataInput_deleteAll":
                    {
                        if (CommonMsgDlg.YesNoDlg("确实要删除所有数据吗？") != DialogResult.Yes)
                        {
                            break;
                        }
                        // The result of DeleteFormData becomes the click result.
                        return DeleteFormData();
                    }

                #region "保存按钮"

                // Saving resets both sub-check flags, turns on alert mode and marks the operation
                // as a plain save rather than a delete. Only grid editors save here; for any other
                // editor, IsAlert is only set and reset.
                case "DataInupt_Save":
                    _studio.Services.UserData["IsSubChecked"] = false;
                    _studio.Services.UserData["SubCheckedHasError"] = false;
                    FormEditor.IsAlert = true;
                    FormEditor.IsDeleteForm = false;
                    if (grid != null)
                    {
                        try
                        {
                            // An exception from SaveData shows a warning and leaves this case
                            // without a reload.
                            grid.SaveData();
                        }

                        catch (Exception err)
                        {
                            CommonMsgDlg.WarnDlg("保存出错：" + err.Message);
                            break;
                        }

                        // An empty alert after saving is treated as success.
                        if (string.IsNullOrEmpty(grid.AlertMessage))
                        {
                            grid.AlertMessage = "保存成功！";
                        }
                        // Success is recognised by "成功" anywhere in the alert text. The message is
                        // shown and cleared, the modified flag dropped, and the grid reloaded.
                        if (grid.AlertMessage.IndexOf("成功") > -1)
                        {
                            CommonMsgDlg.MsgDlg(grid.AlertMessage);
                            grid.AlertMessage = null;
                            grid.DataModified = false;
                            grid.LoadData();
                            return true;
                        }

                        // On failure, existing cell colours are cleared. If the editor reported
                        // the failing cell's attributes, that cell is coloured with the system
                        // error colour.
                        grid.ClearColor();
                        if (null != grid.CellAttrs)
                        {
                            //设置颜色显示格式
                            var errColor = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.Red);
                            if (CaltaFen.ROL.SystemOption.CheckSysOption.ErrorColor != null)
                            {
                                errColor = CaltaFen.JavaLib.src.grid.convertor.GridColorConverter.GetFixedColor(CaltaFen.ROL.SystemOption.CheckSysOption.ErrorColor, errColor);
                            }
                            // CellAttrs must hold "rid" and "lid"; "index" is optional and
                            // defaults to "-1". The link argument therefore becomes, for example,
                            // "@3" or "@-1".
                            var rid = grid.CellAttrs["rid"];
                            var lid = grid.CellAttrs["lid"];
                            object indexValue;
                            string index = grid.CellAttrs.TryGetValue("index", out indexValue) ? indexValue.ToString() : "-1";
                            grid.SetCellColorByDataLink(rid.ToString(), lid.ToString(), "@" + index, null, CaltaFen.ROL.SystemOption.CheckSysOption.ErrorColor, true);
                        }
                        // The failure text is shown as a warning and then cleared, so the next
                        // save starts with no message.
                        CommonMsgDlg.WarnDlg(grid.AlertMessage);
                        grid.AlertMessage = null;
                    }
                    FormEditor.IsAlert = false;
                    break;

                #endregion

                #region "格子录入"

                // Opens card input for the float record under the cursor. It needs saved data and
                // a grid editor, and the cell must be non-fixed and inside a float region record;
                // otherwise the click does nothing.
                case "DataInput_CardInput":
                    {
                        #region 检查是否选择未保存之前禁止选择卡片录入
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        #endregion
                        if (grid == null || grid.GridEditor == null)
                        {
                            break;
                        }
                        IRecInfo recInfo = grid.GridEditor.GetRecInfo(grid.GridEditor.CurRow, grid.GridEditor.CurCol);
                        if (recInfo.IsFixed)
                        {
                            break;
                        }
                        if (recInfo.RegionData == null)
                        {
                            break;
                        }
                        FormDataFloadRegionData reg = recInfo.RegionData as FormDataFloadRegionData;
                        if (reg == null)
                        {
                            break;
                        }
                        string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        // A null or empty record key opens the card as a new record; any other key
                        // opens it to modify that record.
                        string floatKey = string.IsNullOrEmpty(reg.Key) ? string.Empty : reg.Key;
                        //是否是已经完成汇报及审核通过的状态
                        bool isUploaded = false;
                        object obj;
                        if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("IsUploaded", out obj))
                        {
                            isUploaded = Convert.ToBoolean(obj);
                        }
                        // The card receives copies of the multi-dimension selection and of the
                        // new-record marks, so it works on its own collections.
                        var esm = _studio.FormSelector as CsFormSelector;
                        List<MultiDimItem> multiDimSet = new List<MultiDimItem>();
                        if (esm != null && esm.MultiDimSet != null)
                        {
                            multiDimSet = new List<MultiDimItem>(esm.MultiDimSet);
                        }

                        Dictionary<int, bool> dic = new Dictionary<int, bool>();
                        var fac = _studio.CurFormEditor as FormGridEditorCtrl;
                        if (fac != null && fac.RegNewRecordMark != null)
                        {
                            dic = new Dictionary<int, bool>(fac.RegNewRecordMark);
                        }

                        //显示卡片录入窗口
                        CardInputOperationEnum operationEnum = string.IsNullOrEmpty(reg.Key) ? CardInputOperationEnum.NewRecord : CardInputOperationEnum.ModifyRecord;
                        // Card edits are allowed when the formEditor field's DataWritable is true
                        // and the data is not uploaded.
                        CardInputForm cardInputfrom = new CardInputForm(_studio.Services.WorkingTaskId, _studio.EntitySelector.EntityKeys[entityDimesion].ToString(), _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, FormEditor.CurRegionId, floatKey, _studio.EntitySelector.EntityKeys, (formEditor.DataWritable && !isUploaded), multiDimSet, dic);
                        int curLinkId;
                        // CurrLinkId is a string, and the card receives it only when it parses as
                        // an int.
                        if (int.TryParse(grid.GridEditor.CurrLinkId, out curLinkId))
                        {
                            cardInputfrom.CurLinkId = curLinkId;
                        }
                        cardInputfrom.LoadData(operationEnum);
                        _studio.Services.OpenWindow(cardInputfrom, "卡片录入", FormBorderStyle.Sizable);

                        // Only when the card reports changed data are the refresh command and the
                        // reload run.
                        if (!cardInputfrom.IsDataChange)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }


                #endregion

                // Builds a chart from the selection. Column titles, row titles, data, the chosen
                // direction and the form title are handed over through UserData, where
                // GenerateChartDataSource reads them.
                case "DataInupt_Graph":
                    {
                        string[] selectedColTitles = FormEditor.GetSelectedColTitles();
                        // At least one selected column title is required.
                        if (selectedColTitles == null || selectedColTitles.Length == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择要查看的单元格");
                            break;
                        }
                        SetDataToDictionary(_studio.Services.UserData, "DataInupt_SelectedColTitles", selectedColTitles);
                        SetDataToDictionary(_studio.Services.UserData, "DataInupt_SelectedRowTitles", FormEditor.GetSelectedRowTitles());

                        SetDataToDictionary(_studio.Services.UserData, "DataInupt_SelectedData", FormEditor.GetSelectedData());

                        RowOrColFrm curveorbarform = new RowOrColFrm();
                        curveorbarform.StartPosition = FormStartPosition.CenterScreen;
                        // The direction dialog is shown modally over FindParentForm's window; any
                        // result other than OK cancels the chart.
                        if (CaltaFen.CommonControl.FormUtil.ShowModalForm(FindParentForm(), curveorbarform) != DialogResult.OK)
                        {
                            break;
                        }

                        curveorbarform.Close();
                        SetDataToDictionary(_studio.Services.UserData, "DataInupt_Chart_RowDirDataIsAxis", curveorbarform.Direction);
                        SetDataToDictionary(_studio.Services.UserData, "DataInupt_Chart_Titles", _studio.FormSelector.ActiveFormDefine.Title);
                        //新增选择了某个浮动区域后增加等级合计图时使用到
                        int regionId;
                        // When the selection lies in a single region, the positive data link ids
                        // of the selected cells are also stored, each followed by a tab. Links 12
                        // and 15 give "12\t15\t".
                        if (FormEditor.IsOnlySelectedOneRegion(out regionId))
                        {
                            ICellInfo[] cellInfos = FormEditor.GetSelectCellInfos();
                            StringBuilder stringBuilderUnit = new StringBuilder();
                            for (int i = 0; i < cellInfos.Length; i++)
                            {
                                if (cellInfos[i].ParaInfo != null && cellInfos[i].ParaInfo.DataLinkId > 0)
                                {
                                    stringBuilderUnit.Append(cellInfos[i].ParaInfo.DataLinkId).Append("\t");
                                }
                            }
                            SetDataToDictionary(_studio.Services.UserData, "DataInupt_SelectedDataLinks", stringBuilderUnit.ToString());
                        }

                        GenerateChartDataSource generate = new GenerateChartDataSource();
                        DataInputChartData info = generate.Generate(_studio.Services.UserData);
                        CaltaFen.ROL.CS.Chart.ChartForm chartform = new CaltaFen.ROL.CS.Chart.ChartForm(info);
                        chartform.ShowDialog();
                        break;
                    }


                #region "表导航：刷新、筛选、可写性、查看单元格位置(定位到浮动区域?)"

                // Refresh offers to save first when data was modified. If OnSaveConfirm returns
                // false, the reload is skipped. Otherwise Command() runs, ToolBarName is set only
                // when CurReg holds a non-null value, and the editor reloads.
                case "DataInupt_Refresh":
                    {
                        if (FormEditor != null)
                        {
                            bool isRefresh = true;
                            if (FormEditor.DataModified && FormEditor.OnSaveConfirm(false) == false)
                            {
                                isRefresh = false;
                                SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                            }
                            if (isRefresh)
                            {
                                _studio.Services.ToolBarEx.Command();
                                object curReg;
                                if (_studio.Services.UserData.TryGetValue("CurReg", out curReg))
                                {
                                    if (curReg != null)
                                    {
                                        SetDataToDictionary(_studio.Services.UserData, "ToolBarName", "DataInupt_Refresh");
                                    }
                                }
                                FormEditor.LoadData();
                                SetDataToDictionary(_studio.Services.UserData, "dataChange", "false");
                                return true;
                            }
                            SetDataToDictionary(_studio.Services.UserData, "dataChange", "false");
                        }
                        else
                        {
                            SetDataToDictionary(_studio.Services.UserData, "dataChange", "false");
                        }
                        break;
                    }

                // The float-data filter is blocked by unsaved edits. Command() runs before the
                // dialog, and FilterSelect receives the current region, task and form.
                case "DataInupt_Filter":
                    {
                        //数据已修改，保存数据后才刷新
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        //先激活窗口
                        _studio.Services.ToolBarEx.Command();
                        FilterSelect fs = new FilterSelect();
                        fs.Text = "浮动数据筛选";
                        fs.RegIdMember = FormEditor.CurRegionId;
                        fs.TaskIdMember = _studio.Services.WorkingTaskId;
                        fs.FormIdMember = _studio.FormSelector.ActiveFormId;

                        if (_studio.Services.OpenWindow(fs, "浮动数据筛选", FormBorderStyle.FixedSingle) != DialogResult.OK)
                        {
                            break;
                        }
                        FormEditorCtrlBase formCtrlBase = this.FormEditor as FormEditorCtrlBase;
                        if (null == formCtrlBase)
                        {
                            break;
                        }
                        // After OK, a non-empty AlertMessage on the editor is shown and cleared in
                        // place of a reload.
                        if (!string.IsNullOrEmpty(formCtrlBase.AlertMessage))
                        {
                            CommonMsgDlg.MsgDlg(formCtrlBase.AlertMessage);
                            formCtrlBase.AlertMessage = "";
                            break;

                        }
                        FormEditor.LoadData();
                        return true;
                    }



                // Automatic totals are blocked by unsaved edits. CurReg is added with the current
                // region id only when missing; an existing value is kept.
                case "DataInupt_Total":
                    {
                        //数据已修改，保存数据后才刷新
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        //选择浮动区域数据的不为空
                        if (!_studio.Services.UserData.ContainsKey("CurReg"))
                        {
                            _studio.Services.UserData.Add("CurReg", FormEditor.CurRegionId);
                        }
                        //先激活窗口
                        _studio.Services.ToolBarEx.Command();
                        DataInputTotal fs = new DataInputTotal();
                        object obj;
                        _studio.Services.UserData.TryGetValue("FloadCode", out obj);
                        fs.FloadCode = obj == null ? "" : obj.ToString();
                        _studio.Services.UserData.TryGetValue("FloadGrade", out obj);
                        fs.FloadGrade = obj == null ? "" : obj.ToString();
                        _studio.Services.UserData.TryGetValue("FloadOnlySum", out obj);
                        // FloadOnlySum is true only for the text "true" in any letter case; null
                        // or any other text gives false. FloadCode and FloadGrade default to empty
                        // strings.
                        fs.FloadOnlySum = obj == null ? false : obj.ToString().Equals("true", StringComparison.OrdinalIgnoreCase);
                        if (_studio.Services.OpenWindow(fs, "自动合计方式设置", FormBorderStyle.FixedSingle) != DialogResult.OK)
                        {
                            break;
                        }
                        FormEditor.LoadData();
                        return true;
                    }

                case "DataInupt_Sort":
                    {
                        //数据已修改，保存数据后才刷新
                        if (FormEditor.DataModified)
                        {
                            CommonMsgDlg.MsgDlg("数据尚未保存，请先保存数据！");
                            break;
                        }
                        //先激活窗口
                        _studio.Services.ToolBarEx.Command();
                        // Sorting is configured for the active form and current region of the
                        // working task, and OK reloads the editor.
                        SortSetting.SortSetting fs = new SortSetting.SortSetting(_studio.FormSelector.ActiveFormId, FormEditor.CurRegionId, _studio.Services.WorkingTaskId, false);
                        if (_studio.Services.OpenWindow(fs, "排序设置", FormBorderStyle.FixedSingle) != DialogResult.OK)
                        {
                            break;
                        }
                        FormEditor.LoadData();
                        return true;
                    }

                #endregion

                #region "录入设置"

                // Toggles the active form's frozen header through ChangeFormLocked with isInit
                // false.
                case "DataInput_LockTitle":
                    //冻结表头固定表头
                    ChangeFormLocked(-1, false);
                    break;

                // Each click moves the Enter-key direction one step round the cycle left-to-right,
                // top-to-bottom, right-to-left, bottom-to-top, and back to left-to-right. The icon
                // is updated to the new direction.
                case "DataInput_EnterDirection":
                    if (FormEditor.EnterDirection == EnterDirection.LeftToRight)
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-dwon");
                        FormEditor.EnterDirection = EnterDirection.TopToBottom;
                        break;
                    }
                    if (FormEditor.EnterDirection == EnterDirection.TopToBottom)
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-left");
                        FormEditor.EnterDirection = EnterDirection.RightToLeft;
                        break;
                    }
                    if (FormEditor.EnterDirection == EnterDirection.RightToLeft)
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-up");
                        FormEditor.EnterDirection = EnterDirection.BottomToTop;
                        break;
                    }
                    if (FormEditor.EnterDirection == EnterDirection.BottomToTop)
                    {
                        _studio.ToolBar.UpdateItemIcon("DataInput_EnterDirection", "datainput datainput-enterDirection-right");
                        FormEditor.EnterDirection = EnterDirection.LeftToRight;
                        break;
                    }
                    break;

                // Page setting only asks about unsaved changes; answering No stores dataChange =
                // "true".
                case "DataInput_PageSetting":
                    if (FormEditor.DataModified && CommonMsgDlg.YesNoDlg("表单已经修改，没有保存，是否继续？") == DialogResult.No)
                    {
                        SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                        break;
                    }
                    break;

                // For the page buttons, answering No to the unsaved-data question stores
                // dataChange = "true". In every case, ToolBarName is set to the button's name
                // whenever the CurReg key exists, whatever its value.
                case "DataInput_FirstPage":
                    if (FormEditor.DataModified && CommonMsgDlg.YesNoDlg("表单已经修改，没有保存，是否继续？") == DialogResult.No)
                    {
                        SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                    }
                    if (_studio.Services.UserData.TryGetValue("CurReg", out curRegValue))
                    {
                        SetDataToDictionary(_studio.Services.UserData, "ToolBarName", "DataInput_FirstPage");
                    }
                    break;

                case "DataInput_UpPage":
                    if (FormEditor.DataModified && CommonMsgDlg.YesNoDlg("表单已经修改，没有保存，是否继续？") == DialogResult.No)
                    {
                        SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                    }
                    if (_studio.Services.UserData.TryGetValue("CurReg", out curRegValue))
                    {
                        SetDataToDictionary(_studio.Services.UserData, "ToolBarName", "DataInput_UpPage");
                    }
                    break;

                case "DataInput_NextPage":
                    if (FormEditor.DataModified && CommonMsgDlg.YesNoDlg("表单已经修改，没有保存，是否继续？") == DialogResult.No)
                    {
                        SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                    }
                    if (_studio.Services.UserData.TryGetValue("CurReg", out curRegValue))
                    {

                        SetDataToDictionary(_studio.Services.UserData, "ToolBarName", "DataInput_NextPage");
                    }
                    break;

                case "DataInput_LastPage":
                    if (FormEditor.DataModified && CommonMsgDlg.YesNoDlg("表单已经修改，没有保存，是否继续？") == DialogResult.No)
                    {
                        SetDataToDictionary(_studio.Services.UserData, "dataChange", "true");
                    }
                    if (_studio.Services.UserData.TryGetValue("CurReg", out curRegValue))
                    {
                        SetDataToDictionary(_studio.Services.UserData, "ToolBarName", "DataInput_LastPage");
                    }
                    break;

                #endregion

                #region "打印"

                // Printing depends on the form type. Analysis forms print through their own
                // editor, filter and statement forms open the print template selector, and other
                // types do nothing.
                case "print_print":
                    if (_studio.FormSelector.ActiveFormDefine != null && _studio.FormSelector.ActiveFormDefine.FormType == FormType.Analysis)
                    {
                        CaltaFen.ROL.CS.DataInput.FormEditor.FormAnalysisEditorCtrl faCtrl = FormEditor as CaltaFen.ROL.CS.DataInput.FormEditor.FormAnalysisEditorCtrl;
                        if (faCtrl == null)
                        {
                            break;
                        }
                        faCtrl.Print();
                        break;
                    }
                    if (_studio.FormSelector.ActiveFormDefine != null && (_studio.FormSelector.ActiveFormDefine.FormType == FormType.Filter || _studio.FormSelector.ActiveFormDefine.FormType == FormType.Statement))
                    {
                        PrintTempletSelect pts = new PrintTempletSelect();
                        _studio.Services.OpenWindow(pts, "打印", FormBorderStyle.FixedSingle);
                        break;
                    }
                    break;
                #endregion

                #region "公式运算和审核"

                // Calculates the current form after confirmation. DoEvents processes pending
                // window messages before the wait indicator starts and the work blocks the UI
                // thread. The finally block reactivates the host form and ends the indicator even
                // if Command() or the reload throws.
                case "DataInput_Fml_CalcForm":
                    if (CommonMsgDlg.YesNoDlg("确认要执行运算吗？") != DialogResult.Yes)
                    {
                        break;
                    }
                    try
                    {
                        Application.DoEvents();
                        ShowGIFProc.Start("", "数据运算中，请稍候");

                        _studio.Services.ToolBarEx.Command();
                        FormEditor.LoadData();
                    }
                    finally
                    {
                        UIControl ui = _studio == null ? null : _studio as UIControl;
                        if (ui != null && ui.ParentForm != null)
                        {
                            ui.ParentForm.Activate();
                        }
                        ShowGIFProc.End();
                    }
                    // Returns true after the reload, which skips the trailing toolbar refresh.
                    return true;

                // Same flow as DataInput_Fml_CalcForm; only the confirmation text differs.
                case "DataInput_Fml_CalcAll":
                    if (CommonMsgDlg.YesNoDlg("确认要执行对默认公式方案的全部运算吗？") != DialogResult.Yes)
                    {
                        break;
                    }
                    try
                    {
                        Application.DoEvents();
                        ShowGIFProc.Start("", "数据运算中，请稍候");

                        _studio.Services.ToolBarEx.Command();
                        FormEditor.LoadData();
                    }
                    finally
                    {

                        UIControl ui = _studio == null ? null : _studio as UIControl;
                        if (ui != null && ui.ParentForm != null)
                        {
                            ui.ParentForm.Activate();
                        }
                        ShowGIFProc.End();
                    }
                    return true;
                // Checking runs Command() under the wait indicator, with no confirmation and no
                // reload.
                case "DataInput_Fml_CheckForm":
                    {
                        try
                        {
                            ShowGIFProc.Start("", "数据审核中，请稍候");
                            _studio.Services.ToolBarEx.Command();
                        }
                        finally
                        {
                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                        }
                        break;



                    }

                case "DataInput_Fml_CheckAll":
                    {
                        try
                        {
                            ShowGIFProc.Start("", "数据审核中，请稍候");
                            _studio.Services.ToolBarEx.Command();
                        }
                        finally
                        {
                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                        }
                        break;
                    }

                // A manual check is refused when CheckBeforeUpload is present and does not parse
                // as true. bool.TryParse yields false for text it cannot parse, so a value such as
                // "1" also blocks the check.
                case "DataInput_Fml_Warning":
                    {
                        //没有属性"CheckBeforeUpload"时按允许审核处理
                        bool osDNSEnabled = true;
                        if (_studio.Services.UserData.ContainsKey("CheckBeforeUpload"))
                        {
                            bool.TryParse(_studio.Services.UserData["CheckBeforeUpload"].ToString(), out osDNSEnabled);
                        }
                        if (!osDNSEnabled)
                        {
                            CommonMsgDlg.MsgDlg("先填报后上报的任务，不能进行手工审核。");
                            break;
                        }
                        _studio.Services.ToolBarEx.Command();
                        break;
                    }

                #endregion

                //处理明细账
                case "DataInupt_Desc":

                // DataInupt_Desc has no body and falls through to this label, so both names just
                // run Command().
                case "DataInput_Fml_ViewFml":
                    _studio.Services.ToolBarEx.Command();
                    break;

                // Opens the summary detail for the selected cells. Each cell with a positive data
                // link id becomes a ShowItem grouped under that id as a string key. Cells without
                // ParaInfo, or with a link id of 0 or less, are skipped.
                case "databrowse_gather":
                    {
                        Dictionary<string, List<ShowItem>> selectedItems = new Dictionary<string, List<ShowItem>>();
                        ICellInfo[] floatCells = FormEditor.GetSelectCellInfos();
                        // Unit defaults to 1. An AmountValue that does not parse as a double gives
                        // 0, because double.TryParse sets its output to 0 on failure.
                        double unit = 1;

                        if (_studio.Services.UserData.ContainsKey("AmountValue"))
                        {
                            double.TryParse(_studio.Services.UserData["AmountValue"].ToString(), out unit);
                        }

                        if (floatCells == null || floatCells.Length == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格");
                            break;
                        }
                        for (int i = 0; i < floatCells.Length; i++)
                        {
                            // A cell without ParaInfo gets link id 0 here, so the check below
                            // skips it.
                            int unitLinkId = floatCells[i].ParaInfo == null ? 0 : floatCells[i].ParaInfo.DataLinkId;
                            FormDataFloadRegionData flad = floatCells[i].FloatDataInfo;
                            //浮动区域为空时浮动行的key设置为空值

                            if (flad == null)
                            {
                                // Cells outside any float row get an empty FloatKey.
                                if (floatCells[i].ParaInfo != null && unitLinkId > 0)
                                {
                                    ShowItem item = new ShowItem();
                                    item.DataLinkId = unitLinkId;
                                    //浮动行的key设为空
                                    item.FloatKey = string.Empty;
                                    item.FieldValue = floatCells[i].Value;
                                    item.Unit = unit;
                                    // The first item for a link id starts a new list. Later items
                                    // are appended only when the list's Contains finds no equal
                                    // item.
                                    if (!selectedItems.ContainsKey(unitLinkId.ToString()))
                                    {
                                        List<ShowItem> value = new List<ShowItem>();
                                        value.Add(item);
                                        selectedItems.Add(unitLinkId.ToString(), value);
                                    }
                                    else
                                    {
                                        List<ShowItem> value = selectedItems[unitLinkId.ToString()];
                                        if (!value.Contains(item))
                                        {
                                            value.Add(item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (floatCells[i].ParaInfo != null && unitLinkId > 0)
                                {
                                    ShowItem item = new ShowItem();
                                    item.DataLinkId = unitLinkId;

                                    //浮动key中附带的结束位置与实际位置不符时 （STRING.INDEX跟主键的大小写状态有关）
                                    if (flad.Key.LastIndexOf('}') + 1 != flad.Key.Length)
                                    {
                                        // The float key is cut just after its last '}'. "{k1}x"
                                        // gives "{k1}", and a key ending in '}' is kept as is. A
                                        // non-empty key without '}' becomes empty, because
                                        // LastIndexOf returns -1 and Remove(0) drops everything.
                                        item.FloatKey = flad.Key.Remove(flad.Key.LastIndexOf('}') + 1);
                                    }
                                    else
                                    {
                                        item.FloatKey = flad.Key;
                                    }
                                    //浮动区域有效时 浮动行的key设为空的话 显示明细会出错

                                    item.Unit = unit;
                                    // When ExtentInfo is present, Level comes from TotalGrade and
                                    // AmountField from TotalLinkId, both converted to int.
                                    Dictionary<string, object> extentInfo = flad.ExtentInfo;
                                    if (extentInfo != null)
                                    {
                                        if (extentInfo.ContainsKey("TotalGrade"))
                                        {
                                            item.Level = Convert.ToInt32(extentInfo["TotalGrade"]);
                                        }
                                        if (extentInfo.ContainsKey("TotalLinkId"))
                                        {
                                            item.AmountField = Convert.ToInt32(extentInfo["TotalLinkId"]);
                                        }
                                    }
                                    item.FieldValue = floatCells[i].Value;
                                    if (!selectedItems.ContainsKey(unitLinkId.ToString()))
                                    {
                                        List<ShowItem> value = new List<ShowItem>();
                                        value.Add(item);
                                        selectedItems.Add(unitLinkId.ToString(), value);
                                    }
                                    else
                                    {
                                        List<ShowItem> value = selectedItems[unitLinkId.ToString()];
                                        if (!value.Contains(item))
                                        {
                                            value.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                        // A selection with no usable cell gets the same message as an empty
                        // selection.
                        if (selectedItems.Count == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格");
                            break;
                        }
                        object obj;
                        bool viewHistoryVersion = false;
                        // The same VersionId rule as in CheckCanModify decides IsVersionData for
                        // the detail window.
                        if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("VersionId", out obj) && obj != null)
                        {
                            if (obj.ToString().Split(',')[1] != "-10000")
                            {
                                viewHistoryVersion = true;
                            }
                        }
                        GatherDetail form = new GatherDetail();
                        string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        // BaseEntity and SelectedEntity both start as the current entity key.
                        form.GatherEntity.BaseEntity = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                        form.GatherEntity.TaskId = _studio.Services.WorkingTaskId;
                        form.GatherEntity.Period = _studio.Services.WorkPeriod;
                        //选中的表单id值
                        form.GatherEntity.FormID = _studio.FormSelector.ActiveFormId;
                        form.GatherEntity.DataArea = _studio.Services.DataAreaCode;
                        // Summary mode uses RefType.BeforeInputStep and GatherType "gather". The
                        // history case differs in PeriodBegin, "history" and IsHistory true.
                        form.GatherGrid.ReferenceType = CaltaFen.ROL.Portal.Modules.ShowGatherDetail.Global.RefType.BeforeInputStep;
                        form.GatherEntity.SelectedEntity = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                        form.GatherGrid.GatherType = "gather";
                        form.IsHistory = false;
                        form.IsVersionData = viewHistoryVersion;
                        form.GatherEntity.SamePeriodLinks = selectedItems;
                        _studio.Services.OpenWindow(form, "汇总明细查看", FormBorderStyle.Sizable);
                        // If the detail window saved data, the refresh command runs and the editor
                        // reloads.
                        if (!form.IsSaveData)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }


                // Builds the same ShowItem map as databrowse_gather and opens the detail window in
                // history mode.
                case "databrowse_history":
                    {
                        Dictionary<string, List<ShowItem>> selectedItems = new Dictionary<string, List<ShowItem>>();
                        ICellInfo[] floatCells = FormEditor.GetSelectCellInfos();
                        double unit = 1;
                        //单位转换金额转换 UserData中没有单位数值 界面上有单选按钮显示
                        if (_studio.Services.UserData.ContainsKey("AmountValue"))
                        {
                            double.TryParse(_studio.Services.UserData["AmountValue"].ToString(), out unit);
                        }

                        if (floatCells == null || floatCells.Length == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格。");
                            break;
                        }
                        for (int i = 0; i < floatCells.Length; i++)
                        {
                            int unitLinkId = floatCells[i].ParaInfo == null ? 0 : floatCells[i].ParaInfo.DataLinkId;
                            FormDataFloadRegionData flad = floatCells[i].FloatDataInfo;
                            if (flad == null)
                            {
                                if (floatCells[i].ParaInfo != null && unitLinkId > 0)
                                {
                                    ShowItem item = new ShowItem();
                                    item.DataLinkId = unitLinkId;
                                    //浮动行的key设为空
                                    item.FloatKey = string.Empty;
                                    item.FieldValue = floatCells[i].Value;
                                    item.Unit = unit;
                                    if (!selectedItems.ContainsKey(unitLinkId.ToString()))
                                    {
                                        List<ShowItem> value = new List<ShowItem>();
                                        value.Add(item);
                                        selectedItems.Add(unitLinkId.ToString(), value);
                                    }
                                    else
                                    {
                                        List<ShowItem> value = selectedItems[unitLinkId.ToString()];
                                        if (!value.Contains(item))
                                        {
                                            value.Add(item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (floatCells[i].ParaInfo != null && unitLinkId > 0)
                                {
                                    ShowItem item = new ShowItem();
                                    item.DataLinkId = unitLinkId;

                                    //浮动key中附带的结束位置与实际位置不符时（STRING.INDEX跟主键的大小写状态有关）
                                    if (flad.Key.LastIndexOf('}') + 1 != flad.Key.Length)
                                    {
                                        item.FloatKey = flad.Key.Remove(flad.Key.LastIndexOf('}') + 1);
                                    }
                                    else
                                    {
                                        item.FloatKey = flad.Key;
                                    }
                                    item.Unit = unit;
                                    Dictionary<string, object> extentInfo = flad.ExtentInfo;
                                    if (extentInfo != null)
                                    {
                                        if (extentInfo.ContainsKey("TotalGrade"))
                                        {
                                            item.Level = Convert.ToInt32(extentInfo["TotalGrade"]);
                                        }
                                        if (extentInfo.ContainsKey("TotalLinkId"))
                                        {
                                            item.AmountField = Convert.ToInt32(extentInfo["TotalLinkId"]);
                                        }
                                    }
                                    item.FieldValue = floatCells[i].Value;
                                    if (!selectedItems.ContainsKey(unitLinkId.ToString()))
                                    {
                                        List<ShowItem> value = new List<ShowItem>();
                                        value.Add(item);
                                        selectedItems.Add(unitLinkId.ToString(), value);
                                    }
                                    else
                                    {
                                        List<ShowItem> value = selectedItems[unitLinkId.ToString()];
                                        if (!value.Contains(item))
                                        {
                                            value.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                        if (selectedItems.Count == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格。");
                            break;
                        }
                        object obj;
                        bool viewHistoryVersion = false;
                        if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("VersionId", out obj) && obj != null)
                        {
                            if (obj.ToString().Split(',')[1] != "-10000")
                            {
                                viewHistoryVersion = true;
                            }
                        }
                        GatherDetail form = new GatherDetail();
                        string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        form.GatherEntity.BaseEntity = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                        form.GatherEntity.TaskId = _studio.Services.WorkingTaskId;
                        //选中的表单id值
                        form.GatherEntity.FormID = _studio.FormSelector.ActiveFormId;
                        form.GatherEntity.Period = _studio.Services.WorkPeriod;
                        form.GatherEntity.DataArea = _studio.Services.DataAreaCode;
                        form.GatherGrid.ReferenceType = CaltaFen.ROL.Portal.Modules.ShowGatherDetail.Global.RefType.PeriodBegin;
                        form.GatherEntity.SelectedEntity = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                        form.GatherGrid.GatherType = "history";
                        form.IsHistory = true;
                        form.IsVersionData = viewHistoryVersion;
                        form.GatherEntity.SamePeriodLinks = selectedItems;
                        _studio.Services.OpenWindow(form, "历史明细查看", FormBorderStyle.Sizable);
                        if (!form.IsSaveData)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }

                // Uploads one or more files as attachments of the current form.
                case "file_upload":
                    {
                        OpenFileDialog fileBrowser = new OpenFileDialog();

                        fileBrowser.Multiselect = true;
                        if (fileBrowser.ShowDialog() != DialogResult.OK)
                        {
                            break;
                        }

                        // An OK result with no file names returns false.
                        if (fileBrowser.FileNames == null || fileBrowser.FileNames.Length == 0)
                        {
                            return false;
                        }

                        List<CaltaFen.ROL.UI.DataInput.New.FormEditor.CsFileInfo> fileBufferList = new List<CaltaFen.ROL.UI.DataInput.New.FormEditor.CsFileInfo>(fileBrowser.FileNames.Length);

                        FormAttachEditorCtrl fileAttachCtrl = null;
                        if (_studio.CurFormEditor is FormAttachEditorCtrl)
                        {
                            fileAttachCtrl = (FormAttachEditorCtrl)_studio.CurFormEditor;
                        }

                        // AttachData holds the names already attached. Without an attachment
                        // editor, no duplicate check is made.
                        HashSet<string> selfExistedFileDict = fileAttachCtrl == null ? null : fileAttachCtrl.AttachData;

                        bool alertFlag = false;
                        List<string> findAlreadyExistedAttachs = new List<string>();
                        StringBuilder alertMessage = new StringBuilder();

                        foreach (string fileName in fileBrowser.FileNames)
                        {
                            // Each file is read entirely into memory before the upload starts.
                            byte[] fileBuffer = File.ReadAllBytes(fileName);
                            string file_name_without_ext = Path.GetFileNameWithoutExtension(fileName);
                            string file_ext = Path.GetExtension(fileName);
                            FileInfo fileInfo = new FileInfo(fileName);
                            // Duplicates are matched on the full file name with extension. The
                            // record stores the name and the extension (with its leading dot)
                            // separately: "report.xlsx" gives FileName "report" and DataType
                            // ".xlsx".
                            if (selfExistedFileDict != null && selfExistedFileDict.Contains(fileInfo.Name))
                            {
                                findAlreadyExistedAttachs.Add(fileInfo.Name);
                                alertFlag = true;
                            }

                            // ModifyTime is the local time at upload, formatted by
                            // DateTime.ToString for the current culture.
                            fileBufferList.Add(new CaltaFen.ROL.UI.DataInput.New.FormEditor.CsFileInfo()
                            {
                                FileBuffer = fileBuffer,
                                DataType = file_ext,
                                FileName = file_name_without_ext,
                                ModifyTime = DateTime.Now.ToString()
                            });
                        }

                        if (alertFlag)
                        {
                            alertMessage.Append("文件");
                            // At most five duplicate names are listed, joined by "、". The last
                            // separator is removed by shortening the builder by its length, and
                            // "等" marks that more exist; seven duplicates list the first five,
                            // then "等".
                            for (int i = 0; i < findAlreadyExistedAttachs.Count && i < 5; i++)
                            {
                                alertMessage.Append(findAlreadyExistedAttachs[i]).Append("、");
                            }
                            alertMessage.Length = alertMessage.Length - "、".Length;
                            if (findAlreadyExistedAttachs.Count > 5)
                            {
                                alertMessage.Append("等");
                            }
                            alertMessage.Append("已存在相同文件名的附件，是否覆盖上传？");

                            // Answering No cancels the whole upload and returns false.
                            if (CommonMsgDlg.YesNoDlg("提示", alertMessage.ToString()) == DialogResult.No)
                            {
                                return false;
                            }
                        }

                        // The same UpLoadProcess class serves both upload and download. This path
                        // sets ProcessType 1 and the file buffers; the download path sets 2 and a
                        // target folder.
                        UpLoadProcess uploadProcess = new UpLoadProcess();
                        uploadProcess.FileBuffers = fileBufferList;
                        uploadProcess.ProcessType = 1;
                        uploadProcess.SetParentWindow(_studio.Services as IWindow);
                        ShowGIFProc.Start("", "文件正在上传，请稍候");
                        try
                        {
                            uploadProcess.UpLoadFile();
                        }
                        finally
                        {

                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                        }
                        // The editor reloads after the upload call returns, even if that call
                        // showed its own errors.
                        _studio.CurFormEditor.LoadData();
                        return true;
                    }
                case "file_download":
                    {
                        // Download requires the current editor to be the attachment editor, as the
                        // direct cast demands, and at least one selected file index.
                        if (((FormAttachEditorCtrl)_studio.CurFormEditor).FileIndexs == null || ((FormAttachEditorCtrl)_studio.CurFormEditor).FileIndexs.Length == 0)
                        {
                            CommonMsgDlg.MsgDlg("提示", "请选择要下载的文件");
                            break;
                        }
                        // Files are saved into the folder chosen in FolderDialog; cancelling stops
                        // the download.
                        FolderDialog fileFolder = new FolderDialog();
                        //打开目录选择对话框
                        if (fileFolder.DisplayDialog() != DialogResult.OK)
                        {
                            break;
                        }

                        UpLoadProcess downloadProcess = new UpLoadProcess();
                        downloadProcess.FileSaveFolder = fileFolder.Path;
                        downloadProcess.ProcessType = 2;
                        downloadProcess.SetParentWindow(_studio.Services as IWindow);
                        ShowGIFProc.Start("", "文件正在下载，请稍候");
                        try
                        {
                            downloadProcess.DownLoadFile();
                        }
                        finally
                        {

                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                        }
                        // The success text is written to the toolbar once DownLoadFile returns
                        // without throwing.
                        _studio.ToolBar.SetMessage("文件下载成功！");
                        break;
                    }

                case "file_delete":
                    {
                        //当为文件附件时
                        if (((FormAttachEditorCtrl)_studio.CurFormEditor).IsDeleteFile)
                        {
                            // Deletion runs only when the attachment editor reports IsDeleteFile.
                            // Command() then deletes, and the editor reloads under the wait
                            // indicator.
                            ShowGIFProc.Start("", "正在删除文件，请稍候");
                            try
                            {
                                _studio.Services.ToolBarEx.Command();
                                _studio.CurFormEditor.LoadData();
                            }
                            finally
                            {

                                UIControl ui = _studio == null ? null : _studio as UIControl;
                                if (ui != null && ui.ParentForm != null)
                                {
                                    ui.ParentForm.Activate();
                                }
                                ShowGIFProc.End();
                            }
                            return true;
                        }
                        break;
                    }

                // The measurement-unit setting is handled by Command(), after which the editor
                // reloads.
                case "DataInupt_MeasureUnit":
                    //计量单位设置
                    _studio.Services.ToolBarEx.Command();
                    _studio.CurFormEditor.LoadData();
                    return true;
                //全屏
                case "FullScreen":
                    // Full-screen toggling needs the services object to be a
                    // CsDataInputGlobalBase; otherwise nothing happens.
                    CsDataInputGlobalBase cfdi = _studio.Services as CsDataInputGlobalBase;
                    if (cfdi == null)
                    {
                        break;
                    }
                    cfdi.ChangeSize();
                    cfdi.UpdateTitleAndImage();
                    break;
                //窗口关闭按钮
                case "DataInupt_Close":
                    // With unsaved edits, the host form closes only when OnSaveConfirm returns
                    // true. The host is the studio control's ParentForm; when there is none, the
                    // click does nothing.
                    if (_studio.CurFormEditor.DataModified)
                    {
                        //确认保存数据弹出一个提示框 用户点击窗口关闭
                        if (_studio.CurFormEditor.OnSaveConfirm(false))
                        {
                            if (((UIControl)_studio).ParentForm == null)
                            {
                                break;
                            }
                            ((UIControl)_studio).ParentForm.Close();
                        }
                        break;
                    }
                    if (((UIControl)_studio).ParentForm == null)
                    {
                        break;
                    }
                    ((UIControl)_studio).ParentForm.Close();
                    break;
                // Gathers the direct children's data into the current node after a Yes/No
                // MessageBox; No returns true at once. After Command(), a grid editor is refreshed
                // and reloaded under the wait indicator.
                case "DataInput_Fml_Gather_Children": //上报直接下级汇总 参考处理明细账
                    if (MessageBox.Show("是否确认汇总直接下级数据，此操作将会覆盖本节点单位数据？", "确认", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return true;
                    }
                    ShowGIFProc.Start("", "正在执行汇总，请稍候");
                    try
                    {
                        _studio.Services.ToolBarEx.Command();
                        if (grid != null)
                        {
                            ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                            FormEditor.LoadData();
                        }
                    }
                    finally
                    {
                        UIControl ui = _studio == null ? null : _studio as UIControl;
                        if (ui != null && ui.ParentForm != null)
                        {
                            ui.ParentForm.Activate();
                        }
                        ShowGIFProc.End();

                    }
                    return true;
                // Same flow as the previous case, with a different confirmation text.
                case "DataInput_Fml_Gather_AllChildren":
                    if (MessageBox.Show("是否确认汇总所有下级数据，此操作将会覆盖各级节点单位数据？", "确认", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return true;
                    }
                    ShowGIFProc.Start("", "正在执行汇总，请稍候");
                    try
                    {
                        _studio.Services.ToolBarEx.Command();
                        if (grid != null)
                        {
                            ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                            FormEditor.LoadData();
                        }
                    }
                    finally
                    {
                        UIControl ui = _studio == null ? null : _studio as UIControl;
                        if (ui != null && ui.ParentForm != null)
                        {
                            ui.ParentForm.Activate();
                        }
                        ShowGIFProc.End();
                    }
                    return true;


                case "DataInput_Gather_Children":
                    {
                        // NodeGatherCtrl opens for the active form id as a string, and
                        // NodeGatherDelegate initialises its entity tree. The next case differs
                        // only in the constructor argument and window title.
                        NodeGatherCtrl myGather = new NodeGatherCtrl(0);
                        myGather.ActiveFormId = _studio.FormSelector.ActiveFormId.ToString();
                        myGather.DelegateInitTree += NodeGatherDelegate;
                        _studio.Services.OpenWindow(myGather, "单表汇总", FormBorderStyle.FixedSingle);
                        // The reload happens only with a grid editor, and only when the control
                        // reports HasGathered.
                        if (grid == null || !myGather.HasGathered)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }

                case "DataInput_Gather_Children_All":
                    {
                        NodeGatherCtrl myGather = new NodeGatherCtrl(1);
                        myGather.ActiveFormId = _studio.FormSelector.ActiveFormId.ToString();
                        myGather.DelegateInitTree += NodeGatherDelegate;
                        _studio.Services.OpenWindow(myGather, "全表汇总", FormBorderStyle.FixedSingle);
                        if (grid == null || !myGather.HasGathered)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }

                // Copies child data into the current form. An empty form proceeds without asking;
                // otherwise the user must confirm the overwrite.
                case "DataInput_CopyChildenData":
                    {
                        //复制下级单位数据

                        //检查当前表是否为空，如果不空，提问
                        bool isEmptyForm = IsCurrentFormEmpty();
                        bool iscontinue = isEmptyForm;
                        if (!isEmptyForm && CommonMsgDlg.YesNoDlg("提示", "原有数据将会被覆盖，是否继续？") == DialogResult.Yes)
                        {
                            iscontinue = true;
                        }
                        if (!iscontinue)
                        {
                            break;
                        }
                        ShowGIFProc.Start("", "正在复制下级数据，请稍候");
                        try
                        {
                            _studio.Services.ToolBarEx.Command();
                            object reloadData;
                            // Command() may leave ReloadData in UserData. Only a value that parses
                            // as true, with a grid editor, triggers a reload. That reload returns
                            // from inside the try, and the finally still ends the indicator.
                            _studio.Services.UserData.TryGetValue("ReloadData", out reloadData);
                            bool valReload;
                            if (reloadData != null && bool.TryParse(reloadData.ToString(), out valReload))
                            {
                                if (valReload && grid != null)
                                {
                                    FormEditor.LoadData();
                                    return true;
                                }
                            }
                            // Reached when no reload happened; the key is removed so the next copy
                            // starts without it.
                            _studio.Services.UserData.Remove("ReloadData");
                        }
                        finally
                        {

                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                        }
                        break;
                    }



                // Excel import into the active form, with isSingleRecord true for Filter forms.
                case "DataInupt_Import":
                    {
                        #region Excel导入

                        string entityTitle = _studio.EntitySelector.EntityTitle;
                        string formTitle = _studio.FormSelector.ActiveFormDefine.Title;
                        bool isSingleRecord = _studio.FormSelector.ActiveFormType == FormType.Filter;

                        ImportExcelForm excelImportForm = new ImportExcelForm(entityTitle, formTitle, isSingleRecord);
                        excelImportForm.TaskId = _studio.Services.WorkingTaskId;
                        excelImportForm.Period = _studio.Services.WorkPeriod;
                        excelImportForm.AreaCode = _studio.Services.DataAreaCode;
                        excelImportForm.FormId = _studio.FormSelector.ActiveFormId;

                        string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        excelImportForm.EntityKeyData = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();

                        // The editor reloads only after OK, and only with a grid editor.
                        if (_studio.Services.OpenWindow(excelImportForm, "Excel导入", FormBorderStyle.FixedSingle) != DialogResult.OK || grid == null)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;

                        #endregion
                    }

                #region Excel导出

                // Export depends on the form type. Analysis forms export through their own editor
                // with the entity title. Filter and statement forms open the export control,
                // unless the grid has more than 256 columns.
                case "DataInupt_Export":
                    if (_studio.FormSelector.ActiveFormDefine != null && _studio.FormSelector.ActiveFormDefine.FormType == FormType.Analysis)
                    {
                        CaltaFen.ROL.CS.DataInput.FormEditor.FormAnalysisEditorCtrl faCtrl = FormEditor as CaltaFen.ROL.CS.DataInput.FormEditor.FormAnalysisEditorCtrl;
                        if (faCtrl == null)
                        {
                            break;
                        }
                        faCtrl.ExportExcel(_studio.EntitySelector.EntityTitle);
                        break;
                    }
                    if (_studio.FormSelector.ActiveFormDefine != null && (_studio.FormSelector.ActiveFormDefine.FormType == FormType.Filter || _studio.FormSelector.ActiveFormDefine.FormType == FormType.Statement))
                    {
                        if (grid != null && grid.GridEditor.GridView.ColCount > 256)
                        {
                            CommonMsgDlg.WarnDlg("当前导出的Excel文档列数超出Excel支持的最大列数。");
                            break;
                        }
                        ExportDataCtrl export = new ExportDataCtrl();
                        _studio.Services.OpenWindow(export, "数据导出", FormBorderStyle.FixedSingle);
                    }
                    break;
                #endregion

                case "ButtonConfig":
                    CsButtonConfig config = new CsButtonConfig();
                    // The reset button of the config form is wired to the (sender, e) overload, so
                    // a reset reapplies the toolbar configuration and item states while the dialog
                    // is still open.
                    config.btnReset.Click += new EventHandler(UpdateToolBarItemState);
                    if (_studio.Services.OpenWindow(config, "按钮配置", FormBorderStyle.FixedSingle) != DialogResult.OK)
                    {
                        break;
                    }
                    (_studio.ToolBar as CsPFSToolBarBase).UpdateItemAfterButtonClick();
                    break;

                //批量打印
                case "DataInput_PrintAll":
                    {
                        // Batch printing for the working task.
                        BatchPrintGuide fmlRunNewGuide = new BatchPrintGuide();
                        fmlRunNewGuide.TaskId = _studio.Services.WorkingTaskId;
                        _studio.Services.OpenWindow(fmlRunNewGuide, "批量打印", FormBorderStyle.FixedSingle);
                        break;
                    }

                case "DataInupt_Pickup":
                    {
                        // The previous-period pickup guide opens only when Command() returns true.
                        // The log window follows unless the guide was cancelled or not confirmed.
                        if (_studio.Services.ToolBarEx.Command())
                        {
                            PickUpGuide pickUpGuide = new PickUpGuide();
                            pickUpGuide.TaskId = _studio.Services.WorkingTaskId;

                            if (_studio.Services.OpenWindow(pickUpGuide, "提取上期数--表单选择", FormBorderStyle.FixedSingle) != DialogResult.OK || pickUpGuide.IsCancle)
                            {
                                break;
                            }

                            PickUpResult result = new PickUpResult();
                            result.LogInfo = pickUpGuide.LogInfo;
                            _studio.Services.OpenWindow(result, "提取上期数--日志信息", FormBorderStyle.FixedSingle);
                            if (grid != null)
                            {
                                ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                                FormEditor.LoadData();
                            }
                            return true;
                        }
                        break;
                    }

                case "DataInupt_Etl":
                    {
                        if (CommonMsgDlg.YesNoDlg("确定要进行ETL取数吗？") != DialogResult.Yes)
                        {
                            break;
                        }
                        // ETL pickup. On both the success path and the exception path, the wait
                        // indicator ends and the host form is reactivated, and either the model's
                        // message or the exception text is shown. The editor reloads in both cases
                        // when one exists.
                        Application.DoEvents();
                        // Task, area and master keys are set on the model from
                        // ETLModel.CreateInstance before ProcessETL runs.
                        var model = ETLModel.CreateInstance;
                        ShowGIFProc.Start("", "正在提取数据，请稍候");
                        try
                        {
                            model.DefaultTaskId = _studio.Services.WorkingTaskId;
                            model.DataAreaCode = _studio.Services.DataAreaCode;
                            model.MasterKeys = _studio.EntitySelector.EntityKeys;
                            model.ProcessETL();

                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();

                            CommonMsgDlg.MsgDlg(model.Msg);
                        }
                        catch (Exception ex)
                        {
                            UIControl ui = _studio == null ? null : _studio as UIControl;
                            if (ui != null && ui.ParentForm != null)
                            {
                                ui.ParentForm.Activate();
                            }
                            ShowGIFProc.End();
                            CommonMsgDlg.MsgDlg(ex.Message);
                        }
                        if (FormEditor == null)
                        {
                            break;
                        }
                        FormEditor.LoadData();
                        return true;
                    }


                // Financial pickup through formula schemes. The form id and task id come from the
                // active form definition, not from the working task.
                case "DataInupt_FinancePickup":
                    {
                        FormulaSchemeControl myGather = new FormulaSchemeControl();
                        myGather.EntityKeysMember = _studio.EntitySelector.EntityKeys;
                        myGather.FormIdMember = _studio.FormSelector.ActiveFormDefine.ID;
                        myGather.TaskIdMember = _studio.FormSelector.ActiveFormDefine.TaskId;
                        myGather.PeriodMember = _studio.Services.WorkPeriod;

                        string entityDimesion1 = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion1))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        myGather.CompanyIdMember = _studio.EntitySelector.EntityKeys[entityDimesion1].ToString();
                        myGather.CompanyNameMember = _studio.EntitySelector.EntityTitle;
                        myGather.FormCodeMember = _studio.FormSelector.ActiveFormDefine.Code;
                        myGather.DataAreaCodeMember = _studio.Services.DataAreaCode;
                        myGather.Studio = _studio;
                        myGather.ShowSelFormulaSchemeForm();
                        // A cancelled scheme selection, or a non-grid editor, skips the reload.
                        if (myGather.IsCancel)
                        {
                            break;
                        }
                        if (grid == null)
                        {
                            break;
                        }
                        ((CsPFSToolBarBase)_studio.Services.ToolBarEx).Command("DataInupt_Refresh");
                        FormEditor.LoadData();
                        return true;
                    }

                // Financial drill-down: each distinct positive data link id of the selection
                // becomes one ShowItem that carries only that id.
                case "DataInupt_Cwsjct":
                    {
                        Dictionary<string, List<ShowItem>> selectedItems = new Dictionary<string, List<ShowItem>>();
                        ICellInfo[] floatCells = FormEditor.GetSelectCellInfos();

                        if (floatCells == null || floatCells.Length == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格");
                            break;
                        }
                        for (int i = 0; i < floatCells.Length; i++)
                        {

                            if (floatCells[i].ParaInfo != null && floatCells[i].ParaInfo.DataLinkId > 0)
                            {
                                ShowItem item = new ShowItem();
                                List<ShowItem> value = new List<ShowItem>();
                                item.DataLinkId = floatCells[i].ParaInfo.DataLinkId;
                                if (!selectedItems.ContainsKey(floatCells[i].ParaInfo.DataLinkId.ToString()))
                                {
                                    value.Add(item);
                                    selectedItems.Add(floatCells[i].ParaInfo.DataLinkId.ToString(), value);
                                }
                            }
                        }
                        if (selectedItems.Count == 0)
                        {
                            CommonMsgDlg.MsgDlg("请选择有效的单元格");
                            break;
                        }
                        CaltaFen.ROL.CS.CWExtraction.PenetrateQuery.PenetrateQuery form = new CaltaFen.ROL.CS.CWExtraction.PenetrateQuery.PenetrateQuery();
                        string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                        if (String.IsNullOrEmpty(entityDimesion))
                        {
                            CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                            return false;
                        }
                        form.EntityKeyMember = _studio.EntitySelector.EntityKeys[entityDimesion].ToString();
                        form.TaskIdMember = _studio.FormSelector.ActiveFormDefine.TaskId;
                        form.PeriodMember = _studio.Services.WorkPeriod;
                        form.DataAreaCodeMember = _studio.Services.DataAreaCode;
                        form.FormIdMember = _studio.FormSelector.ActiveFormDefine.ID;
                        form.IsUsedByEFDC = true;
                        form.GatherData = selectedItems;
                        _studio.Services.OpenWindow(form, "财务数据穿透", FormBorderStyle.Sizable);
                        break;
                    }

                // Amount conversion: the condition chosen in the dialog is stored as
                // UserData["MeasureConvert"], and the editor reloads.
                case "DataInupt_AmountConversion":
                    MeasureConversion.MeasureConversion mc = new MeasureConversion.MeasureConversion();
                    if (_studio.Services.OpenWindow(mc, "金额转换", FormBorderStyle.FixedSingle) != DialogResult.OK)
                    {
                        break;
                    }
                    _studio.Services.UserData["MeasureConvert"] = mc.Condition;
                    FormEditor.LoadData();
                    return true;

                // Data tracing for the selection: distinct positive data link ids are collected as
                // keys with null values. If InitSelectedFields returns false, the window is not
                // opened.
                case "DataBrowse_TrackData":
                    TrackDataCtrl trackAnalyze = new TrackDataCtrl();
                    string dimensionName = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
                    if (String.IsNullOrEmpty(dimensionName))
                    {
                        CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                        return false;
                    }
                    trackAnalyze.EntityKey = _studio.EntitySelector.EntityKeys[dimensionName].ToString();
                    trackAnalyze.TaskId = _studio.Services.WorkingTaskId;
                    trackAnalyze.Period = _studio.Services.WorkPeriod;
                    trackAnalyze.DataAreaCode = _studio.Services.DataAreaCode;

                    var selectedCells = FormEditor.GetSelectCellInfos();
                    var selectedDatalink = new Dictionary<int, string>();
                    if (selectedCells == null || selectedCells.Length == 0)
                    {
                        CommonMsgDlg.MsgDlg("请选择有效的单元格");
                        break;
                    }

                    for (int i = 0; i < selectedCells.Length; i++)
                    {
                        if (selectedCells[i].ParaInfo != null && selectedCells[i].ParaInfo.DataLinkId > 0)
                        {
                            ShowItem item = new ShowItem();
                            item.DataLinkId = selectedCells[i].ParaInfo.DataLinkId;

                            if (!selectedDatalink.ContainsKey(selectedCells[i].ParaInfo.DataLinkId))
                            {
                                selectedDatalink.Add(selectedCells[i].ParaInfo.DataLinkId, null);
                            }
                        }
                    }

                    if (selectedDatalink.Count == 0)
                    {
                        CommonMsgDlg.MsgDlg("请选择有效的单元格");
                        break;
                    }

                    trackAnalyze.SelectedDataLinks = selectedDatalink;
                    if (!trackAnalyze.InitSelectedFields())
                    {
                        break;
                    }

                    _studio.Services.OpenWindow(trackAnalyze, "数据追溯", FormBorderStyle.Sizable);
                    break;

                case "DataInput_Upload_SubCheck":
                    _studio.Services.ToolBarEx.Command();
                    break;

                // All three synchronisation variants are handled by Command().
                case "MSDSynDataSelf":
                case "MSDSynDataChilds":
                case "MSDSynDataAllChilds":
                    {
                        _studio.Services.ToolBarEx.Command();
                        break;
                    }
                case "MSDSynDataView":
                    {
                        SynchronizationHistoryForm frm = new SynchronizationHistoryForm();
                        _studio.Services.OpenWindow(frm, "查看同步历史信息", FormBorderStyle.FixedSingle);
                        break;
                    }
                // Adding a multi-dimension option first clears every select-style dimension
                // control on the toolbar, both its text and its selection. It then runs Command()
                // and reloads.
                case "DataInput_MultiDim_AddOption":
                    {
                        if (_studio.FormSelector == null || !(_studio.FormSelector is CsFormSelector))
                        {
                            CommonMsgDlg.WarnDlg("提示", "获取维度信息失败。");
                            return false;
                        }
                        var fsTmp = (CsFormSelector)_studio.FormSelector;
                        CsPFSToolBarBase cspfsToolbar = _studio.ToolBar as CsPFSToolBarBase;
                        if (cspfsToolbar != null && fsTmp.MultiDimSet != null && fsTmp.MultiDimSet.Count > 0)
                        {
                            List<MultiDimItem> multiDimSet = fsTmp.MultiDimSet;
                            foreach (MultiDimItem dim in multiDimSet)
                            {
                                string itemName = "DataInput_MultiDim_" + dim.DimCode;
                                ToolStripItem tsi = cspfsToolbar.GetToolStripItemByName(itemName);
                                ToolItem it = cspfsToolbar.GetToolItemByName(itemName);
                                // Item names are "DataInput_MultiDim_" plus DimCode. Only items
                                // whose Style is "select" are reset, and their host must be a
                                // ToolStripControlHost holding a ToolItemSelect.
                                if (it.Style == "select")
                                {
                                    ToolItemSelect cmb = (ToolItemSelect)((ToolStripControlHost)tsi).Control;
                                    cmb.Text = string.Empty;
                                    cmb.Combox.SelectedIndex = -1;
                                }
                            }
                        }
                        _studio.Services.ToolBarEx.Command();
                        FormEditor.LoadData();
                        break;
                    }
                case "DataInput_MultiDim_DelOption":
                    {
                        // Deletion is refused while amount conversion is active. The value is
                        // parsed from its string form, so only text that parses as true blocks it.
                        if (_studio.Services.UserData.ContainsKey("AmountConverted") && _studio.Services.UserData["AmountConverted"] != null)
                        {
                            bool amountConverted;
                            if (bool.TryParse(_studio.Services.UserData["AmountConverted"].ToString(), out amountConverted))
                            {
                                if (amountConverted)
                                {
                                    CommonMsgDlg.WarnDlg("提示", "金额转换时不能删除表单数据。");
                                    return false;
                                }
                            }
                        }
                        if (_studio.FormSelector == null || !(_studio.FormSelector is CsFormSelector))
                        {
                            CommonMsgDlg.WarnDlg("提示", "获取维度信息失败。");
                            return false;
                        }
                        var fsTmp = (CsFormSelector)_studio.FormSelector;
                        StringBuilder sb = new StringBuilder();
                        // The confirmation text lists each dimension that has a value as "[name
                        // title]", using the value when no title exists. DimName "Region" with
                        // title "North" gives "[Region North]".
                        if (fsTmp.MultiDimSet != null && fsTmp.MultiDimSet.Count > 0)
                        {
                            List<MultiDimItem> multiDimSet = fsTmp.MultiDimSet;
                            foreach (MultiDimItem dim in multiDimSet)
                            {
                                if (dim != null && !string.IsNullOrEmpty(dim.DimValue))
                                {
                                    string dimName = string.IsNullOrEmpty(dim.DimTitle) ? dim.DimValue : dim.DimTitle;
                                    sb.AppendFormat(@"[{0} {1}]", dim.DimName, dimName);
                                }
                            }
                        }
                        // No dimension with a value means nothing is selected, so the deletion is
                        // refused.
                        if (string.IsNullOrEmpty(sb.ToString()))
                        {
                            CommonMsgDlg.WarnDlg("提示", "请先选择维度再删除。");
                            return false;
                        }
                        string msg = string.Format(@"确实要删除{0}的数据吗？", sb);
                        if (CommonMsgDlg.YesNoDlg(msg) != DialogResult.Yes)
                        {
                            break;
                        }
                        // DelMultiDimOption is set in UserData before the delete runs through
                        // DeleteFormData.
                        _studio.Services.UserData["DelMultiDimOption"] = true;
                        return DeleteFormData();
                    }
                // Names not listed above are matched by substring: formula-scheme calculation,
                // formula-scheme check, and per-dimension select items.
                default:
                    #region 默认处理
                    //公式方案
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Scheme calculation asks for confirmation, runs Command() under the wait
                        // indicator, reloads, and returns true.
                        if (name.Contains("DataInput_Fml_Calc_")
                             && CommonMsgDlg.YesNoDlg("确认要执行对此公式方案的全部运算吗？") == DialogResult.Yes)
                        {
                            try
                            {
                                Application.DoEvents();
                                ShowGIFProc.Start("", "数据运算中，请稍候");
                                _studio.Services.ToolBarEx.Command();
                                FormEditor.LoadData();
                            }
                            finally
                            {
                                UIControl ui = _studio == null ? null : _studio as UIControl;
                                if (ui != null && ui.ParentForm != null)
                                {
                                    ui.ParentForm.Activate();
                                }
                                ShowGIFProc.End();
                            }
                            return true;
                        }
                        else if (name.Contains("DataInput_Fml_Check_") && CommonMsgDlg.YesNoDlg("确认要执行对此公式方案的全部审核吗？") == DialogResult.Yes)
                        {
                            // Scheme checking runs Command() under the wait indicator without a
                            // reload, then reaches the trailing toolbar refresh.
                            try
                            {
                                Application.DoEvents();
                                ShowGIFProc.Start("", "数据审核中，请稍候");
                                _studio.Services.ToolBarEx.Command();
                            }
                            finally
                            {
                                UIControl ui = _studio == null ? null : _studio as UIControl;
                                if (ui != null && ui.ParentForm != null)
                                {
                                    ui.ParentForm.Activate();
                                }
                                ShowGIFProc.End();
                            }
                        }
                        else if (name.Contains("DataInput_MultiDim_"))
                        {
                            // Choosing a value in a per-dimension select runs Command() and
                            // reloads the form.
                            _studio.Services.ToolBarEx.Command();
                            FormEditor.LoadData();
                            return true;
                        }
                    }
                    #endregion
                    break;
            }

            // DataInupt_Close skips the toolbar refresh; its host form may already have been
            // closed.
            if (!"DataInupt_Close".Equals(name))
            {
                UpdateToolBarItemState();
            }
            // Every branch that ends with break returns true here. Only explicit return statements
            // report false.
            return true;
        }

        /// <summary>
        /// True only when UserData["CurFormIsEmpty"] is a Dictionary&lt;int, bool&gt; holding true
        /// for the active form id. A missing key, a value of another type, or a missing form entry
        /// all give false, so the copy command asks for confirmation.
        /// </summary>
        private bool IsCurrentFormEmpty()
        {
            object obj;
            _studio.Services.UserData.TryGetValue("CurFormIsEmpty", out obj);
            Dictionary<int, bool> dic = obj as Dictionary<int, bool>;
            if (dic!=null && dic.ContainsKey(_studio.FormSelector.ActiveFormId) && dic[_studio.FormSelector.ActiveFormId])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 确认删除表单数据
        /// </summary>
        /// <returns></returns>
        private bool DeleteFormData()
        {
            // Deletion goes through SaveData with IsDeleteForm set. IsAlert is set for the
            // duration, as for a plain save.
            FormEditor.IsAlert = true;
            FormEditor.IsDeleteForm = true;

            try
            {
                FormEditor.SaveData();
            }
            catch (Exception err)
            {
                // An exception shows a warning and returns false.
                CommonMsgDlg.WarnDlg("删除出错：" + err.Message);
                return false;
            }
            FormEditor.IsAlert = false;
            FormEditor.IsDeleteForm = false;
            FormEditorCtrlBase fec = FormEditor as FormEditorCtrlBase;
            if (fec != null && !string.IsNullOrEmpty(fec.AlertMessage))
            {
                // Success is recognised by "删除成功" in the alert text: the message is shown,
                // cleared, and data reloaded. Any other text is shown as a warning. With no text
                // at all, false is returned without a dialog.
                if (fec.AlertMessage.IndexOf("删除成功") > -1)
                {
                    CommonMsgDlg.MsgDlg(fec.AlertMessage);
                    fec.AlertMessage = "";
                    FormEditor.LoadData();
                    return true;
                }
                CommonMsgDlg.WarnDlg(fec.AlertMessage);
                fec.AlertMessage = "";
            }
            return false;
        }

        /// <summary>
        /// 点击按钮-弹出批注框
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private DialogResult PopupAnnotationFrm(string type)
        {
            // Collects the to-do forms of the current work and opens the annotation dialog for the
            // given operation name, returning its result.
            DialogResult dr;
            CsFormSelector cfs = (CsFormSelector)_studio.FormSelector;
            Dictionary<int, string> lst = GetAllForms(cfs.FormGroupItem);
            AnnotationForm annotationfrom = new AnnotationForm();
            annotationfrom._lst = lst;
            annotationfrom.OperateName = type;
            annotationfrom.CurrentWorkInfo = _studio.Services.CurrentWork;

            dr = _studio.Services.OpenWindow(annotationfrom, "填写批注", FormBorderStyle.FixedSingle);

            return dr;
        }

        /// <summary>
        /// 递归获取当前期的所有表
        /// </summary>
        /// <param name="groupItems"></param>
        /// <returns></returns>
        private Dictionary<int, string> GetAllForms(CaltaFen.ROL.UI.DataInput.FormSelector.FormGroupItem[] groupItems)
        {
            // A null or empty group array returns null rather than an empty map, and the
            // annotation dialog then receives null.
            Dictionary<int, string> lst = new Dictionary<int, string>();
            if (groupItems == null || groupItems.Length == 0)
            {
                return null;
            }
            // Groups titled "待办事项" contribute those of their forms that appear in the current work
            // items. A form id appearing twice would make Dictionary.Add throw.
            for (int i = 0; i < groupItems.Length; i++)
            {
                //待办事项
                if (groupItems[i].Title == "待办事项")
                {
                    for (int j = 0; j < groupItems[i].Forms.Length; j++)
                    {
                        if (IsFormInWork(groupItems[i].Forms[j].FormId))
                        {
                            lst.Add(groupItems[i].Forms[j].FormId, groupItems[i].Forms[j].Title);
                        }
                    }
                }
                if (groupItems[i].Groups != null && groupItems[i].Groups.Length > 0)
                {
                    GetAllForms(groupItems[i].Groups);
                }
            }
            return lst;
        }

        /// <summary>
        /// 指标是否在工作流任务中
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private bool IsFormInWork(int formId)
        {
            // Linear scan of CurrentWork.Works for a matching form id; stops at the first match.
            bool reValue = false;
            foreach (WorkItemData workItemData in _studio.Services.CurrentWork.Works)
            {
                if (formId == workItemData.FormId)
                {
                    reValue = true;
                    break;
                }
            }
            return reValue;
        }

        /// <summary>
        /// 点击按钮-弹出批注框
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private DialogResult PopupAnnotationFrm(string type, Dictionary<int, string> forms)
        {
            // Overload used after form selection, so the dialog receives exactly the forms the
            // user picked.
            AnnotationForm annotationfrom = new AnnotationForm();
            annotationfrom._lst = forms;
            annotationfrom.OperateName = type;
            annotationfrom.CurrentWorkInfo = _studio.Services.CurrentWork;
            return _studio.Services.OpenWindow(annotationfrom, "填写批注", FormBorderStyle.FixedSingle);
        }

        /// <summary>
        /// 点击按钮-弹出提示框
        /// </summary>
        /// <param name="type"></param>
        private DialogResult PopupFormSelectFrm(string type)
        {
            // Shows the workflow form picker over the selector's group tree. OK continues to the
            // annotation for the picked forms; any other result returns Cancel.
            CsFormSelector cfs = (CsFormSelector)_studio.FormSelector;
            CaltaFen.ROL.UI.DataInput.FormSelector.FormGroupItem[] FormItems = cfs.FormGroupItem;
            WorklowFormSelected annotationfrom = new WorklowFormSelected(FormItems, type, _studio.Services.CurrentWork);
            if (DialogResult.OK == _studio.Services.OpenWindow(annotationfrom, "表单选择", FormBorderStyle.FixedSingle))
            {
                Dictionary<int, string> forms = annotationfrom.SelectedForms;
                return PopupAnnotationFrm(type, forms);
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// 点击按钮-弹出批注框
        /// </summary>
        /// <param name="type"></param>
        private void PopuopCommentFrm(string type)
        {
            // The comment dialog is bound to the active form's work item and loads the existing
            // comment through GetCommet before it is shown.
            CommentFrom annotationfrom = new CommentFrom();
            WorkItemData workItemData = _studio.Services.CurrentWork.FindWorkItemDataByFormId(_studio.FormSelector.ActiveFormId);
            annotationfrom.OperateName = type;
            annotationfrom.CurrentWorkItem = workItemData;
            annotationfrom.CurrentWork = _studio.Services.CurrentWork;
            annotationfrom.SetParentWindow((IWindow)_studio);
            annotationfrom.ActiveFormId = _studio.FormSelector.ActiveFormId;
            annotationfrom.GetCommet();
            _studio.Services.OpenWindow(annotationfrom, "填写批注", FormBorderStyle.FixedSingle);
        }

        /// <summary>
        /// Initialises a NodeGatherCtrl entity tree for the working task, period and area. Its
        /// default path is the current entity's key data from the entity cache. An empty dimension
        /// name shows a message and leaves the tree uninitialised.
        /// </summary>
        private void NodeGatherDelegate(CaltaFen.ROL.Client.EntityTree.EntityTree tree)
        {
            int task = _studio.Services.WorkingTaskId;
            string period = _studio.Services.WorkPeriod;
            string dataArea = _studio.Services.DataAreaCode;
            string entityDimesion = CacheMgr.PeriodCache.GetDimensionNameOfEntity(_studio.Services.WorkingTaskId);
            if (String.IsNullOrEmpty(entityDimesion))
            {
                CommonMsgDlg.MsgDlg("获取维度名失败，请重新尝试。");
                return;
            }
            var listEntits = CacheMgr.EntityCache.QueryItemsByEntityKeys(new string[] { _studio.EntitySelector.EntityKeys[entityDimesion].ToString() });
            string defaultPath = string.Empty;
            if (listEntits != null && listEntits.Count > 0)
            {
                // Only the first matching cache item is used; when there is no match, the default
                // path stays empty.
                defaultPath = listEntits[0].EntityKeyData;
            }
            tree.UserTreeMember.TreeControlBase.DefaultPathString = defaultPath;
            tree.Init(task, period, dataArea);
        }

        /// <summary>
        /// Handler for the button-config reset: reapplies the toolbar configuration, then
        /// recomputes item states.
        /// </summary>
        private void UpdateToolBarItemState(object sender, EventArgs e)
        {
            (_studio.ToolBar as CsPFSToolBarBase).UpdateItemAfterButtonClick();
            UpdateToolBarItemState();
        }

        /// <summary>
        /// 修改ToolBar按钮
        /// </summary>
        private void UpdateToolBarItemState()
        {
            // Recomputes most toolbar item states from the editor type, the selection and the
            // UserData flags. Any exception is caught and ignored, so items updated before it keep
            // their new state and the rest keep their old one.
            try
            {

                // The attachment editor and the grid editor are handled separately. Any other
                // editor returns before grid items are touched.
                bool isFormGridEditorType = FormEditor is FormGridEditorCtrl;
                bool isAttachButtonType = FormEditor is FormAttachEditorCtrl;




                #region "基本状态判断"
                //是否已经提交了，如提交，则需要禁止写数据了。
                object outObj;
                bool isUploaded = false;
                if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("IsUploaded", out outObj))
                {
                    isUploaded = Convert.ToBoolean(outObj);
                }

                bool isCanWrite = false;
                if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("IsTaskCanWrite", out outObj))
                {
                    isCanWrite = Convert.ToBoolean(outObj);
                }


                // With the attachment editor, upload and delete are disabled when the data is
                // uploaded or the task is not writable; a missing IsTaskCanWrite counts as not
                // writable. Neither button is re-enabled here, and view-formula is switched off.
                if (isAttachButtonType)
                {
                    //编辑权限判断
                    if (isUploaded || !isCanWrite)
                    {
                        _studio.ToolBar.UpdateItemState("file_delete", true, false);
                        _studio.ToolBar.UpdateItemState("file_upload", true, false);
                    }
                    _studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", false, false);
                    return;
                }




                //是否存在相关数据(浮动区域是否有数据)
                bool haveValues = isFormGridEditorType && (FormEditor as FormGridEditorCtrl).GridEditor.FormData != null && (FormEditor as FormGridEditorCtrl).GridEditor.FormData.Fload.Count > 0;

                // View-formula is available only while the cursor is on a cell with a positive
                // data link.
                bool curReg = isFormGridEditorType && FormEditor.CurrentDataLink > 0;
                if (!(FormEditor is FormGridEditorCtrl))
                {
                    return;
                }
                //当前选中的区域是否为浮动区域
                bool haveFloat = (FormEditor as FormGridEditorCtrl).HasSeletFloat;

                // Card input follows the editor's own HasCardInputForm.
                bool haveCardInputForm = (FormEditor as FormGridEditorCtrl).HasCardInputForm;

                //数据是否有修改
                bool dataModifed = FormEditor.DataModified;



                //报表是否有金额转换
                bool convertted = false;
                if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("AmountConverted", out outObj))
                {
                    convertted = Convert.ToBoolean(outObj);
                }

                //是否是查看历史版本
                bool viewHistoryVersion = false;
                if (_studio.Services.UserData != null && _studio.Services.UserData.TryGetValue("VersionId", out outObj) && outObj != null)
                {
                    if (outObj.ToString().Split(',')[1] != "-10000")
                    {
                        viewHistoryVersion = true;
                    }
                }
                // Same writability rule as CheckCanModify, without IgnoreFormReadOnly.
                _studio.Services.UserData.TryGetValue("Form_WorkFlow_DataWritable", out outObj);
                bool formWriteble;
                if (outObj != null)
                {
                    bool newWriteble = Convert.ToBoolean(outObj);
                    formWriteble = convertted || viewHistoryVersion ? false : newWriteble;
                }
                else
                {
                    formWriteble = convertted || viewHistoryVersion ? false : (formEditor.DataWritable && !isUploaded);
                }
                #endregion

                // UpdateItemState takes two flags; for card input, both follow haveCardInputForm.
                _studio.ToolBar.UpdateItemState("DataInput_CardInput", haveCardInputForm, haveCardInputForm);


                #region 录入设置
                _studio.ToolBar.UpdateItemState("DataInput_LockTitle", isFormGridEditorType, isFormGridEditorType);
                _studio.ToolBar.UpdateItemState("DataInput_EnterDirection", isFormGridEditorType, isFormGridEditorType);
                // Insert buttons need a selected float region, and are enabled only when the form
                // is writable and no historical version is shown. A writable form with a float
                // region selected and a VersionId second part of "-10000" enables them.
                _studio.ToolBar.UpdateItemState("DataInput_BeforInsert", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert10", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert15", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert20", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert50", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert100", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsert200", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_AfterInsertAny", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);

                _studio.ToolBar.UpdateItemState("DataInupt_Refresh", true, true);
                // Save is offered for grid editors and enabled only while data is modified.
                _studio.ToolBar.UpdateItemState("DataInupt_Save", isFormGridEditorType, isFormGridEditorType && dataModifed);
                _studio.ToolBar.UpdateItemState("DataInput_delete", haveFloat, formWriteble && haveFloat && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_deleteAll", isFormGridEditorType, formWriteble && isFormGridEditorType && !viewHistoryVersion);
                CsFormSelector fstmp = _studio.FormSelector as CsFormSelector;
                // Forms with a multi-dimension selection always get delete-all turned off here.
                if(fstmp!=null&&fstmp.MultiDimSet!=null&&fstmp.MultiDimSet.Count>0)
                {
                    _studio.ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
                }
                // Sort, filter and total need a selected float region and no unsaved edits, the
                // same conditions their click branches check.
                _studio.ToolBar.UpdateItemState("DataInupt_Sort", haveFloat, haveFloat && !dataModifed);
                _studio.ToolBar.UpdateItemState("DataInupt_Filter", haveFloat, haveFloat && !dataModifed);
                _studio.ToolBar.UpdateItemState("DataInupt_Total", haveFloat, haveFloat && !dataModifed);
                #endregion

                #region 公式运算和审核
                // Calculation needs a writable, unmodified grid that is not showing a historical
                // version. Checking drops the writability requirement.
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", isFormGridEditorType, formWriteble && isFormGridEditorType && !dataModifed && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", isFormGridEditorType, formWriteble && isFormGridEditorType && !dataModifed && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CheckAll", isFormGridEditorType, isFormGridEditorType && !dataModifed && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CheckForm", isFormGridEditorType, isFormGridEditorType && !dataModifed && !viewHistoryVersion);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", isFormGridEditorType, curReg);
                #endregion

                #region 打印
                // Printing and batch printing need a grid editor with no unsaved edits.
                _studio.ToolBar.UpdateItemState("print_print", isFormGridEditorType, isFormGridEditorType && !dataModifed);
                _studio.ToolBar.UpdateItemState("DataInput_PrintAll", isFormGridEditorType, isFormGridEditorType && !dataModifed);
                #endregion

                //图形
                _studio.ToolBar.UpdateItemState("DataInupt_Graph", isFormGridEditorType, isFormGridEditorType);

                _studio.ToolBar.UpdateItemState("DataInput_CellCode", isFormGridEditorType, isFormGridEditorType);
                //判断当前选中的实体是否有子节点
                bool hasChild = true;
                // hasChild defaults to true when the entity selector is not a CsEntitySelectBase.
                CsEntitySelectBase entityTmp = _studio.EntitySelector as CsEntitySelectBase;
                if (entityTmp != null)
                {
                    hasChild = entityTmp.HasChild;
                }
                _studio.ToolBar.UpdateItemState("databrowse_gather", isFormGridEditorType, isFormGridEditorType);
                _studio.ToolBar.UpdateItemState("databrowse_history", isFormGridEditorType, isFormGridEditorType);
                // Summary detail is disabled for entities without children, while history detail
                // stays available.
                if (isFormGridEditorType && !hasChild)
                {
                    _studio.ToolBar.UpdateItemState("databrowse_gather", true, false);
                }

                // The four gather buttons are enabled only for a writable, unmodified grid whose
                // entity has children; an unmodified, writable grid of a leaf entity gets all four
                // disabled. Copy-from-children is only ever disabled here, never enabled.
                bool buttonGatherState = !formWriteble || !isFormGridEditorType || dataModifed ? false : hasChild;
                if (!buttonGatherState)
                {
                    _studio.ToolBar.UpdateItemState("DataInput_CopyChildenData", isFormGridEditorType, false);
                }
                _studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", isFormGridEditorType, !formWriteble || !isFormGridEditorType || dataModifed ? false : hasChild);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", isFormGridEditorType, !formWriteble || !isFormGridEditorType || dataModifed ? false : hasChild);
                _studio.ToolBar.UpdateItemState("DataInput_Gather_Children", isFormGridEditorType, !formWriteble || !isFormGridEditorType || dataModifed ? false : hasChild);
                _studio.ToolBar.UpdateItemState("DataInput_Gather_Children_All", isFormGridEditorType, !formWriteble || !isFormGridEditorType || dataModifed ? false : hasChild);
                // Financial pickup and drill-down need a writable grid.
                _studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", isFormGridEditorType, !formWriteble ? false : isFormGridEditorType);
                _studio.ToolBar.UpdateItemState("DataInupt_Cwsjct", isFormGridEditorType, !formWriteble ? false : isFormGridEditorType);

                // The go-to-region combo is visible only while the grid holds float data.
                if (_cmbGo2Region != null)
                {
                    _cmbGo2Region.Visible = haveValues;
                }
                object formState;
                _studio.Services.UserData.TryGetValue("UploadFormState", out formState);
                // With workflow support, data administrators and users whose current work contains
                // the active form get calculation, pickup and delete-all states from IsDataAdmin
                // or CanEdit. These override the values set above.
                if (_studio.Services.IsSupportWorkflow)
                {
                    WorkItemsInfo workInfo = _studio.Services.CurrentWork;
                    WorkItemData formworkInfo = null;
                    if (workInfo != null)
                    {
                        formworkInfo = workInfo.FindWorkItemDataByFormId(_studio.FormSelector.ActiveFormId);
                    }

                    //当前表单是否在工作流任务里
                    if (_studio.Services.IsDataAdmin || formworkInfo != null)
                    {
                        //更新工作流待办事项菜单状态.

                        //根据当前是否数据管理员组，公式运算按钮显示
                        _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", _studio.Services.IsDataAdmin || workInfo.CanEdit, _studio.Services.IsDataAdmin || workInfo.CanEdit);
                        _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", _studio.Services.IsDataAdmin || workInfo.CanEdit, _studio.Services.IsDataAdmin || workInfo.CanEdit);


                        _studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", _studio.Services.IsDataAdmin || workInfo.CanEdit, _studio.Services.IsDataAdmin || workInfo.CanEdit);
                        _studio.ToolBar.UpdateItemState("DataInupt_Pickup", _studio.Services.IsDataAdmin || workInfo.CanEdit, _studio.Services.IsDataAdmin || workInfo.CanEdit);
                        _studio.ToolBar.UpdateItemState("DataInput_deleteAll", _studio.Services.IsDataAdmin || workInfo.CanEdit, _studio.Services.IsDataAdmin || workInfo.CanEdit);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 是否按列插入数据
        /// </summary>
        /// <param name="isColFloat"></param>
        private void SetInserRecTollBarTitle(bool isColFloat)
        {
            // Captions of the insert items follow the float orientation; column floats, for
            // example, show "后插10列".
            string rowOrCol = isColFloat ? "列" : "行";
            _studio.ToolBar.UpdateItemTitle("DataInput_BeforInsert", "前插1" + rowOrCol);
            _studio.ToolBar.UpdateItemTitle("DataInput_AfterInsert", "后插1" + rowOrCol);
            _studio.ToolBar.UpdateItemTitle("DataInput_AfterInsert10", "后插10" + rowOrCol);
            _studio.ToolBar.UpdateItemTitle("DataInput_AfterInsertAny", "后插指定" + rowOrCol);
            // The Tag of the BeforInsert item may hold the split button that groups the insert
            // items. Its text becomes "插" plus row or column, and its tooltip swaps 列 (or else 行)
            // for the new word, so "插入行" becomes "插入列" for column floats.
            CsPFSToolBarBase cspfsToolbar = _studio.ToolBar as CsPFSToolBarBase;
            if (cspfsToolbar != null)
            {
                ToolStripItem item = cspfsToolbar.GetToolStripItemByName("DataInput_BeforInsert");
                if (item != null)
                {
                    if (item.Tag != null)
                    {
                        ToolStripSplitButton split = item.Tag as ToolStripSplitButton;
                        if (split != null)
                        {
                            split.Text = "插" + rowOrCol;
                            string toolTipsText = split.ToolTipText;
                            if (toolTipsText.Contains("列"))
                            {
                                toolTipsText = toolTipsText.Replace("列", rowOrCol);
                            }
                            else if (toolTipsText.Contains("行"))
                            {
                                toolTipsText = toolTipsText.Replace("行", rowOrCol);
                            }
                            split.ToolTipText = toolTipsText;
                        }
                    }
                }
            }
        }
    }
}

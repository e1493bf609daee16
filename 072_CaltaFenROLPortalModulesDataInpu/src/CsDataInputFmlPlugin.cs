/*
 * Adds formula calculation, formula checking, grade-warning checks, node gathering, child-data
 * copying and data-version viewing to the data-input studio. PlugIn reads the task's formula
 * schemes, builds the toolbar items and records each calculate or check item's action and scheme
 * in _buttonClickParams; it then registers message listeners and editor and selector hooks. A
 * click goes to RunFormulas, RunWarnningFormulas or a gather, copy or version handler, which
 * prepares an IFormulaRunner and executes it over the selected entity keys. While a check runs,
 * the runner calls back into LogCheckError through ICheckErrorProcessor. That callback fills the
 * _errorCache buckets keyed by form and formula order, updates the error and submit counters and
 * buffers the error rows to be persisted. CheckFinished or CheckBeforeUploadFinished then writes
 * those buffers and pushes the cached errors to the info viewer, so every run resets and pre-seeds
 * _errorCache before Execute.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Data;

using System.Web;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.period;
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression.Functions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.New;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.FormSelector;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel;
using CaltaFen.ROL.UI.Upload;
using CaltaFen.ROL.UI.EntitySelector;
using CaltaFen.ROL.UI.Common.DataMultiVer;


using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Workflow.Report.Check;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin
{
    /// <summary> 任务管理模块中的试算汇总处理方法 </summary>
    public partial class CsDataInputFmlPlugin : IPlugin,ICheckErrorProcessor
    {
        #region 类成员
        /// <summary>
        /// Maps a toolbar item name to the action and scheme it runs. RunFormulas and
        /// RunWarnningFormulas find the clicked item here by name, and RefreshButtonState scans its
        /// keys for calculate items. Names of the per-scheme items are built from the current
        /// Count, which keeps each key unique because entries are only added.
        /// </summary>
        private readonly Dictionary<string, FmlButtonParam> _buttonClickParams = new Dictionary<string, FmlButtonParam>();
        /// <summary>
        /// Check results of the current run. The outer key is a form id, with 0 holding cross-form
        /// formulas. The inner SortedList is keyed by formula order string, so CheckErrorToPage
        /// lists errors grouped by form and then by formula order. Each run must seed its forms,
        /// including the SystemFormulaTag bucket, before the runner executes.
        /// </summary>
        private Dictionary<int, SortedList<string, List<CheckErrorData>>> _errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
        /// <summary>
        /// Maps the title of each readable formula scheme to its id. OnCheckBeforeUpload uses it to
        /// turn configured formula names into scheme ids. Dictionary.Add throws if two readable
        /// schemes share a title.
        /// </summary>
        private Dictionary<String, Int32> _formulaDic = new Dictionary<String, Int32>();

        #region Fields ...

        /// <summary>
        /// Prefix of the calculate item names. With "CalcAll" appended it gives the same
        /// "DataInput_Fml_CalcAll" name that other methods spell out in full.
        /// </summary>
        public const string ButtonNamePrefix = "DataInput_Fml_";

        /// <summary>
        /// Set in PlugIn from the studio passed in. Nearly every handler reads toolbar, selector,
        /// editor and service state through it.
        /// </summary>
        private IPluggableFormStudioNew _studio;
        private IContext _context;
        private int _taskId;
        /// <summary>
        /// The first readable scheme marked AutoExecute, or 0 when there is none. A value of 0 or
        /// less suppresses the calculate, check and view-formula items and makes DataLoad,
        /// OnDataSaveCheck and OnCheckBeforeUpload do nothing.
        /// </summary>
        private int _defaultSchemeId;
        /// <summary>
        /// Cell colour that DataLoad gives auto-calculated data links that carry no active warning.
        /// </summary>
        private string _autoCalcColor;
        private IDataAssist _dataAssist;

        /// <summary>
        /// Created lazily by DataLoad or ShowRelatedFormulas, and only when
        /// EfdcSysOption.EfdcHttpUrl is set. Its ExtractionContext is refreshed before each use.
        /// </summary>
        private IExtraction cwExtractionApi;

        /// <summary>
        /// Data area captured in PlugIn and passed to every runner's Prepare call and to the gather
        /// condition.
        /// </summary>
        private string _dataAreaCode;

        /// <summary>
        /// Bucket key under which system formulas are grouped in _errorCache. Each seeded form
        /// starts with an empty list under this key.
        /// </summary>
        private const string SystemFormulaTag = "-1";
        #endregion

        #region 预警
        /// <summary>
        /// Maps a data link id to the warning level recorded for it during a warning run. DataLoad
        /// resets it and then reads it so that it does not paint the auto-calc colour over a cell
        /// that has a non-zero warning level.
        /// </summary>
        private IDictionary<int, int> WarningDataLinks = new Dictionary<int, int>();
        #endregion

        #region 下层报送审核和审核信息查看

        /// <summary>
        /// True only after OnCompareDataVersion; OnViewDataVersion and BeforeEntitySelect set it
        /// back to false. OnReloadFieldData forwards a reload message only while it is true.
        /// </summary>
        private bool _isCompareDataVersion = false;

        //综合分析定义，如果不为空，表示该表单启用了综合分析功能
        private FormAnalDefine _formAnalDefine;
        #endregion

        #region 预警相关
        /// <summary> 汇总的异常信息 </summary>
        private string ExceptionStr = string.Empty;
        /// <summary>
        /// True only while DataLoad runs the warning check. It lets RunWarnningFormulas run without
        /// a toolbar parameter and skip messages and CheckFinished. It also makes LogCheckError
        /// return once it has coloured the cells.
        /// </summary>
        private bool _isLoadCheck = false;
        #endregion
        #region 审核
        /// <summary>
        /// Chooses the cell-colouring path in LogCheckError and the warning or error wording of the
        /// explanation button in AppendErrorExplain.
        /// </summary>
        private bool _isWarnning = false;
        #endregion
        private bool HasException = false;
        /// <summary>
        /// Collects the warning info of each failed warning expression. It is recreated before each
        /// warning run, and LogCheckError clears it after each call.
        /// </summary>
        private GradeWarningResults _gradWarnningResults;
        private int _lastFormId;
        /// <summary>
        /// Set only around CheckFinished in OnDataSaveCheck, so that a check after saving renders
        /// its results without the completion messages.
        /// </summary>
        private bool _isDataSaveCheck = false;

        /// <summary>
        /// Error rows waiting to be persisted. LogCheckError adds to it only while CheckDataAccess
        /// is set and flushes it once it holds more than 30 rows; CheckFinished flushes the rest.
        /// </summary>
        private IList<ICheckErrorInfo> _checkErrorInfors = new List<ICheckErrorInfo>();
        /// <summary>
        /// One formula record per formula id that produced an error in the current check.
        /// CheckFinished writes it and clears it.
        /// </summary>
        private IDictionary<int, ICheckFormulaInfo> _checkFormulaInfors = new Dictionary<int, ICheckFormulaInfo>();

        /// <summary>
        /// Set when Execute throws InvalidDataValueException. While it is true, CheckFinished skips
        /// writing the check records.
        /// </summary>
        private bool IsInvalidDataValue = false;//是否为数据异常引起的 2014/1/20
        #endregion

        #region 上报前审核
        /// <summary> 上报前审核出错的总数 </summary>
        private int _submitErrorCount;
        /// <summary> 是否有已经说明的错误  </summary>
        private bool _hasExplainError;
        /// <summary>
        /// Becomes true once any blocking error of a kind that may be uploaded with an explanation
        /// is seen. It is reported back through ICheckMsg.CanUploadIfExplained.
        /// </summary>
        private bool _canUploadIfExplained;
        /// <summary>
        /// Set when a blocking error cannot be cleared by an explanation. CheckBeforeUploadFinished
        /// then leaves the "or add an explanation" hint out of its message.
        /// </summary>
        private bool _haveError;

        /// <summary>
        /// Created in OnCheckBeforeUpload when the runner has formulas. While it is non-null,
        /// LogCheckError counts blocking and explained errors for the upload decision.
        /// </summary>
        private ICheckDataAccess _checkAccess;
        #region 为工作流审核服务
        /// <summary>
        /// Set when the upload message carries workflow action contexts. LogCheckError then asks
        /// CanUploadIfExplainedInWorkflow instead of the task's data options.
        /// </summary>
        private bool _isWorkFlow;
        /// <summary>
        /// Flag set from the workflow message. It says which check kinds may be uploaded once an
        /// explanation is given.
        /// </summary>
        private FormulaCheckKind _workFlowCheckOptions;
        #endregion
        /// <summary> 是否为全部审核，需要为按单位审核做区分 </summary>
        private bool _isAllCheck;
        /// <summary> 任务的提交检查级别 </summary>
        private TaskSubmitCheckLevel _submitCheckLevel;
        /// <summary> 审核错误总数 </summary>
        private int _errorCount;
        /// <summary> 最多审核错误条数 </summary>
        private int _maxErrorCount;

        /// <summary> 运行时视图的控制器，用到的地方较多，先保存起来 </summary>
        private IRunTimeViewController _formController;
        #endregion

        #region IPlugin 成员

        public string Caption
        {
            get { return "公式运算、审核插件"; }
        }

        public string Description
        {
            get { return "执行表单相关的运算、审核操作"; }
        }

        /// <summary>
        /// Does nothing; all set-up happens in PlugIn, which receives the same context and studio.
        /// </summary>
        public void Initialize(IContext context, IStudio studio)
        {
        }

        /// <summary>
        /// Builds the plug-in's whole runtime state. It captures the task, scans the schemes, adds
        /// the calculate, check, gather, copy, version and view-formula items, registers the
        /// message listeners, then sets the button state. The order matters because
        /// RefreshButtonState updates items by name and also attaches the editor hooks, so it has
        /// to run after every item exists.
        /// </summary>
        public void PlugIn(IContext context, IStudio studio)
        {
            _context = context;
            _studio = (IPluggableFormStudioNew)studio;
            _autoCalcColor = SystemOption.SystemOptionConst.Color_AutoCalc;
            _taskId = _studio.Services.WorkingTask.ID;
            _dataAreaCode = _studio.Services.DataAreaCode;

            // Created before the working-task check below, so _dataAssist is set even when PlugIn
            // returns early.
            _dataAssist = DefaultDataAccessProvider.NewSimpleAccess(_context);

            var menuSelAnalSchemes = new List<FormulaSchemeDefine>(0);//运算方案（菜单）按分组信息
            var menuCheckAnalSchemes = new List<FormulaSchemeDefine>(0);//审核方案菜单按分组信息

            var curTask = _studio.Services.WorkingTask;
            // Without a working task, PlugIn returns here and no toolbar item, listener or hook is
            // registered.
            if (curTask == null)
                return;
            // The controller already filters by authority, and each scheme is still checked with
            // CanReadScheme below, so only readable schemes reach _formulaDic and the menu lists.
            var schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context).GetAllFormulaSchemeDefines(_taskId);
            _defaultSchemeId = 0;
            foreach (var fmlScheme in schemes)
            {
                if (DataAuthority.CanReadScheme(context, fmlScheme.ID))
                {
                    _formulaDic.Add(fmlScheme.Title, fmlScheme.ID);
                    // The first AutoExecute scheme in enumeration order wins. Example: readable
                    // schemes with ids 3 and 5, both AutoExecute, give a default of 3.
                    if (_defaultSchemeId <= 0 && fmlScheme.AutoExecute)
                        _defaultSchemeId = fmlScheme.ID;
                    // A scheme listed in the menu can land in both lists, once as a calculate item
                    // and once as a check item, when it both calculates and checks.
                    if (fmlScheme.ListInMenu && fmlScheme.UseCalculate)
                        menuSelAnalSchemes.Add(fmlScheme);
                    if (fmlScheme.ListInMenu && fmlScheme.UseCheck)
                        menuCheckAnalSchemes.Add(fmlScheme);
                }
            }

            #region 运算部分
            // The calculate items exist only when there is a default scheme, and both run that
            // scheme.
            if (_defaultSchemeId > 0)
            {
                var calcFormBtn = new ToolItem();
                calcFormBtn.Name = "DataInput_Fml_CalcForm";
                _buttonClickParams.Add(calcFormBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CalcForm, SchemeId = _defaultSchemeId });
                calcFormBtn.Title = "运算";
                calcFormBtn.Group = "Group_Save";
                //运算按钮下挂单表运算菜单，所以隐藏
                string showCaption;
                // The answer only decides whether the calculate item shows as a group; the caption
                // that comes back is not used here.
                if (AllowShowAnalFunc(out showCaption))
                {
                    calcFormBtn.SubGroup = "Group_Calculate";
                    calcFormBtn.SubGroupTitle = "运算";
                    calcFormBtn.Style = "defaultGroupStyle";
                }
                else
                {
                    calcFormBtn.Style = "none";
                }
                calcFormBtn.IsClickByGroup = true;
                calcFormBtn.ImageCssClass = "datainput datainput-Calc";
                calcFormBtn.Target = "default";
                calcFormBtn.Order = "5";
                calcFormBtn.MenuTarget = "MenuFormEditor";
                //表单编辑器 -> 编辑 -> 计算
                calcFormBtn.MenuGroupOrder = "025";
                calcFormBtn.MenuOrder = "025_010";

                // Both calculate items share RunFormulas, which tells them apart through the
                // FmlButtonParam stored under their names.
                _studio.ToolBar.AddItem(calcFormBtn, RunFormulas);

                var calcAllBtn = new ToolItem();
                calcAllBtn.Name = ButtonNamePrefix + "CalcAll";
                _buttonClickParams.Add(calcAllBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CalcAll, SchemeId = _defaultSchemeId });
                calcAllBtn.Title = "全算";
                calcAllBtn.Group = "Group_Save";
                calcAllBtn.MenuTarget = "MenuEntitySelector";//菜单
                calcAllBtn.IsClickByGroup = true;
                // CalcAll becomes a group header only when per-scheme calculate items exist to sit
                // under the same "Group_Calculate_" sub-group.
                if (menuSelAnalSchemes.Count > 0)
                {
                    calcAllBtn.Style = "defaultGroupStyle";
                    calcAllBtn.SubGroupTitle = "全算";
                    calcAllBtn.SubGroup = "Group_Calculate_";
                }
                else
                {
                    calcAllBtn.Style = "none";
                }
                calcAllBtn.ImageCssClass = "datainput datainput-Calcall";
                calcAllBtn.Target = "default";
                calcAllBtn.Order = "6";

                _studio.ToolBar.AddItem(calcAllBtn, RunFormulas);
            }

            //当前时期可以写的情况下，用户没有审批权限，客户端步允许运算 Task 148228
            //调度方法存在没有审批权限运算的情况
            IRunTimeViewController formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Per-scheme calculate items are added only when the current period of the task is
            // writable.
            if (formController.IsCurrentPeriodCanWrite(this._studio.Services.WorkingTask.ID, this._studio.Services.WorkPeriod))
            {
                foreach (var schemeInShowButton in menuSelAnalSchemes)
                {
                    var executeBtn = new ToolItem();
                    // The suffix is the current Count, so each name is unique. Example: with
                    // CalcForm and CalcAll already registered, the first per-scheme item is
                    // "DataInput_Fml_Calc_2". Each such name contains "DataInput_Fml_Calc", so
                    // RefreshButtonState gives it the same permission handling.
                    executeBtn.Name = "DataInput_Fml_Calc_" + _buttonClickParams.Count;
                    _buttonClickParams.Add(executeBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CalcAll, SchemeId = schemeInShowButton.ID });
                    executeBtn.Title = schemeInShowButton.Title;
                    executeBtn.ImageCssClass = "datainput datainput-Calcall";
                    executeBtn.Target = "default";
                    executeBtn.MenuTarget = "MenuEntitySelector";//菜单
                    //统一用分组样式 Task 148226
                    executeBtn.Style = "defaultGroupStyle";
                    executeBtn.SubGroupTitle = "全算";
                    executeBtn.Group = "Group_Save";
                    executeBtn.SubGroup = "Group_Calculate_";
                    executeBtn.Order = "6";
                    _studio.ToolBar.AddItem(executeBtn, RunFormulas);
                }
            }
            #endregion

            #region 审核部分
            if (_defaultSchemeId > 0)
            {
                // Asks whether the default scheme has grade-warning formulas. The answer decides
                // whether the single-form check item opens a group and whether the warning item is
                // added.
                bool hasGradeWarning = _dataAssist.HasGradeWarning(_taskId, _defaultSchemeId, -1);
                var checkFormBtn = new ToolItem();
                checkFormBtn.Name = "DataInput_Fml_CheckForm";
                _buttonClickParams.Add(checkFormBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CheckForm, SchemeId = _defaultSchemeId });
                checkFormBtn.Title = "审核";
                checkFormBtn.Group = "Group_Check";
                checkFormBtn.ImageCssClass = "datainput datainput-check";
                checkFormBtn.MenuTarget = "MenuFormEditor";
                checkFormBtn.MenuGroupOrder = "025";
                checkFormBtn.MenuOrder = "025_005";
                checkFormBtn.Target = "default";
                checkFormBtn.Order = "7";

                if (hasGradeWarning)
                {
                    checkFormBtn.Style = "defaultGroupStyle";
                    checkFormBtn.IsClickByGroup = true;
                    checkFormBtn.SubGroupTitle = "审核";
                    checkFormBtn.SubGroup = "Group_Check_";
                }
                else
                {
                    checkFormBtn.Style = "none";
                }
                // The single-form check and all-forms check items go through RunFormulas, as the
                // calculate items do; param.Action selects the check path.
                _studio.ToolBar.AddItem(checkFormBtn, RunFormulas);

                var checkAllBtn = new ToolItem();
                checkAllBtn.Name = "DataInput_Fml_CheckAll";
                _buttonClickParams.Add(checkAllBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CheckAll, SchemeId = _defaultSchemeId });
                checkAllBtn.Title = "全部审核";
                checkAllBtn.Group = "Group_Check";
                checkAllBtn.IsClickByGroup = true;
                if (menuCheckAnalSchemes.Count > 0)
                {
                    checkAllBtn.Style = "defaultGroupStyle";
                    checkAllBtn.SubGroupTitle = "全审";
                    checkAllBtn.SubGroup = "Group_CheckAll";
                }
                else
                {
                    checkAllBtn.Style = "none";
                }
                checkAllBtn.ImageCssClass = "datainput datainput-checkall";
                checkAllBtn.Target = "default";

                checkAllBtn.MenuTarget = "MenuEntitySelector";//菜单
                checkAllBtn.Order = "8";

                _studio.ToolBar.AddItem(checkAllBtn, RunFormulas);

                // The warning item shares the "Group_Check_" sub-group with the check item, which
                // is made a group only in the same case.
                if (hasGradeWarning)
                {
                    var warnningBtn = new ToolItem();
                    warnningBtn.Name = "DataInput_Fml_Warning";
                    _buttonClickParams.Add(warnningBtn.Name, new FmlButtonParam { Action = FmlButtonAction.Warnning, SchemeId = _defaultSchemeId });
                    warnningBtn.Title = "预警审核";
                    warnningBtn.Group = "Group_Check";
                    warnningBtn.SubGroup = "Group_Check_";
                    warnningBtn.Style = "defaultGroupStyle";
                    warnningBtn.SubGroupTitle = "审核";
                    warnningBtn.ImageCssClass = "datainput datainput-warning";
                    warnningBtn.Target = "default";
                    warnningBtn.Order = "7";

                    // RunWarnningFormulas compares the clicked name with "DataInput_Fml_Warning"
                    // to switch to an all-forms run that is persisted.
                    _studio.ToolBar.AddItem(warnningBtn, RunWarnningFormulas);
                }

                // The batch-check items are not put in _buttonClickParams. BatchCheck always uses
                // the default scheme and the first selected entity key.
                var batchChild = new ToolItem();
                batchChild.Name = "DataInput_Fml_BatchCheck_Children";
                batchChild.Title = "审核直接下级";
                batchChild.MenuTarget = "MenuEntitySelector";//菜单
                batchChild.ImageCssClass = "datainput datainput-checkall-direct";
                batchChild.Style = "defaultGroupStyle";
                batchChild.SubGroupTitle = "单位应用";
                batchChild.Group = "Group_UnitApplication";
                batchChild.SubGroup = "Group_UnitApplication";
                batchChild.Order = "2";

                _studio.ToolBar.AddItem(batchChild, OnBatchCheckChildren);

                var batchAllChild = new ToolItem();
                batchAllChild.Name = "DataInput_Fml_BatchCheck_AllChildren";
                batchAllChild.Title = "审核所有下级";
                batchAllChild.ImageCssClass = "datainput datainput-checkall-all";
                batchAllChild.Target = "default";//在编辑区域
                batchAllChild.Style = "defaultGroupStyle";
                batchAllChild.SubGroupTitle = "单位应用";
                batchAllChild.MenuTarget = "MenuEntitySelector";//菜单
                batchAllChild.Group = "Group_UnitApplication";
                batchAllChild.SubGroup = "Group_UnitApplication";
                batchAllChild.Order = "2";

                _studio.ToolBar.AddItem(batchAllChild, OnBatchCheckAllChildren);
            }

            #region 节点汇总
            // The gather and copy items are added whether or not a default scheme exists.
            var gatherChildren = new ToolItem();
            gatherChildren.Name = "DataInput_Gather_Children";
            gatherChildren.Title = "汇总当前表单";
            gatherChildren.ImageCssClass = "datainput datainput-sunmmy-direct";
            gatherChildren.Target = "default";//在编辑区域
            gatherChildren.Style = "defaultGroupStyle";
            gatherChildren.MenuTarget = "MenuEntitySelector";//菜单
            gatherChildren.SubGroupTitle = "单位应用";
            gatherChildren.Group = "Group_UnitApplication";
            gatherChildren.SubGroup = "Group_UnitApplication";
            gatherChildren.Order = "2";
            _studio.ToolBar.AddItem(gatherChildren, OnGatherChildren);

            var gatherAllChildren = new ToolItem();
            gatherAllChildren.Name = "DataInput_Gather_Children_All";
            gatherAllChildren.Title = "汇总所有表单";
            gatherAllChildren.ImageCssClass = "datainput datainput-sunmmy-all";
            gatherAllChildren.Target = "default";//在编辑区域
            gatherAllChildren.Style = "defaultGroupStyle";
            gatherAllChildren.MenuTarget = "MenuEntitySelector";//菜单
            gatherAllChildren.SubGroupTitle = "单位应用";
            gatherAllChildren.Group = "Group_UnitApplication";
            gatherAllChildren.SubGroup = "Group_UnitApplication";
            gatherAllChildren.Order = "2";
            _studio.ToolBar.AddItem(gatherAllChildren, OnGatherAllChildren);

            // Whether this item is enabled is set later by SetCopyChildDataButtonState through
            // IsCopyChildDataFunctionEnable.
            var copyAllChildData = new ToolItem();
            copyAllChildData.Name = "DataInput_CopyChildenData";
            copyAllChildData.Title = "复制所有下级数据";
            copyAllChildData.ImageCssClass = "datainput datainput-sunmmy-all";
            copyAllChildData.Target = "default";//在编辑区域
            copyAllChildData.Style = "defaultGroupStyle";
            copyAllChildData.SubGroupTitle = "单位应用";
            copyAllChildData.Group = "Group_UnitApplication";
            copyAllChildData.SubGroup = "Group_UnitApplication";
            copyAllChildData.Order = "2";
            _studio.ToolBar.AddItem(copyAllChildData, OnCopyAllChildrenData);
            #endregion

            #region 版本查看、比较
            // The version items exist only for tasks run as ManyData or HarmoniousManyData.
            bool isMultiVer = _studio.Services.WorkingTask.RunOptions == TaskRunOptions.ManyData ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.HarmoniousManyData;
            if (isMultiVer)
            {
                var viewDataVersion = new ToolItem();
                viewDataVersion.Name = "DataInput_Fml_ViewDataVersion";
                viewDataVersion.Title = "数据版本查看";
                viewDataVersion.Group = "Group_Save";
                viewDataVersion.Style = "defaultGroupStyle";
                viewDataVersion.SubGroupTitle = "多版本";
                viewDataVersion.SubGroup = "Group_MultiVersion";
                viewDataVersion.ImageCssClass = "datainput datainput-datamultiverview";
                viewDataVersion.Target = "default";
                viewDataVersion.Order = "9";

                _studio.ToolBar.AddItem(viewDataVersion, ViewDataVersion);

                var compareDataVersion = new ToolItem();
                compareDataVersion.Name = "DataInput_Fml_CompareDataVersion";
                compareDataVersion.Title = "数据版本比较";
                compareDataVersion.Group = "Group_Save";
                compareDataVersion.Style = "defaultGroupStyle";
                compareDataVersion.SubGroupTitle = "多版本";
                compareDataVersion.SubGroup = "Group_MultiVersion";
                compareDataVersion.ImageCssClass = "datainput datainput-datamultivercompare";
                compareDataVersion.Target = "default";
                compareDataVersion.Order = "9";

                _studio.ToolBar.AddItem(compareDataVersion, CompareDataVersion);

                var cancelDataVersion = new ToolItem();
                cancelDataVersion.Name = "DataInput_Fml_CancelDataVersion";
                cancelDataVersion.Title = "取消版本查看";
                cancelDataVersion.Group = "Group_Save";
                cancelDataVersion.Style = "defaultGroupStyle";
                cancelDataVersion.SubGroupTitle = "多版本";
                cancelDataVersion.SubGroup = "Group_MultiVersion";
                cancelDataVersion.ImageCssClass = "datainput datainput-redo";
                cancelDataVersion.Target = "default";
                cancelDataVersion.Order = "9";

                _studio.ToolBar.AddItem(cancelDataVersion, CancelDataVersion);

                var curViewDataVersion = new ToolItem();
                curViewDataVersion.Name = "DataInput_Fml_CurViewDataVersion";
                curViewDataVersion.Title = "数据版本";
                curViewDataVersion.Group = "state";
                curViewDataVersion.Style = "text";
                curViewDataVersion.ImageCssClass = "";
                curViewDataVersion.Target = "title";
                curViewDataVersion.Order = "3";
                curViewDataVersion.Width = 100;//标题栏显示字符最多是4个， 100 = 4 * 24(想定值) + 4（想定间隔）
                // A text item with no handler. BeforeDataLoad sets its text to the title of the
                // version being viewed or to the current-data label.
                _studio.ToolBar.AddItem(curViewDataVersion, null);
            }
            #endregion

            // Per-scheme check items, built after every other parameter entry. Example: with five
            // entries already in _buttonClickParams, the first is named "DataInput_Fml_Check_5".
            if (menuCheckAnalSchemes.Count > 0)
            {
                foreach (var schemeInShowButton in menuCheckAnalSchemes)
                {
                    var executeBtn = new ToolItem();
                    executeBtn.Name = "DataInput_Fml_Check_" + _buttonClickParams.Count;
                    _buttonClickParams.Add(executeBtn.Name, new FmlButtonParam { Action = FmlButtonAction.CheckAll, SchemeId = schemeInShowButton.ID });
                    executeBtn.Title = schemeInShowButton.Title;
                    executeBtn.ImageCssClass = "datainput datainput-checkall";
                    executeBtn.Target = "default";//在编辑区域
                    executeBtn.Style = "defaultGroupStyle";
                    executeBtn.Group = "Group_Check";
                    executeBtn.SubGroupTitle = "全审";
                    executeBtn.SubGroup = "Group_CheckAll";
                    executeBtn.MenuTarget = "MenuEntitySelector";//菜单
                    executeBtn.Order = "8";

                    _studio.ToolBar.AddItem(executeBtn, RunFormulas);
                }
            }

            #region 查看公式
            // The view-formula item shows the formulas that write or read the selected cell under
            // the default scheme.
            if (_defaultSchemeId > 0)
            {
                var viewFmlBtn = new ToolItem();
                viewFmlBtn.Name = "DataInput_Fml_ViewFml";
                _buttonClickParams.Add(viewFmlBtn.Name, new FmlButtonParam { Action = FmlButtonAction.ViewFormulas, SchemeId = _defaultSchemeId });
                viewFmlBtn.Title = "查看公式";
                viewFmlBtn.ImageCssClass = "datainput datainput-fmlview";
                viewFmlBtn.Style = "image";
                viewFmlBtn.Target = "form";
                viewFmlBtn.Group = "Group_DeleteTable";
                viewFmlBtn.Order = "5";
                viewFmlBtn.MenuTarget = "MenuFormEditor";
                viewFmlBtn.MenuGroupOrder = "025";
                viewFmlBtn.MenuOrder = "025_015";

                _studio.ToolBar.AddItem(viewFmlBtn, ShowRelatedFormulas);
            }
            #endregion
            #endregion

            // The toolbar is refreshed explicitly only when the studio services report they are
            // not yet initialised.
            if (!_studio.Services.Inited)
            {
                _studio.ToolBar.Update();
            }

            #region 多版本信息查看、比较

            // Pre-upload checks arrive as "CheckBeforeUpload" messages, and a data item selected
            // in the version list arrives under the full type name of CsDataItem.
            _studio.Services.RegMessageListener("CheckBeforeUpload", new MessageListener(OnCsCheckBeforeUpload));
            _studio.Services.RegMessageListener(typeof(CsDataItem).FullName, new MessageListener(OnViewDataVersion));
            _studio.Services.RegMessageListener("FormChange", new MessageListener(OnFormChange));
            _studio.Services.RegMessageListener("CompareData", new MessageListener(OnCompareDataVersion));
            _studio.Services.RegMessageListener("FloatData", new MessageListener(OnFloatData));

            #endregion
            _studio.Services.RegMessageListener("FormDataChangeMsg", new MessageListener(OnReloadFieldData));
            _studio.Services.RegMessageListener("UpdateStateForDateInputButtonMsg", new MessageListener(UpdateStateForDateInputButton));

            //刷新按钮状态
            _lastFormId = -1;
            // Runs after every item exists so that every name it updates is present. It also
            // attaches the editor or form-selector hooks.
            RefreshButtonState();

            // Kept for LogCheckError and ShowRelatedFormulas, which look up form codes and titles
            // for their messages.
            _formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            // Clears views and per-entity flags before a new entity is selected, so results from
            // the previous entity are not left on screen.
            _studio.EntitySelector.OnEntitySelect.Add(BeforeEntitySelect);
        }

        /// <summary>
        /// Copies the data of all child entities into the selected entity for the active form. It
        /// passes whether the form is empty and the multi-dimension selection. On success it sets
        /// "ReloadData" to true, reloads the editor and reports; on failure it sets the flag to
        /// false and shows the returned error text.
        /// </summary>
        private void OnCopyAllChildrenData(string name)
        {
            var taskId = _studio.Services.WorkingTask.ID;
            var period = _studio.Services.WorkPeriod;
            var entityKeys = _studio.EntitySelector.EntityKeys;
            var dataAreaCode = _studio.Services.DataAreaCode;
            var currentFormId = _studio.FormSelector.ActiveFormId;
            var currentFormIsEmpty = this.IsCurrentFormEmpty(currentFormId);
            var command = new CopyChildrendData();
            StringBuilder errorMessage;
            var isSucceed = command.CopyData(entityKeys, currentFormId, dataAreaCode, taskId, period, true, currentFormIsEmpty, CaltaFen.ROL.Gather.GatherOption.CalculateAfterNodeGather, _context, FormSelectorProvider["MultiDimSet"] as List<CaltaFen.ROL.BLL.MultiDimInput.MultiDimItem>, out errorMessage);
            if (isSucceed)
            {
                _studio.Services.UserData["ReloadData"] = true;
                _studio.CurFormEditor.LoadData();
                _studio.ToolBar.SetMessage("表单复制成功");
            }
            else
            {
                _studio.Services.UserData["ReloadData"] = false;
                _studio.ToolBar.SetMessage(errorMessage.ToString());
            }

        }

        /// <summary>
        /// Returns true only when UserData holds a bool dictionary under "CurFormIsEmpty" with a
        /// true entry for this form. A missing key, a value of another type or no entry all give
        /// false.
        /// </summary>
        private bool IsCurrentFormEmpty(int formId)
        {
            object data;
            _studio.Services.UserData.TryGetValue("CurFormIsEmpty", out data);
            var userData = data as Dictionary<int, bool>;
            return userData != null && userData.ContainsKey(formId) && userData[formId];
        }

        /// <summary>
        /// 返回当前表单的综合分析定义
        /// </summary>
        private FormAnalDefine FormAnalDefine
        {
            get
            {
                if (_formAnalDefine == null)
                {
                    var formDefine = _studio.FormSelector.ActiveFormDefine;
                    if (formDefine != null)
                        _formAnalDefine = CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal.EmbeddedAnalUtil.GetFormAnalDefine(formDefine);
                }
                return _formAnalDefine;
            }
        }
        //获取当前表单是否允许使用综合分析功能 28533注释：实现按钮文字是否显示，不设置按钮ITEM的目的，主要是隐藏菜单，而不是按钮于是将
        //此功能独立处理,该方法已经判断了EntitySelector显示模式，MDX or 传统结构 2012-11-13 已经加入MDX树支持
        private bool AllowShowAnalFunc(out string showCaption)
        {
            showCaption = null;
            if (_studio.EntitySelector.EntityKeys == null || _studio.FormSelector.ActiveFormDefine == null)
            {
                return false;
            }
            bool enabled = DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId);
            //task 100326: 阻止在只读表单中进行计算
            if (enabled)
                enabled = DataAuthority.CanWriteForm(_context, _studio.FormSelector.ActiveFormId);
            if (enabled)
            {
                int taskId = _studio.Services.WorkingTask.ID;
                string entityFieldKey = DataInputCommon.GetEntityFieldKey(_context, taskId);
                // The master key is the selected value of the task's entity dimension, found
                // through the entity field key.
                string masterKey = _studio.EntitySelector.EntityKeys[entityFieldKey].ToString();
                enabled = (CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal.EmbeddedAnalMode.ZonghefenxiLuru == CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal.EmbeddedAnalUtil.JudgeEmbeddedAnalMode(_context, taskId, _studio.Services.WorkPeriod, masterKey, this.FormAnalDefine, out showCaption));
            }
            return enabled;
        }

        /// <summary>
        /// 执行所有配置上需要预警的公式，刷新单元格数据
        /// </summary>
        /// <param name="name"></param>
        private void RunWarnningFormulas(string name)
        {
            if (_studio.CurFormEditor == null || _studio.EntitySelector.EntityKeys.Count == 0)
                return;

            // Fresh buckets each run, so errors from an earlier check are not shown again.
            _errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();

            FmlButtonParam param;
            // An unknown name stops the run unless this is the load check, which has no toolbar
            // entry.
            if (!_buttonClickParams.TryGetValue(name, out param) && !_isLoadCheck)
                return;

            string actionName = null;
            int runFormId = _studio.FormSelector.ActiveFormId;
            // A SchemeId of 0 falls back to the default scheme.
            int schemeId = param.SchemeId == 0 ? _defaultSchemeId : param.SchemeId;

            actionName = "预警审核";
            this._isWarnning = true;
            // The warning item checks all forms and opens a persisted check record through
            // PrepareBaseInfor. The load check stays on the active form.
            if (name.Equals("DataInput_Fml_Warning"))
            {
                runFormId = -1;
                PrepareBaseInfor(schemeId);
            }

            string entityDimName = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID);
            string entityKey = _studio.EntitySelector.EntityKeys[entityDimName].ToString();
            string logContent = "录入预警审核信息：" + _studio.EntitySelector.EntityTitle +
                    "[" + entityKey + "], 任务-" + _studio.Services.WorkingTask.Title +
                    "[" + _taskId + "],时期－" + _studio.Services.WorkPeriod.ToString();
            if (runFormId > 0)
                logContent += ", 表单" + _studio.FormSelector.ActiveFormDefine.Title +
                        "[" + _studio.FormSelector.ActiveFormDefine.Code + "]";
            else
                logContent += "所有表单";
            IFormulaRunner calculator = GetFormulaRunner();
            var fmlCheckParams = new FmlCheckParams(_taskId, schemeId);

            // Seeds the buckets that LogCheckError writes into. A single-form run gets form 0 for
            // cross-form formulas plus the run form. An all-forms run gets every form returned by
            // GetCanOperateFormsInTask with argument 0.
            if (runFormId >= 0)
            {
                fmlCheckParams.RunFormId = runFormId;
                this._errorCache.Add(0, new SortedList<string, List<CheckErrorData>>());
                this._errorCache[0].Add(SystemFormulaTag, new List<CheckErrorData>());
                this._errorCache.Add(runFormId, new SortedList<string, List<CheckErrorData>>());
                this._errorCache[runFormId].Add(SystemFormulaTag, new List<CheckErrorData>());
            }
            else
            {
                var formIds = DataAuthority.GetCanOperateFormsInTask(_context, _taskId, 0);
                fmlCheckParams.RunFormIds = formIds;
                foreach (int id in formIds)
                {
                    this._errorCache.Add(id, new SortedList<string, List<CheckErrorData>>());
                    this._errorCache[id].Add(SystemFormulaTag, new List<CheckErrorData>());
                }
            }
            // Warning checks are run with the Calc job kind, not the Check job kind used by the
            // check items.
            fmlCheckParams.RunJobKind = CheckJobKind.Calc;
            calculator.Prepare(_dataAreaCode, fmlCheckParams, this, (string)_studio.EntitySelector.EntityKeys["时期"]);
            // _isAllCheck selects the "TaskCheck" view instead of "FormCheck" and turns off the
            // multi-dimension filter in LogCheckError.
            _isAllCheck = runFormId < 0;
            _errorCount = 0;

            // For the load check, the no-formula message and the log entry are skipped, so opening
            // a form without warning formulas stays silent.
            if (!calculator.HasFormula && name != "warnning")
            {
                var showView = "TaskCheck";
                _studio.InfoViewer.CloseView(showView);
                if (!_isLoadCheck)
                    ShowMessage("公式审核", "没有可用审核公式！");
                return;
            }
            if (name != "warnning")
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Client, actionName, logContent, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode));

            // LogCheckError throws TooManyError once _errorCount reaches MaxErrorCount. Catching
            // it here ends the run but keeps the errors collected so far for CheckFinished.
            try
            {
                _gradWarnningResults = new GradeWarningResults();
                calculator.Execute(_studio.EntitySelector.EntityKeys);
            }
            catch (TooManyError)
            {
            }
            if (!_isLoadCheck)
                CheckFinished(_context);
        }

        //更新润录按钮状态
        public void UpdateStateForDateInputButton(object sender, object msg)
        {
            EnabledButtonState(false);
        }

        /// <summary>
        /// 刷新按钮状态
        /// </summary>
        private void RefreshButtonState()
        {
            bool operatorBtnEnabled = _defaultSchemeId > 0;
            bool fmlOpreatorBtnEnabled = operatorBtnEnabled;
            IRunTimeViewController runTimeviewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            int taskId = _studio.Services.WorkingTask.ID;
            string period = _studio.Services.WorkPeriod;
            // Stored before it is read just below, so "IsInputAllow" always reflects the current
            // task and period.
            _studio.Services.UserData["IsInputAllow"] = runTimeviewController.IsCurrentPeriodCanWrite(taskId, period);

            if ((_studio.Services.UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(_studio.Services.UserData["IsUploaded"])) ||
                     !Convert.ToBoolean(_studio.Services.UserData["IsInputAllow"]))
            {
                fmlOpreatorBtnEnabled = false;
            }

            // The substring match covers CalcForm, CalcAll and every "DataInput_Fml_Calc_n" scheme
            // item; check item names do not contain it.
            if (_buttonClickParams != null && _buttonClickParams.Count > 0)
            {
                foreach (var buttonParams in _buttonClickParams)
                {
                    if (buttonParams.Key.Contains("DataInput_Fml_Calc")) //控制运算按钮权限
                        this._studio.ToolBar.UpdateItemState(buttonParams.Key, operatorBtnEnabled, fmlOpreatorBtnEnabled);
                }
            }
            else
            {
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", operatorBtnEnabled, fmlOpreatorBtnEnabled);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", operatorBtnEnabled, fmlOpreatorBtnEnabled);
            }

            this._studio.ToolBar.UpdateItemState("DataInput_Fml_CheckForm", operatorBtnEnabled, operatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_CheckAll", operatorBtnEnabled, operatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_Children", operatorBtnEnabled, operatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_AllChildren", operatorBtnEnabled, operatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", operatorBtnEnabled, fmlOpreatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", operatorBtnEnabled, fmlOpreatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_Warning", operatorBtnEnabled, operatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_deleteAll", fmlOpreatorBtnEnabled, fmlOpreatorBtnEnabled);
            this._studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", operatorBtnEnabled, operatorBtnEnabled);
            //针对多维录入中自定义表不可以查看公式
            if (_studio.FormSelector != null)
            {
                // Excel, Word and Custom forms have no cell formulas to show, so the view-formula
                // item is switched off for them.
                if (_studio.FormSelector.ActiveFormType == FormType.Excle || _studio.FormSelector.ActiveFormType == FormType.Word ||
                    _studio.FormSelector.ActiveFormType == FormType.Custom)
                {
                    _studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", false, false);
                }
            }


            bool isMultiVer = _studio.Services.WorkingTask.RunOptions == TaskRunOptions.ManyData ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.HarmoniousManyData;
            _studio.ToolBar.UpdateItemState("DataInput_Fml_CompareDataVersion", isMultiVer, isMultiVer);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_ViewDataVersion", isMultiVer, isMultiVer);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_CancelDataVersion", isMultiVer, isMultiVer);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_CurViewDataVersion", isMultiVer, isMultiVer);
            // The hooks are added with priority 30. AfterDataLoad calls back into this method, so
            // it runs after each load.
            if (_studio.CurFormEditor != null)
            {
                _studio.CurFormEditor.BeforeDataLoad.Add(this.BeforeDataLoad, 30);
                _studio.CurFormEditor.BeforeExportExcel.Add(this.BeforeDataLoad, 30);
                _studio.CurFormEditor.AfterDataSave.Add(OnDataSaveCheck);
                _studio.CurFormEditor.AfterDataLoad.Add(this.AfterDataLoad, 30);
            }
            else
            {
                _studio.FormSelector.AfterFormChange.Add(FormSelect, 99);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", true, false);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", true, false);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CheckForm", true, false);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_CheckAll", true, false);
                _studio.ToolBar.UpdateItemState("DataInput_Fml_ViewErrorExpler", true, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_Children", true, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_AllChildren", true, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", true, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", true, false);
            }

            // Under workflow, the calculate items follow the current work. They are on for data
            // admins, or when the current work covers the active form and CanEdit is true.
            // Otherwise they are forced off.
            if (this._studio.Services.IsSupportWorkflow)
            {
                var currentWork = this._studio.Services.CurrentWork;
                WorkItemData currentWorkItemData = null;
                if (currentWork != null)
                {
                    currentWorkItemData = currentWork.FindWorkItemDataByFormId(this._studio.FormSelector.ActiveFormId);
                }
                if (_studio.Services.IsDataAdmin || currentWorkItemData != null)
                {

                    _studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CalcAll", _studio.Services.IsDataAdmin || currentWork.CanEdit,
                        _studio.Services.IsDataAdmin || currentWork.CanEdit);
                    if (_buttonClickParams != null && _buttonClickParams.Count > 0)
                    {
                        foreach (var buttonParams in _buttonClickParams)
                        {
                            if (buttonParams.Key.Contains("DataInput_Fml_Calc")) //控制运算按钮权限
                                this._studio.ToolBar.UpdateItemState(buttonParams.Key, this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                    this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                        }
                        this._studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                    this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                        this._studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                    this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                        this._studio.ToolBar.UpdateItemState("DataInupt_FinancePickup", this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                    this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                        this._studio.ToolBar.UpdateItemState("DataInupt_Pickup", this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                    this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                        this._studio.ToolBar.UpdateItemState("DataInput_deleteAll", this._studio.Services.IsDataAdmin || currentWork.CanEdit,
                                        this._studio.Services.IsDataAdmin || currentWork.CanEdit);
                    }
                }
                else
                {
                    _studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CalcAll", false, false);

                    if (_buttonClickParams != null && _buttonClickParams.Count > 0)
                    {
                        foreach (var buttonParams in _buttonClickParams)
                        {
                            if (buttonParams.Key.Contains("DataInput_Fml_Calc")) //控制运算按钮权限
                                this._studio.ToolBar.UpdateItemState(buttonParams.Key, false, false);
                        }
                    }
                }

                // CalcForm is set again last so that the workflow result overrides the earlier
                // loop.
                if (_studio.Services.IsDataAdmin || currentWorkItemData != null)
                {
                    _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", _studio.Services.IsDataAdmin ||
                                 currentWork.CanEdit, _studio.Services.IsDataAdmin || currentWork.CanEdit);
                }
                else
                {
                    _studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", false, false);
                }

            }

            ///EFDC--用进截面的
            if (_studio.Services.DataAreaCode != "")
            {
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_CompareDataVersion", false, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_ViewDataVersion", false, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_CancelDataVersion", false, false);
                this._studio.ToolBar.UpdateItemState("DataInput_Fml_CurViewDataVersion", false, false);
            }


            SetCopyChildDataButtonState();

        }

        /// <summary>
        /// The reason IsCopyChildDataFunctionEnable gives for disabling is discarded; only the flag
        /// reaches the toolbar.
        /// </summary>
        private void SetCopyChildDataButtonState()
        {
            var disableReason = string.Empty;
            var enable = this.IsCopyChildDataFunctionEnable(out disableReason);
            _studio.ToolBar.UpdateItemState("DataInput_CopyChildenData", true, enable);
        }

        /// <summary>
        /// Returns null when the model domain is not an IDomain; otherwise it returns whatever
        /// provider the domain finds under "ModelNFormSelectorBase".
        /// </summary>
        private IProvider FormSelectorProvider
        {
            get
            {
                var domain = _studio.Services.ModelDomain as IDomain;
                if (domain == null)
                    return null;

                var selectorProvider = domain.FindProvider("ModelNFormSelectorBase");
                return selectorProvider;
            }
        }

        /// <summary>
        /// Asks the copy command whether copying child data is allowed for the selected entity,
        /// active form, period and multi-dimension selection; the reason comes back through the out
        /// parameter.
        /// </summary>
        private bool IsCopyChildDataFunctionEnable(out string disableResons)
        {
            var cmd = new CopyChildrendData();
            var entityKeys = _studio.EntitySelector.EntityKeys;
            var currentFormId = _studio.FormSelector.ActiveFormId;
            var taskId = _studio.Services.WorkingTask.ID;
            var period = _studio.Services.WorkPeriod;
            var dataAreaCode = _studio.Services.DataAreaCode;
            var formDefine = cmd.GetFormDefineById(currentFormId);
            var isEnable = cmd.IsCopyFunctionEnable(entityKeys, formDefine, _context, taskId, period, dataAreaCode, true, FormSelectorProvider["MultiDimSet"] as List<CaltaFen.ROL.BLL.MultiDimInput.MultiDimItem>, out disableResons);
            return isEnable;
        }

        public void OnReloadFieldData(object sender, object msg)
        {
            if (_isCompareDataVersion == true)
                _studio.Services.SendMessage(new ReloadFieldDataMsg());
        }

        /// <summary>
        /// Sends the selected version data item to the "DataVerIncrmtDetail" view.
        /// </summary>
        private void OnFloatData(string modelname, object msg)
        {
            var csDataItem = (CsDataItem)msg;
            _studio.InfoViewer.SendInformation(new Information("DataVerIncrmtDetail", csDataItem, true));
        }

        /// <summary>
        /// Expects "IsViewHistoryDataVer" and "DataCompare" to hold bools in UserData. The version
        /// handlers set them, and the casts depend on that. The matching view is refreshed for
        /// whichever mode is on.
        /// </summary>
        private void OnFormChange(string modelname, object msg)
        {
            if ((bool)_studio.Services.UserData["IsViewHistoryDataVer"])
            {
                var csDataItem = (CsDataItem)msg;
                _studio.InfoViewer.SendInformation(new Information("ViewDataVersion", csDataItem, true));
            }

            if ((bool)_studio.Services.UserData["DataCompare"])
            {
                var csDataItem = (CsDataItem)msg;
                _studio.InfoViewer.SendInformation(new Information("CompareDataVersion", csDataItem, true));
            }
        }
        /// <summary>
        /// Only a WebToolbar can change an item's enabled flag here; on any other toolbar the call
        /// does nothing.
        /// </summary>
        private void EnableButton(string buttonname, bool enabled)
        {
            if (_studio.ToolBar is CaltaFen.ROL.UI.Controls.New.WebToolbar)
            {
                var toolBar = _studio.ToolBar as CaltaFen.ROL.UI.Controls.New.WebToolbar;
                toolBar.SetItemEnable(buttonname, enabled);
            }
            return;
        }
        /// <summary>
        /// The item names cover calculate, check, upload, export, delete, insert, pickup, browse,
        /// batch-check and gather.
        /// </summary>
        private void EnabledButtonState(bool enabled)
        {
            this.EnableButton("DataInput_Fml_CalcForm", enabled);//运算单表
            this.EnableButton("DataInput_Fml_CalcAll", enabled);//运算全部
            this.EnableButton("DataInput_Fml_CheckForm", enabled);//审核单表
            this.EnableButton("DataInput_Fml_CheckAll", enabled);//审核全部
            this.EnableButton("DataInput_Upload_DataUpload", enabled);
            this.EnableButton("DataInput_Upload_DataConfirm", enabled);//审核
            this.EnableButton("DataInput_Upload_DataReject", enabled);//退回
            this.EnableButton("DataInupt_Export", enabled);//导出
            this.EnableButton("DataInput_deleteAll", enabled);//清表
            this.EnableButton("DataInput_delete", enabled);//清除数据
            this.EnableButton("DataInput_BeforInsert", enabled);//上插
            this.EnableButton("DataInput_AfterInsert", enabled);//下插
            this.EnableButton("DataInput_AfterInsert10", enabled);//下插
            this.EnableButton("DataInput_AfterInsert15", enabled);//下插
            this.EnableButton("DataInput_AfterInsert20", enabled);//下插
            this.EnableButton("DataInput_AfterInsert50", enabled);//下插
            this.EnableButton("DataInput_AfterInsert100", enabled);//下插
            this.EnableButton("DataInput_AfterInsert200", enabled);//下插
            this.EnableButton("DataInupt_Pickup", enabled);//跨行门户调取
            this.EnableButton("DataInupt_FinancePickup", enabled);//跨行调取显示机构
            this.EnableButton("databrowse_gather", enabled);//受上级汇总浏览
            this.EnableButton("databrowse_history", enabled);
            this.EnableButton("DataInput_BatchCheck_Children", enabled);//审核直接下级
            this.EnableButton("DataInput_BatchCheck_AllChildren", enabled);//审核所有下级
            this.EnableButton("DataInput_Fml_Gather_Children", enabled);
            this.EnableButton("DataInput_Fml_Gather_AllChildren", enabled);
        }


        /// <summary>
        /// The view-version item does nothing itself. Choosing a version arrives as a CsDataItem
        /// message handled by OnViewDataVersion.
        /// </summary>
        public void ViewDataVersion(string name)
        {

        }

        /// <summary>
        /// Switches the editor to a historical version. The version number is the second
        /// comma-separated part of VersionId; for example "7,3" gives 3. A missing part or a value
        /// that is not a number lands in the catch and shows a parse message. History mode disables
        /// the editing items and reloads the editor.
        /// </summary>
        public void OnViewDataVersion(object sender, object msg)
        {
            try
            {
                _studio.InfoViewer.CloseView("CompareDataVersion");
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                this._studio.Services.UserData["FloatRegId"] = 0;
                var csDataItem = (CsDataItem)msg;
                var dataVerNo = int.Parse(csDataItem.VersionId.Split(',')[1]);
                this._studio.Services.CurrentDataVerNo = dataVerNo;
                this._studio.Services.UserData["IsViewHistoryDataVer"] = true;
                this._studio.Services.UserData["DataCompare"] = false;
                _isCompareDataVersion = false;
                if (this._studio.CurFormEditor != null)
                {
                    this._studio.CurFormEditor.LoadData();
                }
                this.EnabledButtonState(false);
                _studio.InfoViewer.SendInformation(new Information("ViewDataVersion", csDataItem, true));
            }
            catch (System.Exception)
            {
                ShowMessage("数据多版本错误", "解析数据多版本号出错。");
            }
        }
        /// <summary>
        /// Opens the version-pick window for a comparison. The entity keys go base64-encoded in
        /// MasterKeys, and "&amp;DataAreaCode=" is appended only when a data area is set.
        /// </summary>
        public void CompareDataVersion(string name)
        {
            var entityBase64Str = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
            var requestURL = string.Format("~/Modules/Common/DataMultiVer/CompareDataVerSelect.ascx?TaskId={0}&MasterKeys={1}&Domains={2}{3}", _studio.Services.WorkingTask.ID,
                entityBase64Str, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode);
            var wd = new WebWindowDefine("选择比较版本", requestURL, true);
            wd.Name = "CompareDataVerSelect";
            wd.Width = 400;
            wd.Height = 300;

            _studio.Services.OpenWindow(wd);
        }

        /// <summary>
        /// Switches to comparison mode against current data: it resets the version number to 0,
        /// turns history viewing off, enables the items, reloads the editor and refreshes the
        /// comparison view.
        /// </summary>
        public void OnCompareDataVersion(object sender, object msg)
        {
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            this._studio.Services.UserData["FloatRegId"] = 0;
            this._studio.Services.CurrentDataVerNo = 0;
            this._studio.Services.UserData["IsViewHistoryDataVer"] = false;
            this._studio.Services.UserData["DataCompare"] = true;
            _isCompareDataVersion = true;
            EnabledButtonState(true);
            if (this._studio.CurFormEditor != null)
            {
                this._studio.CurFormEditor.LoadData();
            }
            var csDataItem = (CsDataItem)msg;
            _studio.InfoViewer.SendInformation(new Information("CompareDataVersion", csDataItem, true));
        }

        /// <summary>
        /// Returns to current data by clearing the version number and both mode flags, enabling the
        /// items and reloading the editor.
        /// </summary>
        public void CancelDataVersion(string name)
        {
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            this._studio.Services.UserData["FloatRegId"] = 0;
            this._studio.Services.CurrentDataVerNo = 0;
            this._studio.Services.UserData["IsViewHistoryDataVer"] = false;
            this._studio.Services.UserData["DataCompare"] = false;
            EnabledButtonState(true);
            if (this._studio.CurFormEditor != null)
            {
                this._studio.CurFormEditor.LoadData();
            }
        }


        /// <summary>
        /// The title is not used; only the message text reaches the toolbar.
        /// </summary>
        private void ShowMessage(string title, string message)
        {
            this._studio.ToolBar.SetMessage(message);
        }

        /// <summary>
        /// Closes every check, formula and version view, and resets the version state and the
        /// sub-check flags, so the next entity starts with no stale results.
        /// </summary>
        private void BeforeEntitySelect(NameValueSet allEntityKeys, int enityViewId, object newEntityKey, string title)
        {
            _studio.InfoViewer.CloseView("FormCheck");
            _studio.InfoViewer.CloseView("FmlView");
            _studio.InfoViewer.CloseView("TaskCheck");
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("CompareDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            _studio.InfoViewer.CloseView("ViewComment");
            this._studio.Services.UserData["FloatRegId"] = 0;
            this._studio.Services.CurrentDataVerNo = 0;
            this._studio.Services.UserData["IsViewHistoryDataVer"] = false;
            _isCompareDataVersion = false;
            if (this._studio.Services.UserData.ContainsKey("IsSubChecked"))
            {
                this._studio.Services.UserData.Remove("IsSubChecked");
            }
            if (this._studio.Services.UserData.ContainsKey("SubCheckedHasError"))
            {
                this._studio.Services.UserData.Remove("SubCheckedHasError");
            }
        }

        /// <summary>
        /// Queries the entity table of a view at the date ToDate gives for the second entity key,
        /// which is read as a period string, limited to the working task and data area.
        /// </summary>
        private IEntityTable GetEntityTableByEntityViewId(NameValueSet allEntityKeys, int entityViewId)
        {
            var pw = new PeriodWrapper(allEntityKeys[1].ToString());
            var currentEntityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewId);
            var query = EntityUtil.NewEntityQuery(_context, currentEntityView, ToDate(pw));
            query.DefaultTaskId = _studio.Services.WorkingTask.ID;
            query.DataAreaCode = _studio.Services.DataAreaCode;
            return query.ExecuteQuery(_context);
        }

        /// <summary>
        /// Moves the period's last date back to a start date according to its Type. Type 1 gives
        /// January 1 of that year. Type 3 keeps the day and goes back two months; for example month
        /// 6, day 30 gives month 4, day 30. Type 4 gives the first of the month. Type 7 subtracts
        /// six hours. Any other type returns the last date unchanged.
        /// </summary>
        private DateTime ToDate(PeriodWrapper _PeriodWrapper)
        {
            var d = _PeriodWrapper.GetLastestDate();
            if (_PeriodWrapper.Type == 1)
            {
                return new DateTime(d.Year, 1, 1);
            }
            if (_PeriodWrapper.Type == 3)
            {
                return new DateTime(d.Year, d.Month - 2, d.Day);
            }
            if (_PeriodWrapper.Type == 4)
            {
                return new DateTime(d.Year, d.Month, 1);
            }
            if (_PeriodWrapper.Type == 7)
            {
                return d.Subtract(new TimeSpan(6, 0, 0));
            }
            return d;
        }

        /// <summary>
        /// Used when there is no editor yet; it runs the same per-form set-up as a data load.
        /// </summary>
        private void FormSelect(int oldFormId, int newFormId)
        {
            this.DataLoad(newFormId);
        }

        /// <summary>
        /// Runs the per-form set-up, then sets the version text item: the version title when a
        /// historical version is viewed, and the current-data label otherwise.
        /// </summary>
        private void BeforeDataLoad(int formId, NameValueSet masterKeys)
        {
            this.DataLoad(formId);
            var defineData = new DataVersionDefine();
            if (_studio.Services.CurrentDataVerNo > 0)
            {
                defineData = DataMultiVerFactory.GetDataMultiVerServiceInstance().GetDataVersionDefine(_studio.Services.CurrentDataVerNo);
                _studio.ToolBar.UpdateItemData("DataInput_Fml_CurViewDataVersion", defineData.VersionTitle);
            }
            else
            {
                _studio.ToolBar.UpdateItemData("DataInput_Fml_CurViewDataVersion", "当前数据");
            }
        }

        /// <summary>
        /// Button permissions depend on the loaded form and its upload state, so they are refreshed
        /// after each load.
        /// </summary>
        private void AfterDataLoad(int formId, NameValueSet masterKeys)
        {
            this.RefreshButtonState();
        }

        /// <summary>
        /// Prepares cell state for a form. It runs the warning check to colour cells, locks and
        /// colours auto-calculated links, locks fields the user cannot write, and applies the EFDC
        /// cells. It then records whether the entity is writable and closes stale check views. It
        /// needs both a default scheme and an editor.
        /// </summary>
        private void DataLoad(int formId)
        {
            if (_defaultSchemeId <= 0 || _studio.CurFormEditor == null)
                return;

            if (_defaultSchemeId > 0)
            {
                // Reset before the warning run so that the levels below come only from this load.
                WarningDataLinks = new Dictionary<int, int>();
                _gradWarnningResults = new GradeWarningResults();
                _isLoadCheck = true;
                RunWarnningFormulas("warnning");
                _isLoadCheck = false;
                List<int> autoCalcLinks = _dataAssist.GetAutoCalcDataLinks(_taskId, _defaultSchemeId, formId);
                foreach (int dataLink in autoCalcLinks)
                {
                    _studio.CurFormEditor.SetDataLinkReadOnly(dataLink, true);
                    // The auto-calc colour is applied only where no warning, or a level-0 warning,
                    // was recorded, so warning colours stay visible.
                    if (!WarningDataLinks.ContainsKey(dataLink) || WarningDataLinks[dataLink] == 0)
                        _studio.CurFormEditor.ChangeDataLinkColor(dataLink, null, _autoCalcColor);
                }
                // Field authority is applied only when the option is on: each data link whose
                // field the user cannot write becomes read-only.
                if (DataOptions.EnableFieldAuthority)
                {
                    IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    //获取Form中的所有DataRegion
                    IList<DataRegionDefine> regions = controller.GetAllRegionsInForm(formId);
                    if (regions != null)
                    {
                        foreach (var dataRegion in regions)
                        {
                            //　获取特定DataRegion下的fieldId和DataLink的Map集合 根据links和RegionID
                            Dictionary<int, FieldDefine> fieldBylinks = controller.GetFieldsDictionaryByLinksInRegion(dataRegion.ID);
                            //依次遍历map，获取fieldid，调用CanwriteField
                            foreach (var fieldByLink in fieldBylinks)
                            {
                                var filedDefine = fieldByLink.Value;
                                if (filedDefine == null) continue;
                                //没权限，只读
                                if (!DataAuthority.CanWriteField(_context, filedDefine))
                                    _studio.CurFormEditor.SetDataLinkReadOnly(fieldByLink.Key, true);
                            }
                        }

                    }

                }
            }
            {
                //EFDC--绑定一个路径，如果有，根据条件进行财务主子系统取值
                if (!string.IsNullOrEmpty(EfdcSysOption.EfdcHttpUrl))
                {
                    // Created once and reused; its context is refreshed on each load.
                    if (cwExtractionApi == null)
                    {
                        cwExtractionApi = ExtractionFactory.CreateExtractionHelper();
                    }

                    cwExtractionApi.ExtractionContext = _context;

                    // The lookup uses the first selected entity key with the task, period, data
                    // area and form.
                    var cwDataLinks = cwExtractionApi.GetCwDataLinks(_taskId,
                        _studio.Services.WorkPeriod, _studio.Services.DataAreaCode,
                        _studio.EntitySelector.EntityKeys[0].ToString(), formId);

                    if (cwDataLinks != null && cwDataLinks.Count > 0)
                    {
                        foreach (var dataLink in cwDataLinks)
                        {
                            _studio.CurFormEditor.ChangeDataLinkColor(dataLink, null, CheckSysOption.EfdcColor);
                            // EFDC cells are always recoloured, and are locked unless
                            // EfdcCellAllEdit allows editing them.
                            if (!EfdcSysOption.EfdcCellAllEdit)
                            {
                                _studio.CurFormEditor.SetDataLinkReadOnly(dataLink, true);
                            }

                        }

                    }
                }

                // Stored as the string "1" or "0".
                this._studio.Services.UserData["IsEntityWritable"] =
                    DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId) ? "1" : "0";

                _studio.InfoViewer.CloseView("FormCheck");
                _studio.InfoViewer.CloseView("FmlView");
            }
        }

        private void AfterFormChange(int oldFormId, int newFormId)
        {
        }

        /// <summary>
        /// Runs after each save. Deleting a form skips it. With RunAutoCalcOnFormSave set, it first
        /// runs the default scheme's automatic formulas for the form, with manual formulas turned
        /// off. When the task's VerifyOnFormSave is set, it then checks the form. The same runner
        /// is prepared again for the check.
        /// </summary>
        public void OnDataSaveCheck(int formId, NameValueSet masterKeys)
        {
            var formEditor = _studio.CurFormEditor as CaltaFen.ROL.UI.DataInput.New.FormEditor.FormEditorBase;
            if (formEditor != null && Convert.ToBoolean(((CaltaFen.ROL.UI.Core.Model)formEditor).Provider["IsDeleteForm"]))
            {
                return;
            }
            if (_defaultSchemeId <= 0)
                return;

            var fmlRunner = GetFormulaRunner();
            if (DataOptions.RunAutoCalcOnFormSave)
            {
                var calcParams = new FmlCalcParams(_taskId, _defaultSchemeId);
                calcParams.RunFormId = formId;
                calcParams.RunManualCalc = false;
                fmlRunner.Prepare(_dataAreaCode, calcParams);
                fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
            }

            try
            {
                var dataOption = new DataOptions(_taskId);
                // Returns inside the try, so without VerifyOnFormSave no check runs and no result
                // view changes.
                if (!dataOption.VerifyOnFormSave) return;
                ExcuteCheck(formId, fmlRunner);
                _isDataSaveCheck = true;
                CheckFinished(_context);
                _isDataSaveCheck = false;
            }
            catch (TooManyError)
            {
            }
        }

        /// <summary>
        /// _errorCache is reset here, so each save-check starts with fresh buckets.
        /// </summary>
        private void ExcuteCheck(int formId, IFormulaRunner fmlRunner)
        {
            var checkParams = new FmlCheckParams(_taskId, _defaultSchemeId);
            checkParams.RunFormId = formId;
            checkParams.RunJobKind = CheckJobKind.Check;
            this._errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
            this._isWarnning = false;
            CheckDataAccess = null;
            this._errorCache.Add(0, new SortedList<string, List<CheckErrorData>>());
            this._errorCache[0].Add(SystemFormulaTag, new List<CheckErrorData>());
            this._errorCache.Add(formId, new SortedList<string, List<CheckErrorData>>());
            this._errorCache[formId].Add(SystemFormulaTag, new List<CheckErrorData>());
            _isAllCheck = false;
            _errorCount = 0;
            _studio.InfoViewer.CloseView("FormCheck");
            _studio.InfoViewer.CloseView("TaskCheck");
            fmlRunner.Prepare(_dataAreaCode, checkParams, this, (string)_studio.EntitySelector.EntityKeys["时期"]);
            fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
        }

        /// <summary>
        /// Handles every calculate and check item. The parameter stored under the clicked name
        /// selects one of four actions; CalcAll and CheckAll widen the run to all forms with a form
        /// id of -1. A calculate run checks permissions and upload state, logs, prepares and
        /// executes, then reloads the editor. A check run seeds the buckets, executes and calls
        /// CheckFinished.
        /// </summary>
        public void RunFormulas(string code)
        {
            if (_studio.CurFormEditor == null || _studio.EntitySelector.EntityKeys.Count == 0)
                return;

            //清空上次检查的错误缓存数据
            this._errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();

            FmlButtonParam param;
            if (!_buttonClickParams.TryGetValue(code, out param))
                return;
            IsInvalidDataValue = false;//运算按钮可用标记 2014/1/20
            this._isWarnning = false;
            // Only CheckAll opens a persisted record again through PrepareBaseInfor, so
            // single-form checks and calculations are not stored.
            CheckDataAccess = null;
            string actionName = null;
            int runFormId = _studio.FormSelector.ActiveFormId;
            int schemeId = param.SchemeId;
            bool fmlCalc = true;

            switch (param.Action)
            {
                case FmlButtonAction.CalcForm:
                    actionName = "在线客户端_单表运算";
                    break;
                case FmlButtonAction.CalcAll:
                    actionName = "在线客户端_全部运算";
                    runFormId = -1;
                    break;
                case FmlButtonAction.CheckForm:
                    actionName = "在线客户端_单表审核";
                    fmlCalc = false;
                    break;
                case FmlButtonAction.CheckAll:
                    actionName = "在线客户端_全部审核";
                    fmlCalc = false;
                    runFormId = -1;
                    PrepareBaseInfor(schemeId);
                    break;
                default:
                    return;
            }

            // A calculation needs write permission on the selected entities; without it the click
            // is silently ignored.
            if (fmlCalc && !DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId))
                return;
            string entityDimName = DataInputCommon.GetEntityDimName(_context, this._studio.Services.WorkingTask.ID);
            string entityKey = this._studio.EntitySelector.EntityKeys[entityDimName].ToString();
            IFormulaRunner fmlRunner = GetFormulaRunner();

            if (fmlCalc)
            {
                //实现多种方案的运算的时候：如果对当前任务中的表单或单位信息处于只读状态则给出提示
                if (runFormId < 0 || schemeId != _defaultSchemeId)
                {
                    Dictionary<int, RolDataState> dataStates = new Dictionary<int, RolDataState>();
                    bool allow = DataInputCommon.CanEditDataByFormState(_taskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, entityKey, ref dataStates);
                    if (!allow)
                    {
                        if (schemeId != _defaultSchemeId)
                        {
                            IRunTimFormulaWithAuthority fmlCtl = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(_context);
                            FormulaSchemeDefine scheme = fmlCtl.QueryFormulaScheme(schemeId);
                            // Example: scheme 5 titled "Extra" is shown as "5 | Extra"; a missing
                            // scheme or title shows only "5".
                            string schemeTitle = scheme == null || scheme.Title == null ? schemeId.ToString() : schemeId + " | " + scheme.Title;
                            this.ShowMessage("系统提示", string.Format("当前部分表单处于" + StaticName.Upload + "状态，不允许按方案【{0}】进行运算", schemeTitle));
                        }
                        else
                            this.ShowMessage("系统提示", string.Format("当前部分表单处于" + StaticName.Upload + "状态，不允许进行【{0}】", "全部运算"));
                        return;
                    }
                }
                string logContent = "录入运算信息：" + this._studio.EntitySelector.EntityTitle +
                    "[" + entityKey + "], 任务-" + _studio.Services.WorkingTask.Title +
                    "[" + _taskId + "],时期－" + _studio.Services.WorkPeriod.ToString();
                if (runFormId > 0)
                    logContent += ", 表单" + this._studio.FormSelector.ActiveFormDefine.Title + "[" +
                            this._studio.FormSelector.ActiveFormDefine.Code + "]";
                else
                    logContent += "所有表单";

                LogInfo log = LogUtils.NewLogInfo(LogKind.Client, actionName, logContent, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
                _context.LogOutsideTransaction(log);

                FmlCalcParams calcParams = new FmlCalcParams(_taskId, schemeId);
                if (runFormId >= 0)
                {
                    //表单运算权限控制
                    if (_studio.Services.IsSupportWorkflow && !_studio.Services.IsDataAdmin &&
                        (this._studio.Services.CurrentWorkItem == null || !_studio.Services.CurrentWork.CanEdit) ||
                        !_studio.Services.IsSupportWorkflow && !DataAuthority.CanWriteForm(_context, runFormId))
                    {
                        ShowMessage("公式运算", "对当前表单没有写权限，不能进行运算！");
                        return;
                    }
                    calcParams.RunFormId = runFormId;
                }
                else if (_studio.Services.IsSupportWorkflow && !_studio.Services.IsDataAdmin)
                {
                    var workInfo = this._studio.Services.CurrentWork;
                    if (workInfo != null)
                    {
                        calcParams.RunFormIds = workInfo.GetAllForms();
                    }
                }
                else
                {
                    // Outside workflow, the form list comes from GetCanOperateFormsInTask with
                    // argument 1, while the check paths pass 0.
                    calcParams.RunFormIds = DataAuthority.GetCanOperateFormsInTask(_context, _taskId, 1);
                }

                fmlRunner.Prepare(_dataAreaCode, calcParams, (string)_studio.EntitySelector.EntityKeys["时期"]);
            }
            else
            {
                string logContent = "录入审核信息：" + this._studio.EntitySelector.EntityTitle +
                    "[" + entityKey + "], 任务-" + _studio.Services.WorkingTask.Title +
                    "[" + _taskId + "],时期－" + _studio.Services.WorkPeriod.ToString();
                if (runFormId > 0)
                    logContent += ", 表单" + this._studio.FormSelector.ActiveFormDefine.Title + "[" +
                            this._studio.FormSelector.ActiveFormDefine.Code + "]";
                else
                    logContent += "所有表单";
                LogInfo log = LogUtils.NewLogInfo(LogKind.Client, actionName, logContent, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
                _context.LogOutsideTransaction(log);
                FmlCheckParams checkParams = new FmlCheckParams(_taskId, schemeId);
                if (runFormId >= 0)
                {
                    // Same seeding as the warning run: form 0 and the run form for one form, or
                    // every operable form for all forms.
                    checkParams.RunFormId = runFormId;
                    this._errorCache.Add(0, new SortedList<string, List<CheckErrorData>>());
                    this._errorCache[0].Add(SystemFormulaTag, new List<CheckErrorData>());
                    this._errorCache.Add(runFormId, new SortedList<string, List<CheckErrorData>>());
                    this._errorCache[runFormId].Add(SystemFormulaTag, new List<CheckErrorData>());
                }
                else
                {
                    var formIds = DataAuthority.GetCanOperateFormsInTask(_context, _taskId, 0);
                    checkParams.RunFormIds = formIds;
                    foreach (int id in formIds)
                    {
                        this._errorCache.Add(id, new SortedList<string, List<CheckErrorData>>());
                        this._errorCache[id].Add(SystemFormulaTag, new List<CheckErrorData>());
                    }
                }
                // The check items also run warning-level formulas, while SetCheckParam decides
                // this from the task level for uploads.
                checkParams.RunWarnningCheck = true;
                checkParams.RunJobKind = CheckJobKind.Check;
                fmlRunner.Prepare(_dataAreaCode, checkParams, this, (string)_studio.EntitySelector.EntityKeys["时期"]);

                _isAllCheck = runFormId < 0;
                _errorCount = 0;
            }

            // With no matching formulas, the user sees a no-formula message and, for checks, the
            // stale result view is closed.
            if (!fmlRunner.HasFormula)
            {
                if (fmlCalc)
                    ShowMessage("公式运算", "没有可用运算公式！");
                else
                {
                    var showView = _isAllCheck ? "TaskCheck" : "FormCheck";
                    _studio.InfoViewer.CloseView(showView);
                    ShowMessage("公式审核", "没有可用审核公式！");
                }
                return;
            }
            try
            {
                fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
            }
            catch (TooManyError)
            {
            }
            catch (InvalidDataValueException)//2014/1/20 --Begin
            {
                IsInvalidDataValue = true;//运算按钮可用标记
                ShowMessage("公式执行错误", "系统中当前正在运算和审核的用户达到最大人数，请稍候重新尝试。");//单线程下的数据运算提示
                return;
            }

            // After a calculation the editor reloads to show the computed values. After a check
            // the results are rendered by CheckFinished.
            if (fmlCalc)
            {
                _studio.CurFormEditor.LoadData();
                ShowMessage("公式运算", (runFormId < 0 ? "全部" : "") + "运算已完成！");
            }
            else
            {
                CheckFinished(_context);
            }
        }

        /** @brief   获取公式执行器 */
        IFormulaRunner GetFormulaRunner()
        {
            //在通过接口方法执行过程中，可以修改接口的执行参数
            var scriptManager = (IScriptManager)Context.GetRolContext(_context).Instance.ScriptCache;
            object scriptInstance = scriptManager.GetScriptInstance(_context, _taskId, "OnBeforeFmlRun");

            if (scriptInstance != null)
            {
                MethodInfo onExecMethod = scriptInstance.GetType().GetMethod("OnBeforeFmlRun");

                if (onExecMethod != null)
                    onExecMethod.Invoke(scriptInstance, new object[] { _studio });
            }

            IFormulaRunner calculator = DefaultDataAccessProvider.NewFormulaRunner(_context);
            return calculator;
        }

        /** @brief   查看出错说明 */
        public void ViewErrorExpler(string code)
        {
            var urlstr = CheckFactory.GetCheckResultInstance().GetCheckResultUrl(false, false, WriteBackButtonStyle.All, false, _studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode);

            var wd = new WebWindowDefine("查看错误说明", urlstr, true);
            wd.FullScreen = true;
            wd.Buttons = "close";
            wd.Resizable = true;
            _studio.Services.OpenWindow(wd);
        }

        public void OnBatchCheckChildren(string name)
        {
            BatchCheck(false);
        }

        public void OnBatchCheckAllChildren(string name)
        {
            BatchCheck(true);
        }

        /// <summary>
        /// Checks the children of the first selected entity with the default scheme. With
        /// isAllChild false it checks direct children, and with true all descendants. Errors go to
        /// the database through the processor. The selector must be a
        /// Model&lt;IEntitySelectorProvider&gt; for the casts to work.
        /// </summary>
        private void BatchCheck(bool isAllChild)
        {
            var schemeIDList = new List<int>(1) { _defaultSchemeId };
            var entityViewID = ((CaltaFen.ROL.UI.Model.Model<IEntitySelectorProvider>)_studio.EntitySelector).Provider.EntityViewId;
            var entityGroupID = ((CaltaFen.ROL.UI.Model.Model<IEntitySelectorProvider>)_studio.EntitySelector).Provider.EntityGroupId;
            var entityCheck = CheckFactory.NewCheckEntityForSequence(_context, _taskId, entityViewID, entityGroupID,
                _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[0].ToString(), isAllChild);
            var form = CheckFactory.NewCheckForms();
            var check = CheckFactory.NewSyncCheck(_taskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, form, schemeIDList, "审核直接下级", 0);
            var process = CheckFactory.NewCheckErrorProcesserWithDb(check);

            check.BatchRunCheck(_context, entityCheck, process);
            _studio.ToolBar.SetMessage("审核完成！");
        }

        /// <summary>
        /// Returns one entry for the last non-period master entity, mapped to the child keys of the
        /// first selected entity, and one entry for the first other master entity, mapped to a
        /// one-item list holding the work period. Example: masters [10, 20] with 20 a period entity
        /// give {10: children, 20: [period]}. A third master entity is left out.
        /// </summary>
        private Dictionary<int, IList> GetEntityList(bool IsAllChild)
        {
            IList<IDataRow> childrenRows = null;
            Dictionary<int, IList> resultDic = new Dictionary<int, IList>();

            var periods = new List<string>();
            periods.Add(_studio.Services.WorkPeriod);
            var entityKeys = new List<string>();
            var task = _studio.Services.WorkingTask;
            int entityId = 0;
            var dataAssist = DefaultDataAccessProvider.NewSimpleAccess(_context);
            foreach (var tempEntityId in task.MasterEntitiesID)
            {
                var currentEntityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(tempEntityId);
                if (!dataAssist.IsPeriodEntity(currentEntityView.TableID))
                {
                    entityId = tempEntityId;
                }
            }
            var table = GetEntityTableByEntityViewId(_studio.EntitySelector.EntityKeys, entityId);
            if (IsAllChild)
            {
                childrenRows = table.GetAllChildRows(_studio.EntitySelector.EntityKeys[0]);
            }
            else
            {
                childrenRows = table.GetChildRows(_studio.EntitySelector.EntityKeys[0]);
            }
            for (int rowIndex = 0; rowIndex < childrenRows.Count; rowIndex++)
            {
                entityKeys.Add(childrenRows[rowIndex].EntityKey.ToString());
            }
            bool isAdded = false;
            bool isAddedTw = false;
            foreach (var tempEntryId in task.MasterEntitiesID)
            {
                if (tempEntryId == entityId && !isAdded)
                {
                    resultDic.Add(tempEntryId, entityKeys);
                    isAdded = true;
                }
                else if (!isAddedTw)
                {
                    resultDic.Add(tempEntryId, periods);
                    isAddedTw = true;
                }
            }

            return resultDic;
        }

        public void OnGatherChildren(string name)
        {
            // true means same grade, which makes the gather non-recursive, so only direct children
            // are gathered.
            PreparaAndGather(true);
        }

        public void OnGatherAllChildren(string name)
        {
            // false makes the gather recursive over all descendants.
            PreparaAndGather(false);
        }
        /// <summary>
        /// Builds a downward gather condition for the first selected entity and the period. It
        /// validates the floating-row template settings, runs the node gather, logs it and waits
        /// for the job to finish. Any exception, including a job error raised by GetCurProcess,
        /// becomes the failure message.
        /// </summary>
        public void PreparaAndGather(bool sameGrade)
        {
            CaltaFen.ROL.Gather.GatherMgr gatherMgr = new CaltaFen.ROL.Gather.GatherMgr();
            var masterKeyValue = _studio.EntitySelector.EntityKeys[0].ToString();
            var currentJobGuid = Guid.Empty;
            Dictionary<string, CaltaFen.ROL.Gather.FloatSetting> templetSetting;
            CaltaFen.ROL.UI.Gather.GatherHelper gatherHelper = InitHelper();
            CaltaFen.ROL.Gather.GatherCondition condition = new CaltaFen.ROL.Gather.GatherCondition();
            condition.CurTask = gatherHelper.GetCurTaskDefine();
            condition.IsRecursive = !sameGrade;
            condition.GatherDirection = CaltaFen.ROL.Gather.GatherDirection.Down;
            TaskDefine task = _studio.Services.WorkingTask;
            var entitViews = CaltaFen.ROL.Gather.GatherParamsGetter.FindEntityView(task, 0, _context);
            // The gather uses the first entity view returned for the task.
            condition.EntityViewId = entitViews[0].ID;
            condition.FloatGatherSetting = gatherHelper.GetFloatSetting(gatherHelper.GetDefaultTemplet(out templetSetting));
            List<string> checkResult = gatherHelper.CheckFloatSetting(condition.FloatGatherSetting.Values, condition.CurTask);
            if (checkResult.Count > 0)
            {
                // Every problem with the floating-row settings is listed and the gather does not
                // start.
                _studio.ToolBar.SetMessage("浮动行设置有误：\r\n" + string.Join("\r\n", checkResult.ToArray()));
                return;
            }
            condition.GatherFormFilter = "";
            condition.GatherFormIdList = "";
            condition.PeriodList = _studio.EntitySelector.EntityKeys[1].ToString();

            var areaMgr = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            condition.SourceDataArea = string.IsNullOrEmpty(_dataAreaCode) ? null : areaMgr.QueryDataAreaByCode(_dataAreaCode);

            var bbdm = "";
            var bbztflag = "";

            // The direction was set to Down above, so this branch is not taken and bbdm and
            // bbztflag stay empty strings.
            if (condition.GatherDirection == CaltaFen.ROL.Gather.GatherDirection.Up)
            {
                bbztflag = "1";
                bbdm = "BBLX";
            }
            gatherHelper.FindDefaultEntityView(_context);
            try
            {
                gatherMgr.ExecNodeGather(_context, masterKeyValue, condition, bbdm, bbztflag);
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Client, "在线客户端_节点汇总",
                    "用户(" + Context.GetRolContext(_context).UserName + ")执行汇总", Context.GetRolContext(_context).UserID, "数据录入"));
                currentJobGuid = gatherMgr.JobGuid;
                GetCurProcess(currentJobGuid);
                _studio.ToolBar.SetMessage("汇总成功！");
            }
            catch (Exception ex)
            {
                _studio.ToolBar.SetMessage("汇总失败：" + ex.Message);
            }
        }


        private CaltaFen.ROL.UI.Gather.GatherHelper InitHelper()
        {
            CaltaFen.ROL.UI.Gather.GatherHelper gatherHelper = new CaltaFen.ROL.UI.Gather.GatherHelper(_context);
            gatherHelper.TaskId = _taskId;
            return gatherHelper;
        }

        /// <summary> 显示当前运行的子线程信息 </summary>
        /// <param name="guid"></param>
        public void GetCurProcess(Guid guid)
        {
            CaltaFen.ROL.DataAccess.State.JobState state;
            do
            {
                state = CaltaFen.ROL.DataAccess.State.JobStateManager.GetJobState(guid);
                if (state.ErrorException != null)
                {
                    throw new Exception(state.ErrorException.Message);
                }
            } while (!state.IsFinished);
        }

        /// <summary> 最多审核错误条数 </summary>
        protected int MaxErrorCount
        {
            get
            {
                _maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
                if (_maxErrorCount < 10)
                    _maxErrorCount = 100;
                if (_maxErrorCount > 1000)
                    _maxErrorCount = 1000;
                return _maxErrorCount;
            }
        }

        /// <summary>
        /// Adapter for the string-keyed listener; msg must implement ICheckMsg or the cast throws.
        /// </summary>
        public void OnCsCheckBeforeUpload(string sender, object msg)
        {
            OnCheckBeforeUpload(sender, (ICheckMsg)msg);
        }

        /// <summary>
        /// Runs the pre-upload check and writes the result back into msg. The fields set are
        /// whether explained errors exist, whether unexplained blocking errors exist, and whether
        /// upload may proceed with explanations. Without a default scheme, it reports no errors.
        /// </summary>
        public void OnCheckBeforeUpload(object sender, ICheckMsg msg)
        {
            if (_defaultSchemeId <= 0)
            {
                msg.HasExplainedError = false;
                msg.HasNotExplainedError = false;
                return;
            }
            var finalAccount = FinalAccountsFactory.GetServiceForFinalAccounts();
            var nonDefaultFormulaParams = finalAccount.GetNonDefaultFormulaParamsForFinalAccounts();
            object bblx; List<string> ingoreBbbbblx, lstcustomFmls;
            // Extra final-account schemes are added when the entity data has a BBLX value that is
            // not in the IngoreBBLX list and the task sign matches the audit task sign. Configured
            // names missing from _formulaDic are skipped.
            if (this._studio.EntitySelector.EntityData.TryGetValue("BBLX", out bblx) &&
               nonDefaultFormulaParams.TryGetValue("IngoreBBLX", out ingoreBbbbblx) &&
               nonDefaultFormulaParams.TryGetValue("NonDefaultFormulas", out lstcustomFmls) &&
               bblx != null && !ingoreBbbbblx.Contains(bblx.ToString()))
            {
                if (msg.RunSchemeIds == null)
                    msg.RunSchemeIds = new List<int>(lstcustomFmls.Count);

                if (this._studio.Services.WorkingTask.TaskSign.Equals(FinalAccountsParasHelper.GetInstace().AuditTaskSign))
                {
                    int fid;
                    foreach (var fmlname in lstcustomFmls)
                    {
                        if (_formulaDic.TryGetValue(fmlname, out fid))
                            msg.RunSchemeIds.Add(fid);
                    }
                }
            }
            FmlCheckParams calcParams = new FmlCheckParams(_taskId, _defaultSchemeId);
            if (msg.RunSchemeIds != null && msg.RunSchemeIds.Count > 0)
            {
                // The default scheme is added after any extra ones; for example [8, 9] becomes [8,
                // 9, 3] with default 3.
                msg.RunSchemeIds.Add(_defaultSchemeId);
                calcParams.RunSchemeIds = msg.RunSchemeIds;
            }

            SetCheckParam(ref calcParams, msg.ActionContexts);
            // Run forms come from the message first. Otherwise they come from the workflow action
            // contexts with 0 put in front for cross-form formulas, so [12, 15] becomes [0, 12,
            // 15]. Otherwise they are all operable forms.
            if (msg.FormIds != null)
                calcParams.RunFormIds = msg.FormIds;
            else if (msg.ActionContexts != null)
            {
                var formIds = new List<int>(msg.ActionContexts.FormIds);
                formIds.Insert(0, 0);
                calcParams.RunFormIds = formIds;
            }
            else
            {
                calcParams.RunFormIds = DataAuthority.GetCanOperateFormsInTask(_context, _taskId, 0);
            }
            // Every run form needs an error bucket before Execute. _errorCache is reset first so
            // keys from an earlier run do not clash.
            this._errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
            foreach (int id in calcParams.RunFormIds)
            {
                this._errorCache.Add(id, new SortedList<string, List<CheckErrorData>>());
                this._errorCache[id].Add(SystemFormulaTag, new List<CheckErrorData>());
            }

            // Without workflow, every job kind runs. With workflow, the two "must succeed" flags
            // choose All, Check or Calc; when both are false, the job kind keeps its default.
            if (msg.ActionContexts == null)
                calcParams.RunJobKind = CheckJobKind.All;
            else
            {
                _isWorkFlow = true;
                _workFlowCheckOptions = msg.CheckOption;
                if (msg.ActionContexts.IsMustCheckSucceeded && msg.ActionContexts.IsMustWarnCheckSucceeded)
                    calcParams.RunJobKind = CheckJobKind.All;
                else if (msg.ActionContexts.IsMustCheckSucceeded && !msg.ActionContexts.IsMustWarnCheckSucceeded)
                    calcParams.RunJobKind = CheckJobKind.Check;
                else if (!msg.ActionContexts.IsMustCheckSucceeded && msg.ActionContexts.IsMustWarnCheckSucceeded)
                    calcParams.RunJobKind = CheckJobKind.Calc;
            }
            IFormulaRunner fmlRunner = GetFormulaRunner();
            fmlRunner.Prepare(_dataAreaCode, calcParams, this, (string)_studio.EntitySelector.EntityKeys["时期"]);
            // The counters LogCheckError updates are reset here, after Prepare and before Execute.
            _isAllCheck = true;
            _errorCount = 0;
            _submitErrorCount = 0;
            _hasExplainError = false;
            _canUploadIfExplained = false;
            _haveError = false;
            this._isWarnning = false;
            _submitCheckLevel = _studio.Services.WorkingTask.SubmitCheckLevel;
            if (fmlRunner.HasFormula)
            {

                _checkAccess = new CheckDataAccessImpl(_context.Dao);
                try
                {
                    fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
                }
                catch (TooManyError)
                {
                    _hasExplainError = true;
                    _submitErrorCount = 9999;
                }
            }
            msg.HasExplainedError = _hasExplainError;
            msg.HasNotExplainedError = _submitErrorCount > 0;
            msg.CanUploadIfExplained = _canUploadIfExplained;
            CheckBeforeUploadFinished();
        }

        #region 分层审核
        /// <summary>
        /// For workflow uploads, only error-level formulas run. Otherwise the task's
        /// SubmitCheckLevel chooses the error, info and warning flags; for example OnlyPromp runs
        /// errors and warnings but not info.
        /// </summary>
        private void SetCheckParam(ref FmlCheckParams param, CaltaFen.ROL.Workflow.Report.Workflow.ActionContextCollection actionContexts)
        {
            if (actionContexts != null)
            {
                param.RunErrorCheck = true;
                param.RunInfoCheck = false;
                param.RunWarnningCheck = false;
                return;
            }
            switch (_studio.Services.WorkingTask.SubmitCheckLevel)//根据任务的设置修改审核的方式
            {
                case TaskSubmitCheckLevel.None:
                    param.RunErrorCheck = false;
                    param.RunInfoCheck = false;
                    param.RunWarnningCheck = false;
                    break;
                case TaskSubmitCheckLevel.All:
                    param.RunErrorCheck = true;
                    param.RunInfoCheck = true;
                    param.RunWarnningCheck = true;
                    break;
                case TaskSubmitCheckLevel.OnlyPromp:
                    param.RunErrorCheck = true;
                    param.RunInfoCheck = false;
                    param.RunWarnningCheck = true;
                    break;
                case TaskSubmitCheckLevel.OnlyError:
                    param.RunErrorCheck = true;
                    param.RunInfoCheck = false;
                    param.RunWarnningCheck = false;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Lists the formulas related to the selected cell in the "FmlView" view: first those that
        /// write it, then those that read it, then the EFDC finance formula when one exists.
        /// Entries share one running number; for example two writers and one reader give 【1】 to
        /// 【3】, and the finance formula 【4】.
        /// </summary>
        public void ShowRelatedFormulas(string code)
        {
            if (_studio.CurFormEditor == null)
                return;

            var curDataLink = _studio.CurFormEditor.CurrentDataLink;
            // A negative data link means no cell is selected.
            if (curDataLink < 0)
                return;
            //from IDataAssist,获取修改和读取dataLink的公式
            var relatedFmls = _dataAssist.GetRelatedFormulas(_taskId, _defaultSchemeId, curDataLink);
            FormulaDefine finaceFormula = null;

            //EFDC--获取表间公式
            if (!string.IsNullOrEmpty(EfdcSysOption.EfdcHttpUrl))
            {
                if (cwExtractionApi == null)
                {
                    cwExtractionApi = ExtractionFactory.CreateExtractionHelper();
                }

                cwExtractionApi.ExtractionContext = _context;
                finaceFormula = cwExtractionApi.GetRelatedFormulas(_taskId, _studio.Services.WorkPeriod,
                    _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[0].ToString(),
                    _studio.FormSelector.ActiveFormDefine.ID, curDataLink);
            }


            // Only when both sources are empty is the view closed and a no-related-formula message
            // shown.
            if (relatedFmls == null && finaceFormula == null)
            {
                _studio.InfoViewer.CloseView("FmlView");
                ShowMessage("相关公式查找", "当前单元格没有任何相关公式！");
                return;
            }
            int order = 1;
            if (relatedFmls != null)
            {
                IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                FormulaDefine defineT;
                foreach (int fmlid in relatedFmls.WriteFormulaIds)
                {
                    // Negative ids and formulas that cannot be found are skipped, and they do not
                    // take a number.
                    if (fmlid < 0)
                        continue;
                    defineT = controller.QueryFormulaDefine(fmlid);
                    if (defineT == null)
                        continue;
                    CheckErrorData tempData = new CheckErrorData();
                    tempData.FmlId = fmlid;
                    tempData.Title = string.Format("【{0}】　", order++);
                    // A FormID above 0 adds the form code and title; otherwise the entry is
                    // labelled as cross-form.
                    if (defineT.FormID > 0)
                    {
                        var formTmp = _formController.QueryFormById(defineT.FormID);
                        tempData.Title += string.Format("[{0}] {1}", formTmp.Code, formTmp.Title);
                    }
                    else
                        tempData.Title += "（表间）";

                    if (defineT.UseCalculate && defineT.UseCheck)
                    {
                        tempData.Title += " — 运算、审核公式";
                    }
                    else if (defineT.UseCalculate)
                    {
                        tempData.Title += " — 运算公式";
                    }
                    else if (defineT.UseCheck)
                    {
                        tempData.Title += " — 审核公式";
                    }
                    // The marker after the title tells written formulas from the read ones that
                    // follow.
                    tempData.Title += "　◆◆修改◆◆";
                    tempData.Kind = defineT.CheckType;
                    tempData.Expression = defineT.Code + "：" + defineT.Expression;
                    tempData.Description = defineT.Description;
                    tempData.ContextData = null;
                    tempData.GroupId = this._dataAssist.GetFormInGroupFromCache(_taskId, defineT.FormID);
                    tempData.FormId = defineT.FormID;
                    tempData.ErrorExplain = new List<string>();
                    tempData.ErrorExplain.Add(defineT.Expression);
                    tempData.DataKeyInfo = null;
                    _studio.InfoViewer.SendInformation(new Information("FmlView", tempData, true));
                }
                FormulaDefine defineG;
                foreach (int fmlid in relatedFmls.ReadFormulaIds)
                {
                    if (fmlid < 0)
                        continue;
                    defineG = controller.QueryFormulaDefine(fmlid);
                    if (defineG == null)
                        continue;
                    CheckErrorData tempData = new CheckErrorData();
                    tempData.FmlId = defineG.ID;
                    tempData.Title = string.Format("【{0}】　", order++);
                    if (defineG.FormID > 0)
                    {
                        var formTmp = _formController.QueryFormById(defineG.FormID);
                        tempData.Title += string.Format("[{0}] {1}", formTmp.Code, formTmp.Title);
                    }
                    else
                        tempData.Title += "（表间）";

                    if (defineG.UseCalculate && defineG.UseCheck)
                    {
                        tempData.Title += " — 运算、审核公式";
                    }
                    else if (defineG.UseCalculate)
                    {
                        tempData.Title += " — 运算公式";
                    }
                    else if (defineG.UseCheck)
                    {
                        tempData.Title += " — 审核公式";
                    }
                    tempData.Title += "　◇◇读取◇◇";

                    tempData.Kind = defineG.CheckType;
                    tempData.Expression = defineG.Code + "：" + defineG.Expression;
                    tempData.Description = defineG.Description;
                    tempData.ContextData = null;
                    tempData.GroupId = this._dataAssist.GetFormInGroupFromCache(_taskId, defineG.FormID);
                    tempData.FormId = defineG.FormID;
                    tempData.ErrorExplain = new List<string>();
                    tempData.ErrorExplain.Add(defineG.Expression);
                    tempData.DataKeyInfo = null;
                    _studio.InfoViewer.SendInformation(new Information("FmlView", tempData, true));
                }
            }

            // The finance formula is shown under the active form and labelled as a finance
            // formula.
            if (finaceFormula != null)
            {
                CheckErrorData tempData = new CheckErrorData();
                tempData.FmlId = finaceFormula.ID;
                tempData.Title = string.Format("【{0}】　", order++);
                tempData.Title += string.Format("[{0}] {1}", _studio.FormSelector.ActiveFormDefine.Code, _studio.FormSelector.ActiveFormDefine.Title);
                tempData.Title += string.Format("{0}", " — 财务公式");

                tempData.Kind = finaceFormula.CheckType;
                tempData.Expression = finaceFormula.Code + "：" + finaceFormula.Expression;
                tempData.Description = finaceFormula.Description;
                tempData.ContextData = null;
                tempData.GroupId = this._dataAssist.GetFormInGroupFromCache(_taskId, _studio.FormSelector.ActiveFormDefine.ID);
                tempData.FormId = _studio.FormSelector.ActiveFormDefine.ID;
                tempData.DataKeyInfo = null;
                tempData.ErrorExplain = new List<string>();
                tempData.ErrorExplain.Add(finaceFormula.Expression);

                _studio.InfoViewer.SendInformation(new Information("FmlView", tempData, true));
            }
        }

        /// <summary>
        /// Called by the runner for each failed expression. It enforces the error limit and filters
        /// by dimension, then colours cells during warning runs. Outside load checks it builds a
        /// CheckErrorData, buffers the rows to persist, files the entry in _errorCache, and during
        /// pre-upload checks updates the blocking and explained counters.
        /// </summary>
        public void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            //错误内容
            FormulaInfo tag = (FormulaInfo)expression.ExtraInfo;
            // Throws before recording, so at most MaxErrorCount errors are kept; for example, with
            // a limit of 100 the call after the 100th counted error throws.
            if (_errorCount >= this.MaxErrorCount)
                throw new TooManyError();
            // A single-form check keeps only errors whose dimensions match the current
            // multi-dimension selection.
            if (!_isAllCheck)
            {
                bool isMatchCurDim = IsCurDimError(currentDimValues);
                if (!isMatchCurDim)
                    return;
            }

            // HTML-encoded because the text is shown in the page.
            errorData = HttpUtility.HtmlEncode(CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData));

            if (_isWarnning)
            {
                // TraceCheckError fills WarningInfos by data link. For each link, the row key is
                // built from the non-master dimensions only, so the colour lands on the matching
                // floating row. The first level seen for a link is kept in WarningDataLinks.
                _gradWarnningResults.TraceCheckError(currentDimValues, expression, errorData);
                foreach (int dataLinkTemp in _gradWarnningResults.WarningInfos.Keys)
                {
                    ISimpleAccess dao = DefaultDataAccessProvider.NewSimpleAccess(_context);
                    var masterDimensions = dao.GetMasterDimensions(_taskId);
                    NameValueSet varList = new NameValueSet();
                    for (int i = 0; i < currentDimValues.Count; i++)
                    {
                        bool isMasterDim = masterDimensions.Contains(currentDimValues.GetName(i));
                        if (!isMasterDim)
                        {
                            varList[currentDimValues.GetName(i)] = currentDimValues[i];
                        }
                    }
                    GradeWarningInfo warningInfo = _gradWarnningResults.WarningInfos[dataLinkTemp];
                    if (!WarningDataLinks.ContainsKey(dataLinkTemp))
                        WarningDataLinks.Add(dataLinkTemp, warningInfo.WarningLevel);
                    // The colour comes from the table indexed by warning level; DelAttrName "wrn"
                    // goes with the colour change.
                    string color = GradeWarning.WarningLevelColors[warningInfo.WarningLevel];
                    CellColorAttr cellColor = new CellColorAttr();
                    cellColor.BackColor = color;
                    cellColor.DataLinkId = dataLinkTemp;
                    if (varList.Count != 0)
                        cellColor.RowKey = varList.ToString();
                    cellColor.DelAttrName = "wrn";
                    _studio.CurFormEditor.ChangeDataLinkColor(cellColor);
                }
                _gradWarnningResults.WarningInfos.Clear();//每次记录后都对警告信息进行清除
            }

            // A load check stops after colouring; nothing is cached, counted or persisted.
            if (_isLoadCheck)
                return;

            CheckErrorData data = new CheckErrorData();
            data.Title = tag.GetErrorTitle();
            data.Kind = tag.CheckKind;

            // Kinds other than Error, Prompt and Warning get a white background.
            switch (tag.CheckKind)
            {
                case FormulaCheckKind.Error: data.CheckErrorColor = CheckSysOption.ErrorColor; break;//错误0xC571;
                case FormulaCheckKind.Prompt: data.CheckErrorColor = CheckSysOption.PromptColor; break;//提示
                case FormulaCheckKind.Warning: data.CheckErrorColor = CheckSysOption.WarningColor; break;//警告
                default: data.CheckErrorColor = "#FFFFFF"; break;//信息表达式
            }

            string oldFmlExpression = expression.Expression;
            string oldFmlDescription = expression.Description;
            FormDefine formDefine = null;
            if (tag.FormId > 0)
            {
                formDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(tag.FormId);
            }
            // For survey forms, the shown expression and description come from the XML held in the
            // description, and the error data is cleared.
            if (formDefine != null && formDefine.FormType == FormType.Survey)
            {
                string expressionwithXml = expression.Description;
                string hiddenTitle = SurveyFormHelper.GetHiddenTitle(expressionwithXml);
                oldFmlExpression = hiddenTitle;
                oldFmlDescription = SurveyFormHelper.GetShowTitle(expressionwithXml);
                errorData = string.Empty;
            }

            string fmlExpression = oldFmlExpression;
            data.Expression = tag.FmlCode + "：" + oldFmlExpression;
            data.Description = oldFmlDescription;

            data.ContextData = errorData;
            data.GroupId = this._dataAssist.GetFormInGroupFromCache(_taskId, tag.FormId);
            data.FormId = tag.FormId;
            data.RelatedDataLinks = GetDataLinkIDs(expression.ReadFieldUIDs);
            data.DataKeyInfo = currentDimValues;
            data.ErrorIndex = _errorCount;
            // Builds a row key by dropping the final "}" of the dimension string and appending the
            // formula id. Example: {DW:"001"} becomes {DW:"001",FmlId:"42"}. An empty string is
            // treated as "{}", so it becomes {FmlId:"42"}.
            string temp = currentDimValues.ToString();
            if (temp.Length == 0)
            {
                temp = "{}";
            }
            temp = temp.Substring(0, temp.LastIndexOf("}"));
            if (temp.IndexOf(":") == -1)
                temp += "FmlId:\"" + tag.FmlId + "\"}";
            else
                temp += ",FmlId:\"" + tag.FmlId + "\"}";
            data.RowKeyInfo = temp;
            // In all-form checks the title also names the form, because errors from many forms
            // share one list.
            if (this._isAllCheck && data.FormId > 0)
            {
                FormDefine formTmp = _formController.QueryFormById(data.FormId);
                data.Title = data.Title + string.Format("[{0}] {1}", formTmp.Code, formTmp.Title);
            }
            // Error rows are buffered only while a persisted check is open, meaning
            // CheckDataAccess was set by PrepareBaseInfor.
            if (CheckDataAccess != null)
            {
                ICheckErrorInfo csCheckerror = new CheckErrorInfoImpl(Guid.NewGuid(), _checkId, data.DataKeyInfo.ToString(), tag.FmlId,
                                                           fmlExpression, 0, data.ContextData, oldFmlDescription, (_studio.EntitySelector.EntityKeys[EntityDimension].ToString()), expression.WildcardValue);
                _checkErrorInfors.Add(csCheckerror);
            }
            // Each formula is recorded once per check, keyed by formula id.
            ICheckFormulaInfo csCheckFml = new CheckFormulaInfoImpl(_checkId, tag.FmlId, tag.FormId, ReturnFormTitle(tag.FormId), tag.CheckKind);
            if (!_checkFormulaInfors.ContainsKey(csCheckFml.FormulaId))
            {
                _checkFormulaInfors.Add(csCheckFml.FormulaId, csCheckFml);
            }
            // The buffer is flushed once it holds more than 30 rows, so it stays small during long
            // checks.
            if (_checkErrorInfors.Count > 30)
            {
                WriteCheckErrors();
            }

            //为每条错误增加第4到6个默认值，判断backcolor是否有值 如果没有判断为不添加，若有则加载
            data.ErrorExplain = AppendErrorExplain(context, data.Title, tag.FmlId, currentDimValues, expression.WildcardValue, EntityDimension);

            // AppendErrorExplain returns a list in every case, so every error that reaches this
            // point is counted.
            if (data.ErrorExplain != null)
            {
                data.ErrorExplain.Add(fmlExpression);
                _errorCount++;
                if (data.DataKeyInfo != null)
                {
                    string dataKeyStr = data.DataKeyInfo.ToString();
                    // DataKeyInfo is replaced by a DimValueSet rebuilt from its string with the
                    // same dimensions.
                    DimValueSet tempDataKeyInfo = new DimValueSet(data.DataKeyInfo.Dimensions);
                    tempDataKeyInfo.ParseString(dataKeyStr);
                    data.DataKeyInfo = tempDataKeyInfo;
                }
                SortedList<string, List<CheckErrorData>> cache = null;
                _errorCache.TryGetValue(data.FmlId, out cache);
                if (cache != null)
                {
                    List<CheckErrorData> cacheData = null;
                    // The entry is filed under the formula's Order, or under SystemFormulaTag for
                    // system formulas. A missing order list is created, but _errorCache must
                    // already hold a bucket for data.FormId.
                    string order = tag.FormulaDefine.Order;
                    if (FormulaDefine.IsSystemFormula(tag.FmlId))
                        order = SystemFormulaTag;
                    data.FmlId = tag.FmlId;
                    _errorCache[data.FormId].TryGetValue(order, out cacheData);
                    if (cacheData == null)
                    {
                        cacheData = new List<CheckErrorData>();
                        _errorCache[data.FormId].Add(order, cacheData);
                    }

                    cacheData.Add(data);
                }
                // Blocking and explanation counters are kept only during the pre-upload check,
                // where _checkAccess is set.
                if (_checkAccess != null)
                {
                    bool isUpload = false;
                    // isUpload true means the task's submit level lets this kind through without
                    // blocking. Kinds other than Prompt, Warning and Error never pass.
                    switch (tag.CheckKind)
                    {
                        case FormulaCheckKind.Prompt:
                            isUpload = _submitCheckLevel <= TaskSubmitCheckLevel.OnlyPromp;
                            break;
                        case FormulaCheckKind.Warning:
                            isUpload = _submitCheckLevel <= TaskSubmitCheckLevel.OnlyError;
                            break;
                        case FormulaCheckKind.Error:
                            isUpload = _submitCheckLevel <= TaskSubmitCheckLevel.None;
                            break;
                    }
                    // The first master dimension other than the period gives the entity key used
                    // to look up explanations.
                    if (!isUpload)
                    {
                        //单位要素
                        var masterDim = _dataAssist.GetMasterDimensionsExceptPeriod(_taskId);
                        var masterKeyValue = currentDimValues[masterDim[0]];
                        bool isBackUp = false;
                        if (_isWorkFlow)
                            isBackUp = CanUploadIfExplainedInWorkflow(tag.CheckKind);
                        else
                            isBackUp = DataOptions.CanUploadIfExplained(tag.CheckKind, _taskId);
                        Dictionary<String, CheckErrorExplainInfo> dic = new Dictionary<string, CheckErrorExplainInfo>();
                        // Explanations are looked up only when this kind may be uploaded once
                        // explained. Otherwise the error cannot be explained away and _haveError
                        // is set.
                        if (isBackUp)
                        {
                            dic = _checkAccess.GetErrorExplain(Convert.ToString(masterKeyValue), tag.FmlId, currentDimValues.ToString(), expression.WildcardValue, true);
                        }
                        else
                        {
                            _haveError = true;
                        }
                        // With no explanation found the error counts as unexplained; with one it
                        // marks that explained errors exist.
                        if (dic.Count <= 0)
                            _submitErrorCount++;
                        else
                            _hasExplainError = true;
                        // Once true it stays true for the rest of the run.
                        if (!_canUploadIfExplained)
                            _canUploadIfExplained = isBackUp;
                    }
                }
            }
        }

        /// <summary>
        /// 当前预览用户只能审核当前筛选出来的维度，其他的维度忽略
        /// </summary>
        /// <param name="dimValues"></param>
        /// <returns></returns>
        private bool IsCurDimError(INameValueProvider dimValues)
        {
            if (this.FormSelectorProvider == null || this.FormSelectorProvider["MultiDimSet"] == null)
                return true;
            var multiDimItems = this.FormSelectorProvider["MultiDimSet"] as List<CaltaFen.ROL.BLL.MultiDimInput.MultiDimItem>;
            if (multiDimItems == null)
                return true;

            var isEquals = true;
            foreach (var item in multiDimItems)
            {
                var selectedDimValueStr = string.Empty;
                if (dimValues[item.DimCode.ToUpper()] != null)
                {
                    selectedDimValueStr = dimValues[item.DimCode.ToUpper()].ToString();
                }
                var currentDimValueStr = item.TempKeyValue != null ? item.TempKeyValue.Value.Key : item.DimValue;
                if (!selectedDimValueStr.Equals(currentDimValueStr))
                {
                    isEquals = false;
                    break;
                }
            }
            return isEquals;
        }

        /// <summary>
        /// UnSpecific allows none. Otherwise the kind must be set in the workflow flags; for
        /// example Error|Warning allows Error and Warning but not Prompt. Kinds other than these
        /// three return true.
        /// </summary>
        private bool CanUploadIfExplainedInWorkflow(FormulaCheckKind fmlCheckType)
        {
            if (_workFlowCheckOptions == FormulaCheckKind.UnSpecific)
                return false;
            switch (fmlCheckType)
            {
                case FormulaCheckKind.Error: return (_workFlowCheckOptions & FormulaCheckKind.Error) == FormulaCheckKind.Error;
                case FormulaCheckKind.Warning: return (_workFlowCheckOptions & FormulaCheckKind.Warning) == FormulaCheckKind.Warning;
                case FormulaCheckKind.Prompt: return (_workFlowCheckOptions & FormulaCheckKind.Prompt) == FormulaCheckKind.Prompt;
            }
            return true;
        }

        /// <summary>
        /// Form id 0 stands for cross-form formulas and gets a fixed label instead of a form title.
        /// </summary>
        private string ReturnFormTitle(int formId)
        {
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            if (formId == 0)
            {
                return "表间公式";
            }
            else
            {
                return controller.QueryFormById(formId).Title;
            }
        }

        /// <summary>
        /// Non-null only after PrepareBaseInfor; RunFormulas and ExcuteCheck set it to null so that
        /// their checks are not persisted.
        /// </summary>
        private ICheckDataAccess CheckDataAccess { get; set; }

        /// <summary>
        /// Id of the persisted check, taken from GetCheckId in PrepareBaseInfor and stamped on
        /// every entity, error and formula record.
        /// </summary>
        private Guid _checkId { get; set; }

        /// <summary>
        /// Ends a check. When a record is open and no invalid-data failure occurred, it writes the
        /// entity summary with _errorCount, flushes the buffered errors and writes the formula
        /// records. It then renders the cache and shows a completion message, except for checks run
        /// after saving.
        /// </summary>
        public void CheckFinished(IContext context)
        {
            if (CheckDataAccess != null && !IsInvalidDataValue)
            {
                string entityDimensionKey = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID);
                ICheckEntityInfo csCheckEntity = new CheckEntityInfoImpl(_checkId, (_studio.EntitySelector.EntityKeys[entityDimensionKey]).ToString(),
                    _studio.EntitySelector.EntityTitle, string.Empty, this._errorCount, 0, 0);
                CheckDataAccess.WriteCheckEntityInfo(context, _studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod,
                    _studio.Services.DataAreaCode, new List<ICheckEntityInfo> { csCheckEntity });
                WriteCheckErrors();
                CheckDataAccess.WriteCheckFormulaInfo(_checkFormulaInfors.Values.ToList<ICheckFormulaInfo>());
                _checkFormulaInfors.Clear();
            }
            var showViewTag = _isAllCheck ? "TaskCheck" : "FormCheck";
            CheckErrorToPage(showViewTag);
            if (_isDataSaveCheck)
                return;
            // Reaching the limit gets its own message stating how many entries are shown.
            if (_errorCount >= MaxErrorCount)
            {
                ShowMessage("公式审核", string.Format("审核已完成，审核信息太多，只显示前{0}条", MaxErrorCount));
                return;
            }
            if (_errorCount > 0)
            {
                ShowMessage("公式审核", string.Format("审核已完成，共有审核信息{0}条", _errorCount));
            }
            else
            {
                ShowMessage("公式审核", "审核已完成，全部审核通过！");
            }
        }

        /// <summary> 输出Check结果列表 </summary>
        private void CheckErrorToPage(string tab)
        {
            int order = 0;
            foreach (int formId in _errorCache.Keys)
            {
                foreach (string tempDataKey in _errorCache[formId].Keys)
                {
                    foreach (var data in _errorCache[formId][tempDataKey])
                    {
                        order++;
                        data.Title = "【" + order + "】" + data.Title;
                        _studio.InfoViewer.SendInformation(new Information(tab, data, true));
                    }
                }
            }
        }

        /// <summary>
        /// 获取公共数据
        /// </summary>
        /// <param name="schemeId"></param>
        private void PrepareBaseInfor(int schemeId)
        {
            ExceptionStr = string.Empty;
            HasException = false;
            CheckDataAccess = new CheckDataAccessImpl(_context.Dao);
            _checkId = CheckDataAccess.GetCheckId();
            IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            FormulaSchemeDefine schemeDefine = controller.QueryFormulaSchemeDefine(schemeId);
            PeriodWrapper periodWrapper = new PeriodWrapper();
            periodWrapper.parseString(_studio.Services.WorkPeriod);
            ICheckBaseInfo runningData = new CheckBaseInfoImpl(_checkId, DateTime.Now, _studio.Services.WorkingTask.ID,
            "全部审核" + DateTime.Now.ToString(), schemeDefine.ID, schemeDefine.Title, "", Context.GetRolContext(_context).UserID,
            _studio.Services.DataAreaCode, "1/1", "", periodWrapper.toTitleString(), _studio.Services.WorkPeriod, "111", schemeDefine.ID.ToString());
            CheckDataAccess.WriteCheckBaseInfo(runningData);
        }

        /// <summary>
        /// Writes the buffered rows with the open check access and empties the buffer. The buffer
        /// only grows while CheckDataAccess is set.
        /// </summary>
        private void WriteCheckErrors()
        {
            CheckDataAccess.WriteCheckErrorInfo(_checkErrorInfors);
            _checkErrorInfors.Clear();
        }

        /// <summary>
        /// Renders results and blocks the upload message only when unexplained blocking errors
        /// remain. The "or add an explanation" wording is dropped when some error could not be
        /// explained.
        /// </summary>
        public void CheckBeforeUploadFinished()
        {
            if (_submitErrorCount > 0)
            {
                var showViewTag = _isAllCheck ? "TaskCheck" : "FormCheck";
                CheckErrorToPage(showViewTag);
                string message = string.Format("审核未通过，请修改有问题数据{0}，才能" + StaticName.Upload + "。", !_haveError ? "或添加错误说明" : string.Empty);
                ShowMessage("数据" + StaticName.Upload, message);
            }
        }

        /// <summary>
        /// Collects every data link bound to each field UID the expression reads; LogCheckError
        /// uses these as the related cells of the error.
        /// </summary>
        private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs)
        {
            var dao = DefaultDataAccessProvider.NewSimpleAccess(_context);
            var dataLinkIDs = new List<int>(readFieldUIDs.Count);
            foreach (var fieldUID in readFieldUIDs)
            {
                var ids = dao.GetDataLinkIdsByFieldUID(fieldUID);
                dataLinkIDs.AddRange(ids);
            }
            return dataLinkIDs;
        }

        #endregion

        #region IPlugin 成员


        public string[] RequiredPlugins
        {
            get
            {
                return new string[] { };
            }
        }

        public string LoadOrder
        {
            get
            {
                return "222222";
            }
        }


        public string UniqueCode
        {
            get
            {
                return "DataInputFmlPlugin";
            }
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        #endregion

        /// <summary>
        /// Cached entity field key; filled on first use by EntityDimension.
        /// </summary>
        string _entityDimension = string.Empty;

        string EntityDimension
        {
            get
            {
                if (string.IsNullOrEmpty(this._entityDimension))
                    this._entityDimension = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID);
                return this._entityDimension;
            }
        }

        /// <summary>
        /// Builds the explanation list attached to an error. The items are the joined explanation
        /// texts, the formula id, the dimension string, the wildcard value, the button label, and
        /// the current user's explanation, its time and user code. LogCheckError then appends the
        /// expression as a ninth item.
        /// </summary>
        private List<string> AppendErrorExplain(IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo, string entityDimension)
        {
            List<string> errorExplain = new List<string>(); ;
            bool isShowUserExplain = CheckSysOption.IsShowAllUserErrorExplain;
            ICheckDataAccess checkAccess = new CheckDataAccessImpl(context.Dao);
            Dictionary<string, CaltaFen.ROL.FmlCheck.CheckErrorExplainInfo> explainInfos = checkAccess.GetErrorExplain(entityKeyInfo[entityDimension].ToString(), fmlId, entityKeyInfo.ToString(), wildcardNumInfo, isShowUserExplain);
            StringBuilder strExplain = new StringBuilder();
            string btnTitle = "添加";
            int index = 0;
            string tempStrExplain = string.Empty;
            string tempStrExplainTime = string.Empty;
            string tempUserCode = string.Empty;
            foreach (CheckErrorExplainInfo info in explainInfos.Values)
            {
                // Null entries still advance index, so index counts position in the explanation
                // collection.
                if (info == null)
                {
                    index++;
                    continue;
                }
                bool isCurrentUser = false;

                com.miletra.authority.actors.User tempUser = com.miletra.authority.Integration.Default.ActorManager.findUser(1, info.UserCode);
                string userName = tempUser == null ? "未知用户" : tempUser.Title;
                if (tempUser != null)
                {
                    //modify+12/24/2010+最有一个错误说明的用户为当前操作用户时，修改现有错误说明
                    if (tempUser.Key == Context.GetRolContext(context).UserID && index == 0 || !isShowUserExplain)
                    {
                        isCurrentUser = true;
                        userName = "当前用户";
                        btnTitle = "修改";
                    }
                }
                if (isCurrentUser)
                {
                    tempStrExplain = info.ErrorDesc;
                    tempStrExplainTime = info.AddTime.ToString();
                    tempUserCode = info.UserCode;
                }

                string expContent = "(" + userName + ")出错说明：" + info.ErrorDesc;
                strExplain.Append(expContent);
                strExplain.Append("\r\n \r\n");
                index++;
            }
            // Removes the trailing separator; with no explanations the length stays 0.
            strExplain.Length = strExplain.Length < "\r\n \r\n".Length ? 0 : strExplain.Length - "\r\n \r\n".Length;
            errorExplain.Add(strExplain.ToString());
            errorExplain.Add(fmlId.ToString());
            errorExplain.Add(entityKeyInfo.ToString());
            errorExplain.Add(wildcardNumInfo);
            // Example: an existing explanation by the current user in a normal check gives
            // "修改出错说明"; with none during a warning run it gives "添加预警说明".
            var btnBackColor = btnTitle + (_isWarnning ? "预警" : "出错") + "说明";
            errorExplain.Add(btnBackColor);
            errorExplain.Add(tempStrExplain);
            errorExplain.Add(tempStrExplainTime);
            errorExplain.Add(tempUserCode);
            return errorExplain;
        }
    }
}

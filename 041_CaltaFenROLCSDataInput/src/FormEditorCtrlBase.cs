/*
 * Provides a base WinForms editor control for form data entry. It keeps the form ID, entity keys,
 * per-data-link style dictionaries and a set of priority events, and it runs load, save and clear
 * by calling Action with model action names. LoadData and SaveData follow the same order: raise a
 * Before event that a handler can cancel by throwing PriorityEventCancel, run the model action,
 * pass the result to an overridable hook, then raise the After event and update DataModified. The
 * designer setup binds many of the public properties to a ProviderSource that serves the model
 * named "ModelNFormEditor", which is the prefix used by the load and save action names. Most
 * editor-interface members here are empty virtual hooks or return defaults, so subclasses supply
 * the real grid behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.UI.FmlRun;
using CaltaFen.ROL.Portal.Modules.AdjustPar;

using System.Threading;
using CaltaFen.ROL.UI.PublicMessage;
using jcmis.print;
using CaltaFen.ROL.UI.DataInput.Pub.Parameters;
using CaltaFen.ROL.freeConditionSelect;
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.Variant;
using System.Web;
using CaltaFen.ROL.UI.Common.ModelDefType;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.DataState.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.ExportImport;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 公式录入窗体类
    /// </summary>
    public class FormEditorCtrlBase : UIControl, ICsPFSFormEditor
    {
        /// <summary>
        /// Backing field for FormId; write it only through the FormId setter so the focus state is
        /// reset.
        /// </summary>
        private int _formId;
        /// <summary>
        /// Form data held aside by LoadData as it was before the last load.
        /// </summary>
        private FormData _formDataCache;
        /// <summary>
        /// Entity keys for the record being edited; LoadData and SaveData pass them to every Before
        /// and After event they raise.
        /// </summary>
        private NameValueSet _entityKeys;

        #region ICsPFSFormEditor 成员
        /// <summary>
        /// 当前选中数据链接ID
        /// </summary>
        public int CurFocusedDataLink
        {
            // The designer bindings publish this member under two binding names, FocusDataLink and
            // FocusDataLinks. The FormId setter resets it to 0.
            get;
            set;
        }

        /// <summary>
        /// 多选情况下的当前选中数据链接ID集合
        /// </summary>
        public int[] CurFocusedDataLinks
        {
            // The FormId setter does not reset this array, so it can still hold IDs from the
            // previous form until something reassigns it.
            get;
            set;
        }

        /// <summary>
        /// 需要改变字体颜色的数据链接
        /// 添加方法：DataLinkFontColor.Add(dataLinkId.ToString(), color);
        /// </summary>
        public Dictionary<string, object> DataLinkFontColor
        {
            // These dictionaries have no initializer and stay null until assigned, so code that
            // reads them or adds to them must check for null first.
            get;
            set;
        }

        /// <summary>
        /// 需要改变背景颜色的数据链接
        /// 添加方法：DataLinkBackgroundColor.Add(dataLinkId.ToString(), color);
        /// </summary>
        public Dictionary<string, object> DataLinkBackgroundColor
        {
            get;
            set;
        }

        /// <summary>
        /// 需要添加不能编辑的数据链接
        /// 添加方式：DataLinkEditable.Add(dataLinkId.ToString(), isEditable);
        /// </summary>
        public Dictionary<string, object> DataLinkEditable
        {
            get;
            set;
        }

        /// <summary>
        /// 需要添加样式修改的单元格
        /// 添加方式：CellAttrs.Add(dataLinkId.ToString(), cellAttr);
        /// </summary>
        public Dictionary<string, object> CellAttrs
        {
            get;
            set;
        }

        /// <summary>
        /// 行号：行过滤字符串
        /// </summary>
        public Dictionary<int, string> RowFilter
        {
            // Keys are row numbers, so each row holds at most one filter string; adding the same
            // row twice throws.
            get;
            set;
        }

        /// <summary>
        /// 行号：是否为需要新增记录的标记
        /// </summary>
        public Dictionary<int, bool> RegNewRecordMark
        {
            get;
            set;
        }

        /// <summary>
        /// 行号：当前行数据的实体ID
        /// </summary>
        public Dictionary<int, string> DataRegRowKeys
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the form IDs saved by PushFormId so that PopFormId can restore them in last-in,
        /// first-out order.
        /// </summary>
        private Stack<int> _formStack = new Stack<int>();
        /// <summary>
        /// Each event is created once and exposed only through a read-only property below, so
        /// handlers subscribe to the instance that LoadData, SaveData and the grid raise.
        /// </summary>
        private PriorityEvent<CellDataCheck> _beforeCellEdit = new PriorityEvent<CellDataCheck>();
        private PriorityEvent<CellDataPost> _afterCellEdit = new PriorityEvent<CellDataPost>();
        private PriorityEvent<FormLoadedNotify> _afterFormLoad = new PriorityEvent<FormLoadedNotify>();
        private PriorityEvent<DataLinkNotify> _onCellDropDown = new PriorityEvent<DataLinkNotify>();
        private PriorityEvent<CellFocusNotify> _onCellFocus = new PriorityEvent<CellFocusNotify>();
        private PriorityEvent<DataLinkNotify> _onCellPopup = new PriorityEvent<DataLinkNotify>();
        private PriorityEvent<DataChangeNotify> _onDataChange = new PriorityEvent<DataChangeNotify>();
        private PriorityEvent<FormDataNotify> _afterDataLoad = new PriorityEvent<FormDataNotify>();
        private PriorityEvent<FormDataNotify> _afterDataSave = new PriorityEvent<FormDataNotify>();
        private PriorityEvent<FormDataNotify> _onAfterDataDelete = new PriorityEvent<FormDataNotify>();
        private PriorityEvent<FormDataNotify> _beforeDataLoad = new PriorityEvent<FormDataNotify>();
        private PriorityEvent<FormDataNotify> _beforeDataSave = new PriorityEvent<FormDataNotify>();
        private PriorityEvent<DataWritableNotify> _beforeDataWritable = new PriorityEvent<DataWritableNotify>();
        private PriorityEvent<AttachedFileNotify> _onDownLoadAttachedFile = new PriorityEvent<AttachedFileNotify>();
        private readonly PriorityEvent<AttachedFileNotify> _onPreviewAttachedFile = new PriorityEvent<AttachedFileNotify>();
        /// <summary>
        /// Designer container that owns providerSource1; Dispose releases it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Binds 22 properties of this control, including FormData, the DataLink* dictionaries,
        /// DataModified, AlertMessage and BackLoadRegionInfo, by name to the "ModelNFormEditor"
        /// model with CanSetNull false. Renaming any of these properties breaks its binding.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        /// <summary>
        /// Returned by the virtual FormLoaded property. It is a separate instance from
        /// _afterFormLoad, so handlers on one never receive the other's notifications.
        /// </summary>
        private PriorityEvent<FormLoadedNotify> _formLoaded = new PriorityEvent<FormLoadedNotify>();

        public FormEditorCtrlBase()
        {
            // Registers the property bindings and the model definition. Action names used later
            // depend on this model already being registered.
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Adds nothing to the base load. Subclasses that override it should still call base.
            base.OnLoad(e);
        }
        
        /// <summary>
        /// 提示含义
        /// 1. “保存成功”提示，系统自动修改DataModified状态；
        /// 2. 非“保存成功”提示，客户端可能的操作：方便入库数据时所做的提示，客户端自行修改DataModified状态；
        /// </summary>
        public string AlertMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 窗体是否完成加载数据
        /// </summary>
        public bool Loaded
        {
            // Becomes false at the start of LoadData and ReLoadData and becomes true only when a
            // load completes. Outside code can read it but not set it.
            get;
            internal set;
        }

        /// <summary>
        /// 界面控件是否被修改
        /// </summary>
        public bool Modified
        {
            get;
            set;
        }

        /// <summary>
        ///设置需要加载的窗体ID  一旦该值改变，需要重新装载界面
        /// </summary>
        public int FormId
        {
            get
            {
                return _formId;
            }
            set
            {
                // Changing the form clears the focused link, region and current link to 0 so that
                // IDs from the old form are not used against the new one. DataRegionIds is not
                // cleared here; PushFormId and PopFormId clear it.
                _formId = value;
                CurFocusedDataLink = 0;
                // CurRegionId is virtual, so an override's setter also runs when the form changes.
                CurRegionId = 0;
                CurrentDataLink = 0;
            }
        }

        public FormDefine FormDefine
        {
            get
            {
                // A FormId of 0 or below counts as no form loaded, so this returns null even if
                // ParaHelper is set.
                if (ParaHelper == null || FormId < 1)
                {
                    return null;
                }

                return ParaHelper.FormDefine;
            }
        }

        /// <summary>
        /// 获取参数帮助类
        /// </summary>
        public FormParaPackage ParaHelper { get; set; }

        /// <summary>
        /// 回算区域信息
        /// </summary>
        public RegionDataLoadInfo BackLoadRegionInfo { get; set; }

        public int[] DataRegionIds { get; set; }

        public DataRegionDefine[] DataRegions
        {
            get
            {
                // Returns null when there are no region IDs. Otherwise it builds an array in the
                // same order as DataRegionIds, with each entry looked up through
                // ParaHelper.GetDataRegionDefine; for example, IDs {5, 9} give two defines, for
                // region 5 and then region 9.
                if (ParaHelper == null || DataRegionIds == null || DataRegionIds.Length < 1)
                {
                    return null;
                }

                DataRegionDefine[] result = new DataRegionDefine[DataRegionIds.Length];

                for (int i = 0; i < DataRegionIds.Length; i++)
                {
                    result[i] = ParaHelper.GetDataRegionDefine(DataRegionIds[i]);
                }

                return result;
            }
        }

        /// <summary>
        /// 需要被Post的属性
        /// </summary> 
        public bool ReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// 当前选中的区域
        /// </summary> 
        public virtual int CurRegionId
        {
            get;
            set;
        }

        /// <summary>
        /// 正在删除窗体
        /// </summary> 
        public bool IsDeleteForm
        {
            get;
            set;
        }

        public bool IsAlert
        {
            get;
            set;
        }

        /// <summary>
        /// 获取当前焦点数据链接
        /// </summary>
        /// <returns></returns>
        protected virtual int DoGetCurDataLink()
        {
            // 0 means no focused data link. Subclasses override this to read focus from their
            // grid.
            return 0;
        }

        public virtual FormData FormData
        {
            get;
            set;
        }

        public FormData BackLoaderFormData
        {
            get;
            set;
        }

        /// <summary>
        /// Runs the full load sequence. It sets Loaded false, raises BeforeDataLoad, which can
        /// cancel, runs the model load action, passes FormData to DoLoadData, raises AfterDataLoad,
        /// then clears DataModified and sets Loaded true.
        /// </summary>
        public void LoadData()
        {
            // The current FormData is held aside before any handler runs.
            _formDataCache = FormData;

            // Loaded is cleared before any handler runs, so BeforeDataLoad handlers and the model
            // action see the control as not loaded.
            Loaded = false;

            if (_beforeDataLoad != null)
            {
                try
                {
                    _beforeDataLoad.Invoke(FormId, EntityKeys);
                }
                catch (PriorityEventCancel)
                {
                    // A BeforeDataLoad handler cancels by throwing PriorityEventCancel; the method
                    // then returns with Loaded false and FormData as it was, and AfterDataLoad is
                    // not raised.
                    return;
                }
            }

            // The editor model's load action fills FormData, and DoLoadData then receives the
            // loaded data.
            Action("ModelNFormEditor.LoadData");

            // Subclasses override DoLoadData to show the data; the base version does nothing.
            DoLoadData(FormData);

            // An exception from an AfterDataLoad handler propagates out of LoadData and leaves
            // Loaded false and DataModified unchanged.
            if (_afterDataLoad != null)
            {
                _afterDataLoad.Invoke(FormId, EntityKeys);
            }

            // DataModified is cleared only after every After handler has run, so changes those
            // handlers make are not reported as user edits.
            DataModified = false;
            Loaded = true;
        }

        /// <summary>
        /// Loads again without raising any Before or After event. With forceLoad true, it reruns
        /// the model load action, then resets DataModified and sets Loaded true. With forceLoad
        /// false, it only passes the current FormData to DoLoadData again, and Loaded stays false
        /// afterwards.
        /// </summary>
        public void ReLoadData(bool forceLoad)
        {
            Loaded = false;

            if (forceLoad)
            {
                Action("ModelNFormEditor.LoadData");
            }

            DoLoadData(FormData);

            // Without forceLoad, DataModified keeps its value and Loaded stays false until another
            // load sets it.
            if (forceLoad)
            {
                DataModified = false;
                Loaded = true;
            }
        }

        /// <summary>
        /// 当前需要加载的实体数据
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
        public NameValueSet EntityKeys
        {
            get
            {
                return _entityKeys;
            }
            set
            {
                _entityKeys = value;
            }
        }

        /// <summary>
        /// Runs the save sequence: BeforeDataSave (which can cancel), the model save action, a
        /// DataModified update based on AlertMessage, then AfterDataSave.
        /// </summary>
        public void SaveData()
        {
            if (_beforeDataSave != null)
            {
                try
                {
                    _beforeDataSave.Invoke(FormId, EntityKeys);
                }
                catch (PriorityEventCancel)
                {
                    // On cancel, the model save action is skipped, DataModified keeps its value
                    // and AfterDataSave is not raised.
                    return;
                }
            }

            // The save action is expected to leave its result text in AlertMessage, which the
            // check below reads.
            Action("ModelNFormEditor.SaveData");


            // Clears DataModified only when AlertMessage is null or empty, or contains "成功". For
            // example, "保存成功" clears it, while a message without that word leaves it true, so the
            // caller must reset it.
            if (String.IsNullOrEmpty(AlertMessage) || AlertMessage.IndexOf("成功") > -1)
            {
                DataModified = false;
            }

            // Raised after every save that was not cancelled, whatever AlertMessage says, so
            // handlers must check AlertMessage themselves if they need the outcome.
            if (_afterDataSave != null)
            {
                _afterDataSave.Invoke(FormId, EntityKeys);
            }
        }

        /// <summary>
        /// Hook called by LoadData and ReLoadData with the current FormData. It can be null if the
        /// load action filled nothing.
        /// </summary>
        public virtual void DoLoadData(FormData formData)
        {

        }

        /// <summary>
        /// Clears BackLoadRegionInfo first, then calls Action with "GridFormEditorBase.ClearData",
        /// then the DoClearData hook, and finally marks the data unmodified.
        /// </summary>
        public void ClearData()
        {
            BackLoadRegionInfo = null;
            Action("GridFormEditorBase.ClearData");
            DoClearData();
            DataModified = false;
        }

        /// <summary>
        /// This overload does nothing and is not virtual, so subclasses cannot change it.
        /// </summary>
        public void PrintTaskBegin(bool isCustomTemplet)
        {
        }

        /// <summary>
        /// 实际的清除数据
        /// </summary>
        public virtual void DoClearData()
        {

        }

        /// <summary>
        /// Saves the current form ID and switches to formId. The FormId setter resets focus, and
        /// DataRegionIds is cleared because those IDs belong to the previous form. Each call must
        /// be matched by a later PopFormId.
        /// </summary>
        protected void PushFormId(int formId)
        {
            _formStack.Push(FormId);
            FormId = formId;
            DataRegionIds = null;
        }

        protected void PopFormId()
        {
            // Stack.Pop throws InvalidOperationException when no ID was pushed. On success the old
            // form ID comes back, but focus and region IDs stay reset.
            FormId = _formStack.Pop();
            DataRegionIds = null;
        }

        #endregion

        #region IGridFormEditor 成员

        public PriorityEvent<CellDataCheck> BeforeCellEdit
        {
            get
            {
                return _beforeCellEdit;
            }
        }

        public PriorityEvent<CellDataPost> AfterCellEdit
        {
            get
            {
                return _afterCellEdit;
            }
        }

        public PriorityEvent<FormLoadedNotify> AfterFormLoad
        {
            get
            {
                return _afterFormLoad;
            }
        }

        public PriorityEvent<DataLinkNotify> OnCellDropDown
        {
            get
            {
                return _onCellDropDown;
            }
        }

        public PriorityEvent<CellFocusNotify> OnCellFocus
        {
            get
            {
                return _onCellFocus;
            }
        }

        public PriorityEvent<DataLinkNotify> OnCellPopup
        {
            get
            {
                return _onCellPopup;
            }
        }

        public PriorityEvent<DataChangeNotify> OnDataChange
        {
            get
            {
                return _onDataChange;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            get
            {
                return null;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get
            {
                return _afterDataLoad;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            get
            {
                return _afterDataSave;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get
            {
                return _onAfterDataDelete;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get
            {
                return _beforeDataLoad;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get
            {
                return _beforeDataSave;
            }
        }

        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get
            {
                return _beforeDataWritable;
            }
        }

        public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
        {
            get
            {
                return _onDownLoadAttachedFile;
            }
        }

        /// <summary>
        /// 预览附件事件
        /// </summary>
        public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
        {
            get
            {
                return _onPreviewAttachedFile;
            }
        }
        #endregion

        #region IPFSFormEditor 成员

        /// <summary>
        /// 窗体加载
        /// </summary>
        public virtual PriorityEvent<FormLoadedNotify> FormLoaded
        {
            get
            {
                return _formLoaded;
            }
        }

        #endregion

        #region IFormEditor 成员

        /// <summary>
        /// 附加一定的行数
        /// </summary>
        /// <param name="count">需要附加的行数</param>
        public virtual void AppendRec(int count)
        {
        }

        /// <summary>
        /// 删除选择行
        /// </summary>
        public virtual void DeleteSelectedRows()
        {
        }

        /// <summary>
        /// Backing field for EnterDirection. Overrides of the virtual property can bypass it.
        /// </summary>
        private EnterDirection _enterDirection;

        /// <summary>
        /// 获取或设置区域排列顺序
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual EnterDirection EnterDirection
        {
            get
            {
                return _enterDirection;
            }
            set
            {
                _enterDirection = value;
            }
        }

        /// <summary>
        /// 报表类型
        /// </summary>
        public FormType FormType
        {
            // Falls back to the default FormType when FormDefine is null, which happens when there
            // is no ParaHelper or FormId is below 1.
            get
            {
                if (FormDefine != null)
                {
                    return FormDefine.FormType;
                }

                return default(FormType);
            }
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        public virtual void SetSelectedCell(int col, int row)
        {

        }

        /// <summary>
        /// 获取报表翻页信息
        /// </summary>
        public virtual PageCountTag GetPageSetting(int regionId)
        {
            return null;
        }

        /// <summary>
        /// 获取选中数据的cellinfo集合
        /// </summary>
        /// <returns>ICellInfo[]</returns>
        public virtual ICellInfo[] GetSelectCellInfos()
        {
            return null;
        }

        /// <summary>
        /// 获取选中数据列集合
        /// </summary>
        /// <returns>string[]</returns>
        public virtual string[] GetSelectedColTitles()
        {
            return null;
        }

        /// <summary>
        /// 获取选中的所有数据
        /// </summary>
        /// <returns>string[]</returns>
        public virtual string[] GetSelectedData()
        {
            return null;
        }

        /// <summary>
        /// 获取选中的浮动行数据
        /// </summary>
        /// <returns>FormDataFloadRegionData[]</returns>
        public virtual FormDataFloadRegionData[] GetSelectedFloadDatas()
        {
            return null;
        }

        /// <summary>
        /// 获取选中数据行集合
        /// </summary>
        /// <returns>string[]</returns>
        public virtual string[] GetSelectedRowTitles()
        {
            return null;
        }

        /// <summary>
        /// 插入行列统一入口
        /// </summary>
        /// <param name="count"></param>
        /// <param name="after"></param>
        public virtual void InsertRec(int count, bool after)
        {

        }

        /// <summary>
        /// 只选中一个区域时
        /// </summary>
        /// <param name="regionId"></param>
        /// <returns></returns>
        public virtual bool IsOnlySelectedOneRegion(out int regionId)
        {
            // The base class reports no single selected region and sets regionId to -1.
            regionId = -1;
            return false;
        }

        /// <summary>
        /// 锁定界面
        /// </summary>
        public virtual void Lock()
        {

        }

        /// <summary>
        /// 确认保存
        /// </summary>
        /// <param name="alert">是否报错</param>
        public virtual bool OnSaveConfirm(bool alert)
        {
            // Returns false in the base class; subclasses define what a confirmed save means.
            return false;
        }

        /// <summary>
        /// 设置区域可写入性
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetDataWritable(bool value)
        {

        }

        /// <summary>
        /// 解锁界面
        /// </summary>
        public virtual void UnLock()
        {

        }
        #endregion

        #region ICsPFSFormEditor 成员
        /// <summary>
        /// 数据版本
        /// </summary>
        public int DataVer { get; set; }

        /// <summary>
        /// 维度选择
        /// </summary>
        public NameValueSet DimensionSelect { get; set; }

        /// <summary>
        /// 指示是否允许进行口径切换
        /// </summary>
        public virtual bool AllowMeasureConvert
        {
            // Measure conversion is off unless a subclass overrides this.
            get { return false; }
        }

        /// <summary>
        /// 根据数据链接ID调整数据链接颜色
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <param name="fontColor"></param>
        /// <param name="backColor"></param>
        public virtual void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
        {

        }

        /// <summary>
        /// 根据数据链接ID调整数据链接颜色
        /// </summary>
        /// <param name="cellAttr"></param>
        public void ChangeDataLinkColor(CellColorAttr cellAttr)
        {

        }

        /// <summary>
        /// 设置区域可写入性
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="dataWritable"></param>
        public virtual bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
        {
            // The base class reports that writability was not changed.
            return false;
        }

        /// <summary>
        /// 当前数据链接ID
        /// </summary>
        public virtual int CurrentDataLink
        {
            // Only code in this assembly can set it. The FormId setter resets it to 0.
            get;
            internal set;
        }

        /// <summary>
        /// 打印（含选择模板）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="workPeriod">工作期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKeys">实体</param>
        /// <param name="formId">窗体ID</param>
        /// <param name="printTemplate">需要加载的本地打印模板文件路径</param>
        /// <param name="labels">卡片</param>
        /// <param name="isCustomTemplet">是否是本地自定义打印模板(true 自定义，false 默认)</param>
        public void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys, int formId, string printTemplate, string labels,bool isCustomTemplet) 
        {
            
        }

        /// <summary>
        /// 数据导出
        /// </summary>
        /// <param name="exportFileType">数据导出文件类型（xml,excel,csv）</param>
        /// <param name="isExpBackColor">是否导出背景色（如果为true,则导出背景色，否则不导出背景色）</param>
        /// <param name="isExpPrintLabel">是否导出打印标签（如果为true,则导出打印标签，否则不导出打印标签）</param>
        public virtual void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
        {

        }

        /// <summary>
        /// 界面数据是否被修改
        /// </summary>
        public bool DataModified
        {
            // Bound to the model. LoadData, ReLoadData with forceLoad, ClearData and a save whose
            // message passes the AlertMessage check set it to false.
            get;
            set;
        }

        /// <summary>
        /// 设置区域可写入性
        /// </summary>
        public bool DataWritable
        {
            get;
            set;
        }

        /// <summary>
        /// 删除窗体
        /// </summary>
        public virtual void DeleteForm()
        {

        }

        /// <summary>
        /// 焦点区域数据链接联动操作
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        public virtual void FocusDataLink(int dataLinkId)
        {

        }

        /// <summary>
        /// 焦点区域数据链接联动操作
        /// </summary>
        /// <param name="dataLinkIds">数据链接ID</param>
        public virtual void FocusDataLinks(int[] dataLinkIds)
        {

        }

        /// <summary>
        /// 判断窗体是否只读
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public virtual bool IsFormReadOnly(int formId)
        {
            // Every form counts as writable unless a subclass overrides this.
            return false;
        }

        /// <summary>
        /// 是否只有一个浮动行
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSingleFloadRegion
        {
            // True only when FormData exists, has float regions and holds exactly one; for
            // example, two Fload entries give false.
            get
            {
                return FormData != null && FormData.HasFload && FormData.Fload.Count == 1;
            }
            // The setter ignores the value; the result always comes from FormData.
            set
            {
            }
        }

        /// <summary>
        /// Empty hook for loading with a settings dictionary. It is separate from the parameterless
        /// LoadData and does not call it.
        /// </summary>
        public virtual void LoadData(Dictionary<string, object> loadDataSetting)
        {

        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        public virtual void LoadForm()
        {

        }

        /// <summary>
        /// 计量切换参数
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object MesureShiftInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 打印（直接打印）
        /// </summary>
        public virtual void Print()
        {

        }


        /// <summary>
        /// 打印（打印设计）
        /// </summary>
        public virtual void PrintDesign()
        {

        }

        /// <summary>
        /// 打印（含选择模板）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="workPeriod">工作期</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="entityKeys">实体</param>
        /// <param name="formId">窗体ID</param>
        /// <param name="template">模板</param>
        /// <param name="labels">卡片</param>
        public virtual void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys, int formId, string template, string labels)
        {

        }

        /// <summary>
        /// Print overloads in this base class do nothing; only the virtual ones can be given
        /// behaviour by a subclass.
        /// </summary>
        public virtual void PrintLoad(int formId, string template, string labels)
        {

        }

        public virtual void PrintLoad(string template, string labels)
        {

        }

        /// <summary>
        /// 打印（含选择模板）
        /// </summary>
        /// <param name="printTemplate">模板或者整体模板</param>
        /// <param name="labels">卡片</param>
        /// <param name="isCustomTemplet">是否是用户选择的模板</param>
        public void PrintLoad(string printTemplate, string labels, bool isCustomTemplet)
        {
            
        }

        /// <summary>
        /// 打印（含选择模板）
        /// </summary>
        /// <param name="formId">窗体ID</param>
        /// <param name="printTemplate">模板</param>
        /// <param name="labels">卡片</param>
        /// <param name="isCustomTemplet">是否是用户选择的模板</param>
        public void PrintLoad(int formId, string printTemplate, string labels, bool isCustomTemplet)
        {
           
        }

        /// <summary>
        /// 打印（含选择模板）
        /// </summary>
        public virtual void PrintLoad()
        {

        }

        /// <summary>
        /// 打印任务开始（由内部调用）
        /// </summary>
        public virtual void PrintTaskBegin()
        {

        }

        /// <summary>
        /// 打印任务结束
        /// </summary>
        public virtual void PrintTaskEnd()
        {

        }


        /// <summary>
        /// 打印预览
        /// </summary>
        public virtual void PrintView()
        {

        }

        /// <summary>
        /// 设置数据链接是否只读
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <param name="isReadonly"></param>
        public virtual void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {

        }

        /// <summary>
        /// 以数据链接ID获取或设置数据链接的值
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <returns></returns>
        public virtual string this[int dataLinkId]
        {
            // The base class has no cell values: reads return null and writes are ignored.
            get
            {
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// 打印任务号
        /// </summary>
        public string PrintTask
        {
            get;
            set;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, and with it providerSource1, only on an explicit
            // dispose and not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding44 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding44.Control = this;
            propertyBinding44.Member = "Cells";
            propertyBinding44.Name = "Cells";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding45 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding45.Control = this;
            propertyBinding45.Member = "FormData";
            propertyBinding45.Name = "FormData";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding46 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding46.Control = this;
            propertyBinding46.Member = "CurFocusedDataLink";
            propertyBinding46.Name = "FocusDataLink";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding47 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding47.Control = this;
            propertyBinding47.Member = "CurFocusedDataLink";
            propertyBinding47.Name = "FocusDataLinks";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding48 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding48.Control = this;
            propertyBinding48.Member = "DataLinkFontColor";
            propertyBinding48.Name = "DataLinkFontColor";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding49 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding49.Control = this;
            propertyBinding49.Member = "DataLinkBackgroundColor";
            propertyBinding49.Name = "DataLinkBackgroundColor";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding50 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding50.Control = this;
            propertyBinding50.Member = "DataLinkEditable";
            propertyBinding50.Name = "DataLinkEditable";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding51 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding51.Control = this;
            propertyBinding51.Member = "DataWritable";
            propertyBinding51.Name = "DataWritable";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding52 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding52.Control = this;
            propertyBinding52.Member = "DataModified";
            propertyBinding52.Name = "DataModified";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding53 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding53.Control = this;
            propertyBinding53.Member = "IsDeleteForm";
            propertyBinding53.Name = "IsDeleteForm";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding54 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding54.Control = this;
            propertyBinding54.Member = "FormType";
            propertyBinding54.Name = "FormType";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding55 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding55.Control = this;
            propertyBinding55.Member = "IsAlert";
            propertyBinding55.Name = "IsAlert";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding56 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding56.Control = this;
            propertyBinding56.Member = "MesureShiftInfo";
            propertyBinding56.Name = "MesureShiftInfo";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding57 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding57.Control = this;
            propertyBinding57.Member = "PrintTask";
            propertyBinding57.Name = "PrintTask";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding58 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding58.Control = this;
            propertyBinding58.Member = "AlertMessage";
            propertyBinding58.Name = "AlertMessage";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding59 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding59.Control = this;
            propertyBinding59.Member = "FileIndexs";
            propertyBinding59.Name = "FileIndexs";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding60 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding60.Control = this;
            propertyBinding60.Member = "CellAttrs";
            propertyBinding60.Name = "CellAttrs";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding61 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding61.Control = this;
            propertyBinding61.Member = "RowFilter";
            propertyBinding61.Name = "RowFilter";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding62 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding62.Control = this;
            propertyBinding62.Member = "BackLoadRegionInfo";
            propertyBinding62.Name = "BackLoadRegionInfo";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding63 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding63.Control = this;
            propertyBinding63.Member = "BackLoaderFormData";
            propertyBinding63.Name = "BackLoaderFormData";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding64 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding64.Control = this;
            propertyBinding64.Member = "RegNewRecordMark";
            propertyBinding64.Name = "RegNewRecordMark";
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding65 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            propertyBinding65.Control = this;
            propertyBinding65.Member = "DataRegRowKeys";
            propertyBinding65.Name = "DataRegRowKeys";
            this.providerSource1.Bindings.Add(propertyBinding44);
            this.providerSource1.Bindings.Add(propertyBinding45);
            this.providerSource1.Bindings.Add(propertyBinding46);
            this.providerSource1.Bindings.Add(propertyBinding47);
            this.providerSource1.Bindings.Add(propertyBinding48);
            this.providerSource1.Bindings.Add(propertyBinding49);
            this.providerSource1.Bindings.Add(propertyBinding50);
            this.providerSource1.Bindings.Add(propertyBinding51);
            this.providerSource1.Bindings.Add(propertyBinding52);
            this.providerSource1.Bindings.Add(propertyBinding53);
            this.providerSource1.Bindings.Add(propertyBinding54);
            this.providerSource1.Bindings.Add(propertyBinding55);
            this.providerSource1.Bindings.Add(propertyBinding56);
            this.providerSource1.Bindings.Add(propertyBinding57);
            this.providerSource1.Bindings.Add(propertyBinding58);
            this.providerSource1.Bindings.Add(propertyBinding59);
            this.providerSource1.Bindings.Add(propertyBinding60);
            this.providerSource1.Bindings.Add(propertyBinding61);
            this.providerSource1.Bindings.Add(propertyBinding62);
            this.providerSource1.Bindings.Add(propertyBinding63);
            this.providerSource1.Bindings.Add(propertyBinding64);
            this.providerSource1.Bindings.Add(propertyBinding65);
            this.providerSource1.CanSetNull = false;
            // 
            // FormEditorCtrlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine37 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            modelDefine37.IsPostBack = false;
            modelDefine37.ModelType = "ModelTFormEditor";
            modelDefine37.Name = "ModelNFormEditor";
            modelDefine37.Provider = this.providerSource1;
            modelDefine37.ProviderType = "UI.GridProvider";
            modelDefine37.References = null;
            modelDefine37.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine37);
            this.Name = "FormEditorCtrlBase";
            this.Size = new System.Drawing.Size(372, 277);
            this.ResumeLayout(false);

        }

        #endregion

    }

}

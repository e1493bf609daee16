/*
 * Runs the server side of a grid data-entry form. It loads a form's definition and rendered style,
 * loads and saves the form's region data, exports it to Excel or PDF, drives printing and answers
 * attachment requests. The usual path is OnLoad, then LoadForm (sets _formId, resets _editHelper,
 * builds the style), then LoadData (LoadFormData raises BeforeDataLoad and AfterDataLoad around
 * LoadFormDataCommon). Saving goes Command, then the base save, SaveFormData and SaveData.
 * _editHelper holds the current form's definition and must be reset whenever _formId changes.
 * Provider carries every result back to the client, and a tick key ties the session's tick list to
 * FromDataCache for XSLT floating-row forms.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Data;
using System.Text;
using System.Configuration;
using com.miletra.grid;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Nep;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.UI.ResourceManager;
using com.miletra.expression.parsing;
using com.miletra.expression;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.GridToPdf;
using CaltaFen.Workflow;
using CaltaFen.ROL.Workflow.Report.ToDo;
using DownLoadConst = CaltaFen.ROL.Export.DownLoadConst;
using DownloadUrlInfo = CaltaFen.ROL.Export.DownloadUrlInfo;
using DeleteType = CaltaFen.ROL.Export.DeleteType;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Generic over the provider so that the inherited Provider exposes the IFormEditorProvider
    /// members used throughout. The editor passes itself to _editHelper as run info, so the helper
    /// reads Context and LoadDataSetting through the explicit IFormEditRunInfoProvider members near
    /// the end of the class.
    /// </summary>
    public abstract class FormEditorBase<TProvider> : GridForm<TProvider>, IFormEditor, IGrid, ICommand, IPFSFormEditor, IPluginModel, IFormEditRunInfoProvider
        where TProvider : IFormEditorProvider
    {
        /// <summary>
        /// Controllers are fetched once per editor instance from their factories and then reused
        /// for data link, data region, field and entity view lookups.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Used for table and field definitions, for example to map an attachment data link to its
        /// field in DealWithAttachedFile.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Resolves a master entity id of the working task to its entity view in GetEntityQuery.
        /// </summary>
        private readonly IEntityViewRuntimeController _entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
        /// <summary>
        /// 表单堆栈，方便嵌套操作。
        /// </summary>
        private readonly Stack<int> _formStack = new Stack<int>();
        /// <summary>
        /// Overwritten for each floating region inside DataExport. GetSortDefine reads its "Sort"
        /// entry, so it must be loaded for the same region before GetSortDefine is called.
        /// </summary>
        private Dictionary<string, object> _datainputProfile = new Dictionary<string, object>();
        /// <summary>
        /// Records which lazily read values have already been taken. Only the "FormId" key is used,
        /// so FormId asks the form selector just once per editor instance.
        /// </summary>
        private readonly Dictionary<string, bool> _fieldInitedDic = new Dictionary<string, bool>();
        private readonly FormEditorBaseHelper _editHelper;
        /// <summary>
        /// Filled from the form selector on the first read of MultiDimSet. A null result is not
        /// stored as loaded, so the selector is asked again on the next read.
        /// </summary>
        private List<MultiDimItem> _multiDimSet;
        /// <summary>
        /// The editor cached by the global model, read in OnLoad. When it is non-null, every event
        /// property returns that editor's event instead of this instance's own.
        /// </summary>
        private IPFSFormEditor _default;
        /// <summary>
        /// Compared with WorkspaceLoad.TypeCode so that only messages for this editor's workspace
        /// reload the form. It is "grid" unless the other constructor supplies a value.
        /// </summary>
        private readonly string _workspace;
        /// <summary>
        /// Cached after the first non-null read of EntityKeys. The print overload that pushes an
        /// entity sets it to null before and after, so reads inside and after that call see the
        /// right entity.
        /// </summary>
        private NameValueSet _entityKeys;
        /// <summary>
        /// Non-null only between PrintTaskBegin and PrintTaskEnd. While it is set, the print
        /// methods write script lines to the task file instead of calling the printer model
        /// directly.
        /// </summary>
        private string _printTaskId;
        private TextWriter _printTaskWriter;
        /// <summary>
        /// Colour and editable maps are keyed by the data link id as text, or by "id_rowKey" for a
        /// single floating row. After each change the same dictionary instance is assigned back to
        /// Provider.
        /// </summary>
        private readonly Dictionary<string, object> _dataLinkFontColor = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _dataLinkBackColor = new Dictionary<string, object>();
        /// <summary>
        /// Holds the integer form of each background colour from SystemOptionConst.TColorToInt,
        /// under the same keys as _dataLinkBackColor.
        /// </summary>
        private readonly Dictionary<string, object> _dataLinkBackColorInt = new Dictionary<string, object>();
        /// <summary>
        /// Keeps the first colour attribute recorded for each cell key. It is cleared on every data
        /// load in LoadFormDataCommon.
        /// </summary>
        private Dictionary<string, CellColorAttr> _colorChangedCells = new Dictionary<string, CellColorAttr>();
        private readonly Dictionary<string, object> _dataLinkEditable = new Dictionary<string, object>();

        /// <summary>
        /// Each editor starts with its own empty events. They are used only when no global editor
        /// was found, as the event properties at the end of the class show.
        /// </summary>
        private readonly PriorityEvent<Plugin.FormLoadedNotify> _onFormLoaded = new PriorityEvent<Plugin.FormLoadedNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onBeforeDataLoad = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onBeforeExportExcel = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onAfterDataLoad = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onBeforeDataSave = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onAfterDataSave = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.FormDataNotify> _onAfterDataDelete = new PriorityEvent<Plugin.FormDataNotify>();
        private readonly PriorityEvent<Plugin.DataWritableNotify> _onBeforeDataWritable = new PriorityEvent<Plugin.DataWritableNotify>();
        private readonly PriorityEvent<Plugin.AttachedFileNotify> _onDownLoadAttachedFile = new PriorityEvent<Plugin.AttachedFileNotify>();
        private readonly PriorityEvent<Plugin.AttachedFileNotify> _onPreviewAttachedFile = new PriorityEvent<Plugin.AttachedFileNotify>();

        public int DataVer
        {
            // Read from the services model on every access. The value is also written into the
            // "版本" master key when attachment rows are looked up.
            get { return Domain.FindModel<IPFSServices>().CurrentDataVerNo; }
            set { }
        }

        public string DataAreaCode
        {
            get { return Domain.FindModel<IPFSServices>().DataAreaCode; }
        }

        public string WorkPeriod
        {
            get
            {
                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                return pfs.WorkPeriod;
            }
        }

        public TaskDefine WorkingTask
        {
            get { return Domain.FindModel<IPFSServices>().WorkingTask; }
        }

        public Dictionary<string, object> DataLinkEditable
        {
            set { Provider.DataLinkEditable = value; }
        }

        public Dictionary<int, string> RowFilter { get; set; }

        public Dictionary<int, bool> RegNewRecordMark
        {
            // The dictionary is created and stored in Provider on first use, so every later read
            // and write goes to the same instance. DealWithAttachedFile reads it to decide whether
            // a region is inserting a new record.
            get
            {
                Dictionary<int, bool> marks = Provider.RegNewRecordMark;
                if (marks == null)
                {
                    marks = new Dictionary<int, bool>();
                    Provider.RegNewRecordMark = marks;
                }
                return marks;
            }
        }

        public List<MultiDimItem> MultiDimSet
        {
            get
            {
                // Asks the form selector for the multi-dimension set only while the cached value
                // is null.
                if (_multiDimSet == null)
                {
                    IFormSelectorProvider formSelector = Domain.GetProvider<IFormSelectorProvider>("FormSelector");
                    _multiDimSet = formSelector.MultiDimSet;
                }
                return _multiDimSet;
            }
        }

        public Dictionary<int, string> DataRegRowKeys
        {
            get
            {
                // Created lazily and stored on Provider, the same way as RegNewRecordMark, so
                // callers can add row keys without a null check.
                Dictionary<int, string> rowKeys = Provider.DataRegRowKeys;
                if (rowKeys == null)
                {
                    rowKeys = new Dictionary<int, string>();
                    Provider.DataRegRowKeys = rowKeys;
                }
                return rowKeys;
            }
        }

        public bool CanFilterFlag
        {
            get { return Provider.CanFilterFlag; }
        }

        public string[] FilterContent
        {
            get { return Provider.FilterContent; }
        }

        public Dictionary<string, object> CellAttrs
        {
            set { Provider.CellAttrs = value; }
        }

        public Dictionary<string, object> UserData
        {
            get
            {
                // The user data dictionary of the services model. LoadFormDataCommon writes
                // "CurFormIsEmpty" into it and reads "emptyRegionFlag" from it.
                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                return pfs.UserData;
            }
        }

        public NameValueSet DimensionSelect { get; set; }

        #region 构造函数 FormEditorBase()
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormEditorBase()
        {
            // The default constructor binds the editor to the "grid" workspace. The other
            // constructor takes the code from its caller.
            _workspace = "grid";
            // The helper is created with true, and RunInfo points back to this editor so the
            // helper can reach the context, the form id and the load settings.
            _editHelper = new FormEditorBaseHelper(true);
            _editHelper.RunInfo = this;
        }
        #endregion

        public FormEditorBase(string workspace)
        {
            _workspace = workspace;
            _editHelper = new FormEditorBaseHelper(true);
            _editHelper.RunInfo = this;
        }

        /// <summary>
        /// Always reflects the helper's current state. It changes to the new form's definition only
        /// after _editHelper.Reset runs, as in LoadForm, PushFormId and PopFormId.
        /// </summary>
        protected FormDefine FormDefine { get { return _editHelper.FormDefine; } }

        protected IEntityQuery GetEntityQuery()
        {
            // Picks the first master entity of the working task whose table is not a period
            // entity. For masters [period table, unit table], the first is skipped and the unit
            // view and table are used. If every master is a period entity, the last view queried
            // is kept and the table stays a new, empty TableDefine.
            TaskDefine task = Domain.FindModel<IPFSServices>().WorkingTask;
            EntityViewDefine view = new EntityViewDefine();
            TableDefine table = new TableDefine();

            var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            foreach (int entity in task.MasterEntitiesID)
            {
                view = _entityViewRuntimeController.QueryEntityView(entity);
                if (!simpleAccess.IsPeriodEntity(view.TableID))
                {
                    table = _dataDefineRuntimeController.QueryTableDefine(view.TableID);
                    break;
                }
            }

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
            // Entity CSS is loaded only when the chosen table is a catalog table.
            query.LoadEntityCss = table.Kind == TableKind.TkCatalog;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.LmWithParent;
            query.FilterRowByAuthority = true;
            query.EntityView = view;
            // The query reads entity versions as of the current time. FormulaGridData instead uses
            // TableDefine.DateVersionForAll.
            query.QueryVersionDate = DateTime.Now;

            return query;
        }

        public override void OnLoad(HttpContext context)
        {
            // Looks up the global editor on every request, before any event property is read, so
            // the handlers below attach to the right events.
            Global.IGlobal global = Domain.GetModel<Global.IGlobal>("Global");
            _default = global != null ? global.GetCache<IPFSFormEditor>() : null;
            // On a first request whose user state carries "FormId", that form and its data are
            // loaded at once. The key is then removed so later requests do not reload it.
            if (!IsPostBack && ((Dictionary<string, object>)Domain.UserState).ContainsKey("FormId"))
            {
                LoadForm((int)((Dictionary<string, object>)Domain.UserState)["FormId"]);
                LoadData();
                ((Dictionary<string, object>)Domain.UserState).Remove("FormId");
            }

            // Message handlers are registered on every request, postback or not.
            Register<WorkspaceLoad>(OnWorkspaceLoad);
            Register<EntityChange>(OnEntityChange);
            Register<UnitChangeMsg>(OnUnitChanged);

            // The handler is added to this editor's own event, so it is never added to a shared
            // event.
            _onAfterDataSave.Add(OnAfterDataSave);
        }

        private void OnUnitChanged(object sender,UnitChangeMsg msg)
        {
            // A unit change clears the helper's record of having read the convert profile, so the
            // next load reads it again.
            _editHelper.ResetHaveReadConvertProfile();
        }
        private void OnWorkspaceLoad(object sender, WorkspaceLoad msg)
        {
            // Ignores workspace messages for other workspaces. The form definition is reloaded
            // only when the selector's code differs from its old code, while the data is always
            // reloaded.
            if (msg.TypeCode == _workspace)
            {
                ///预加载工作空间
                IFormSelectorProvider provider = Domain.GetProvider<IFormSelectorProvider>("FormSelector");
                if (provider.OldCode != provider.Code)
                {
                    LoadForm(provider.Code);
                }

                LoadData();
            }
        }

        private bool IsRowFloat(FormData fd)
        {
            //检查当前表单是否有浮动行选区
            foreach (DataRegionDefine item in DataRegions)
            {
                if (item.RegionKind == DataRegionKind.DrkFRow)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 清空报表数据
        /// </summary>
        public void ClearData()
        {
            // Dropping FormData and clearing DataModified together keeps the provider from
            // reporting unsaved changes for data that is gone.
            Provider.FormData = null;
            DataModified = false;
        }

        private readonly Dictionary<int, string> _dataLinkScripts = new Dictionary<int, string>();

        /// <summary>
        /// 获取对应数据链接的采集脚本
        /// </summary>
        public string this[int dataLinkId]
        {
            // Returns null for a data link that has no stored script. The setter adds a new entry
            // or replaces an existing one.
            get
            {
                string script;
                return _dataLinkScripts.TryGetValue(dataLinkId, out script) ? script : null;
            }
            set { _dataLinkScripts[dataLinkId] = value; }
        }

        public override void LoadData()
        {
            // LoadFormData returns null when a BeforeDataLoad handler cancels. In that case
            // Provider.FormData keeps its previous value.
            FormData fd = LoadFormData();
            if (fd == null)
            {
                return;
            }
            // The period is stamped on the data before it is handed to the provider or cached, so
            // both copies carry it.
            fd.CurPeriod = WorkPeriod;

            Provider.FormData = (Dictionary<string, object>)fd;

            XsltFormStylePermissions xsltStyleCheck = new XsltFormStylePermissions();
            // XSLT styling applies only when the option is on, the form has a floating-row region,
            // and the form code is not shielded for the working task. LoadFormData and LoadForm
            // apply the same test.
            if (DataOptions.UseXsltFormStyle && this.IsRowFloat(fd) && !xsltStyleCheck.IsShieldXsltFormStyle(FormDefine.Code, this.WorkingTask.ID))
            {
                if (fd.Fload != null)
                {
                    FormDataFload fload = (FormDataFload)(Dictionary<string, object>)fd.Fload;
                    foreach (string key in fd.Fload.Keys)
                    {
                        FormDataFloadRegion floadRegion = (FormDataFloadRegion)fload[key];
                        // cnt is the region's RowsInFloatRegion, or 1 when that is 0 or no region
                        // matches the key.
                        int cnt = 1;
                        foreach (DataRegionDefine item in this.DataRegions)
                        {
                            if (item.ID.ToString() == key)
                            {
                                if (item.RowsInFloatRegion != 0)
                                {
                                    cnt = item.RowsInFloatRegion;
                                    break;
                                }
                            }
                        }
                        // Keys are filled only when the row count equals cnt. A region with
                        // RowsInFloatRegion 3 and exactly 3 rows gets a key for each keyless row;
                        // the same region with 5 rows is left as it is.
                        if (floadRegion.Count == cnt)
                        {
                            for (int i = 0; i < cnt; i++)
                            {
                                FormDataFloadRegionData data = (FormDataFloadRegionData)(Dictionary<string, object>)floadRegion[i];
                                if (string.IsNullOrEmpty(data.Key))
                                {
                                    //空白行设定 txkey
                                    data.Key = Guid.NewGuid().ToString("N") + key + "_xslt";
                                }
                            }
                        }
                    }
                }
                string tick = Guid.NewGuid().ToString("N");

                //取单元格随机符颜色
                Dictionary<string, object> backcolor = LoadDataLinkBackgroundColor();
                Dictionary<string, object> editable = LoadDataLinkEditAble();
                var sessionvalue = new Dictionary<string, object>()
                {
                    { "formdata",fd},
                    { "backcolor",backcolor},
                    { "editable",editable}
                };
                // Keeps a list in session state of the ticks this session has put into
                // FromDataCache. It is created on first use.
                if (HttpContext.Session["formstyleticks"] == null)
                {
                    HttpContext.Session["formstyleticks"] = new List<string>();
                }
                var ticks = (List<string>)HttpContext.Session["formstyleticks"];
                string cachetick = string.Empty;
                // The previous tick is the text after the first '=' in TempFormStyle. For
                // "...axd?tick=abc" it is "abc".
                if (this.Provider.TempFormStyle != null)
                {
                    if (this.Provider.TempFormStyle.IndexOf("tick=") > -1)
                    {
                        cachetick = this.Provider.TempFormStyle.Split('=')[1];
                    }
                }
                // The old cache entry is removed only when this session's tick list still contains
                // it.
                if (!string.IsNullOrEmpty(cachetick) && ticks.Contains(cachetick))
                {
                    //清除上次产生的缓存
                    ticks.Remove(cachetick);
                    HttpContext.Session["formstyleticks"] = ticks;
                    FromDataCache.Remove(cachetick);
                }
                ticks.Add(tick);
                HttpContext.Session["formstyleticks"] = ticks;
                // The entry expires at an absolute time 20000 seconds from now. TimeSpan.Zero
                // turns sliding expiration off.
                FromDataCache.Insert(tick, sessionvalue, null, DateTime.Now.AddSeconds(20000), System.TimeSpan.Zero);
                // FormStyle becomes the handler URL with the tick. SaveFormData parses the tick
                // back out of FormStyle to find the cached form data.
                Provider.FormStyle = ModelPage.ResolveUrl("~/FormXLSTerviceHandler.axd?tick=" + tick);
            }
        }
        #region 实现自定义属性 FormId

        protected void OnEntityChange(object sender, EntityChange msg)
        {
        }

        protected void OnAfterDataSave(int formId, NameValueSet entityKeys)
        {
        }

        #region ILoaded 成员

        public override void Loaded()
        {
            // Reports the current FormId through FormLoaded, which may be the global editor's
            // event.
            FormLoaded.Invoke(FormId);
        }
        public int CurrentDataLink
        {
            get
            {
                // A focus value of zero or less is reported as 0. For example, -3 becomes 0.
                if (Provider.FocusDataLink > 0)
                {
                    return Provider.FocusDataLink;
                }
                return 0;
            }
        }

        public override int FormId
        {
            get
            {
                // On the first read, _formId takes the selector's Code if a selector exists, and
                // "FormId" is marked as read. Later reads return _formId even if the selector
                // changes.
                if (!_fieldInitedDic.ContainsKey("FormId"))
                {
                    IFormSelectorProvider formSelector = Domain.GetProvider<IFormSelectorProvider>("FormSelector");
                    if (formSelector != null)
                    {
                        _formId = formSelector.Code;
                    }
                    _fieldInitedDic.Add("FormId", true);
                }
                return _formId;
            }
        }

        /// <summary>
        /// 压入form
        /// </summary>
        /// <param name="formId"></param>
        protected void PushFormId(int formId)
        {
            // Reading FormId here runs its first-read initialisation before the push. The helper
            // is reset so FormDefine and DataRegions are loaded for the new id. Every push must be
            // matched by PopFormId.
            _formStack.Push(FormId);
            _editHelper.Reset();
            _formId = formId;
        }

        /// <summary>
        /// 弹出form
        /// </summary>
        protected void PopFormId()
        {
            // Restores the pushed id and resets the helper again. Stack.Pop throws
            // InvalidOperationException if nothing was pushed.
            _formId = _formStack.Pop();
            _editHelper.Reset();
        }

        /// <summary>
        /// 加载Form定义。
        /// </summary>
        /// <param name="formId"></param>
        public override void LoadForm(int formId)
        {
            // The form type is read after _formId changes, so it is taken from the form being
            // loaded. Reading FormId first keeps its first read from replacing the new id, and the
            // helper is reset so it drops the previous form's definition.
            if (FormId != formId)
            {
                _formId = formId;
                _editHelper.Reset();
            }
            Provider.FormType = Convert.ToInt32(FormDefine.FormType);
            // A new grid data source for the id is created on every load, and its grouping setting
            // follows the current option.
            GridDataSource = new GridDataDaoSource(formId);
            //打开表单的数值精度变更
            GridDataSource.IsPermillage = DataOptions.UseGroupingForNumber;
            // In server mode the style is generated once per theme, form and extension and saved
            // as a file. A file that already exists is reused as it is, so a changed definition
            // keeps the old style until that file is deleted.
            if (_convertor.Mode == GridHtmlConvertor.ModeCode.Server)
            {
                //服务端读取定义存储服务器文件

                #region 存储XML时添加主题头
                var theme = ThemeSetting.CurrentTheme.Name;
                //检查当前表单样式

                string savePath = ConfigurationManager.AppSettings["FormStylePath"] ?? "~/Data/FormStyle/";
                string phypath = this.HttpContext.Server.MapPath(savePath);
                if (!Directory.Exists(phypath))
                {
                    Directory.CreateDirectory(phypath);
                }
                // Same floating-row test as IsRowFloat, written out inline.
                bool row = false;
                if (this.DataRegions.Count > 0)
                {
                    for (int loop = 0; loop < DataRegions.Count; loop++)
                    {
                        if (this.DataRegions[loop].RegionKind == DataRegionKind.DrkFRow)
                        {
                            row = true;
                            break;
                        }
                    }
                }

                XsltFormStylePermissions xsltStyleCheck = new XsltFormStylePermissions();
                bool xsltFormStyle = row && DataOptions.UseXsltFormStyle && !xsltStyleCheck.IsShieldXsltFormStyle(FormDefine.Code, this.WorkingTask.ID);
                var extension = xsltFormStyle ? "xslt" : "html";
                // Example: theme "Blue", form 42 and an XSLT style give
                // "~/Data/FormStyle/Blue_42.xslt". Without XSLT the name ends in ".html".
                string relepath = savePath + string.Format("{0}_{1}.{2}", theme, formId, extension);
                string phyfile = this.HttpContext.Server.MapPath(relepath);
                if (!File.Exists(phyfile))
                {
                    //未缓存
                    _convertor.GridData = LoadGridData();

                    //ATGrid知道这个数字，我们仅需这么做
                    _convertor.GridData.ReverseColorWhenGet = true;
                    //执行转化
                    string content = xsltFormStyle ? _convertor.ToXsltString() : _convertor.ToString();
                    string xsl = xsltFormStyle ? _convertor.XsltStr : string.Empty;
                    FormStyle style = new FormStyle(formId.ToString(), content);
                    //写入服务器
                    StreamWriter sw = new StreamWriter(phyfile);
                    try
                    {
                        if (xsltFormStyle)
                        {
                            FormStyleProvider.WriteXsltFormStyle(HttpContext, style, theme, sw, xsl);
                        }
                        else
                        {
                            FormStyleProvider.WriteFormStyle(HttpContext, style, theme, sw);
                        }
                    }
                    finally
                    {
                        if (sw != null)
                        {
                            sw.Close();
                        }
                    }
                }
                // Only the HTML style sets FormStyle here. For XSLT forms LoadData sets FormStyle
                // to the handler URL with the tick.
                if (!xsltFormStyle)
                {
                    Provider.FormStyle = this.ResolveUrl(relepath+"?formId="+formId);
                }
                #endregion
            }
            else
            {
                //客户端直接读取GridData (目前ATGrid还不具备客户端使用的能力)
                _convertor.GridData = LoadGridData();

                //ATGrid知道这个数字，我们仅需这么做
                _convertor.GridData.ReverseColorWhenGet = true;
                // In client mode the converted markup itself, not a URL, is sent as FormStyle, and
                // no file is written.
                Provider.FormStyle = _convertor.ToString();
            }

            // FormLoaded is raised only after the style and the data source are ready.
            FormLoaded.Invoke(formId);
        }


        #endregion

        #endregion

        /// <summary>
        /// 根据上下文获取实体数据主数据行。
        /// </summary>
        public NameValueSet EntityKeys
        {
            get
            {
                // When no entity selector model exists, null is returned and nothing is cached, so
                // the next read tries again.
                if (_entityKeys == null)
                {
                    EntitySelector.IEntitySelector entitySelector = Domain.FindModel<EntitySelector.IEntitySelector>();
                    if (entitySelector != null)
                    {
                        _entityKeys = entitySelector.EntityKeys;
                    }
                }
                return _entityKeys;
            }
        }

        /// <summary>
        /// The helper's region list for the current form. It changes after each helper reset.
        /// </summary>
        protected IList<DataRegionDefine> DataRegions { get { return _editHelper.DataRegions; } }

        public Dictionary<string, FieldDefine> FieldDefs { get { return _editHelper.FieldDefs; } }

        /// <summary>
        /// 数据导出
        /// </summary>
        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
        {
            // Non-analysis forms with no regions return without any message. Analysis forms go on
            // to export with an empty condition.
            IList<DataRegionDefine> regions = this.DataRegions;
            IPFSServices pfs = Domain.FindModel<IPFSServices>();
            if (FormDefine.FormType != FormType._FTAnalysis && (regions == null || regions.Count < 1))
            {
                return;
            }
            try
            {
                ExportCondition exportCondition = new ExportCondition();
                // Passes the live background colour map, so the export uses colours set through
                // ChangeDataLinkColor.
                exportCondition.DataLinkColor = this._dataLinkBackColor;
                exportCondition.MeasureConvertInfo = this._editHelper.MeasureConvertHlp.MeasureConvert;

                //导出的时候需要取单位标题，上下文ID，电子表格定义
                if (FormDefine.FormType != FormType._FTAnalysis)
                {
                    // Raised for every non-analysis export, PDF included. A PriorityEventCancel
                    // thrown by a handler is not caught on its own, so the general catch below
                    // reports it as an export error.
                    BeforeExportExcel.Invoke(FormId, EntityKeys);
                    foreach (DataRegionDefine item in regions)
                    {
                        // Every region kind other than DrkNone counts here, so floating-row,
                        // floating-column and section regions all get sort, filter and total
                        // settings.
                        if (IsFloadRow(item))
                        {
                            // Reloads the profile for this region before GetSortDefine reads its
                            // "Sort" entry and before "Filter" is read below.
                            _datainputProfile = _editHelper.GetDataInputProfile(item.ID, Context, FormId);
                            //这里是对排序配置的导出，目前没有显示列配置的导出
                            Regions regions1 = (Regions)(Dictionary<string, object>)base.LoadDataSetting.SetingOutline;
                            SetingOutline setingOutline = (SetingOutline)(Dictionary<string, object>)regions1[item.ID.ToString()];
                            // Sort order comes from the profile, then the saved sorting setting,
                            // then the region's own sort field list, as GetSortDefine shows.
                            IList<SortDefine> orders = GetSortDefine(item, setingOutline);


                            exportCondition.SortDefines.Add(item.ID, orders);

                            object filter;
                            _datainputProfile.TryGetValue("Filter", out filter);
                            if (filter != null)
                            {
                                if (exportCondition.RegFilterSetDic == null)
                                {
                                    exportCondition.RegFilterSetDic = new Dictionary<int, FilterSetDef>();
                                }
                                exportCondition.RegFilterSetDic.Add(item.ID, (FilterSetDef)filter);
                            }

                            //设置合计信息
                            TotalSetDef totalSet = _editHelper.GetRegTotalInfo(item);
                            if (totalSet != null)
                            {
                                if (exportCondition.RegTotalSetDic == null)
                                {
                                    exportCondition.RegTotalSetDic = new Dictionary<int, TotalSetDef>();
                                }
                                exportCondition.RegTotalSetDic.Add(item.ID, totalSet);

                                // Regions whose totals are sum-only export DcAlternate, other
                                // regions with totals export DcAll, and regions without totals get
                                // DcNone further down.
                                exportCondition.RegDataContent.Add(item.ID,
                                                                      totalSet.IsOnlySum
                                                                          ? DataContent.DcAlternate
                                                                          : DataContent.DcAll);
                                exportCondition.RegFieldToDataLink.Add(item.ID, _editHelper.FieldToDataLink);
                            }
                        }

                        // Makes sure each region has a data content entry, so fixed regions and
                        // regions without totals export DcNone.
                        if (!exportCondition.RegDataContent.ContainsKey(item.ID))
                        {
                            exportCondition.RegDataContent.Add(item.ID, DataContent.DcNone);
                        }
                    }
                }

                // The file name starts as "<user name>_<form title>". The key of the first
                // exported grid is appended later.
                string fileName = Context.GetRolContext().UserName + '_' + FormDefine.Title;
                exportCondition.IsExportPrintLabel = isExpPrintLabel;
                int taskId = pfs.WorkingTask.ID;
                ExportManager exportMgr = new ExportManager(isExpBackColor);
                #region 导出参数
                exportMgr.ExpCondition.IsExportPrintLabel = isExpPrintLabel;
                Plugin.IEntitySelector eSelector = Domain.FindModel<Plugin.IEntitySelector>();
                // The entity field key comes from GetEntityFieldKey with false and the period key
                // with true. Both are looked up in EntityKeys, and a missing key throws into the
                // general catch.
                string key = DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, false);
                string tTitle = eSelector.EntityTitle;
                string entityValue = EntityKeys[key].ToString();
                #endregion
                // Any file type other than "Pdf", "Excel2003" and "Excel" does nothing and leaves
                // no message.
                switch (exportFileType)
                {
                    case "Pdf":
                        // Permission is checked per file type and task. A refusal only sets an
                        // alert.
                        if (ExportPermissions.CanExport(exportFileType, taskId))
                        {
                            PdfExport(exportFileType, isExpBackColor, isExpPrintLabel, taskId, exportCondition, fileName);
                            StringBuilder strMsg = new StringBuilder(200).Append("用户 ")
                                .Append(Context.GetRolContext().UserName).Append(" 于 ")
                                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                                .Append(" 进行pdf导出，导出单位 ").Append(tTitle).Append("[").Append(entityValue).Append("]")
                                .Append("表单 ").Append(FormDefine.Title).Append("[").Append(FormDefine.Code).Append("]")
                                .Append(" 的数据，").Append(isExpBackColor ? "导出背景色" : "不导出背景色");
                            // The log entry is written outside any transaction, so it is kept
                            // whatever happens to the surrounding work.
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LkOrdinary, "pdf导出", strMsg.ToString(), Context.GetRolContext().UserID, "数据录入"));
                        }
                        else
                        {
                            Provider.AlertMessage = "当前用户没有导出Pdf文档的权限，如需导出文档，请与管理员联系！";
                        }
                        break;
                    case "Excel2003":
                    case "Excel":
                        if (ExportPermissions.CanExport(exportFileType, taskId))
                        {
                            // Builds a non-print export request for this form only, with the
                            // current entity, period, data area and multi-dimension items (an
                            // empty list when there are none).
                            string strmsg = string.Empty;
                            GridData gridData = null;
                            var du = new ExportParameter();
                            du.FormIds.Add(FormId);
                            du.Context = Context;
                            du.TaskId = taskId;
                            du.EntityKey = entityValue;
                            du.Period = EntityKeys[DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, true)].ToString();
                            du.DataArea = DataAreaCode;
                            //导出值+显示文本+背景色
                            du.IsForPrint = false;
                            du.ExportCondition = exportCondition;
                            du.MultiDimItems = MultiDimSet ?? new List<MultiDimItem>();
                            var de = new DataExportManager(du);
                            Dictionary<int, ExportData> datas = de.QueryGridDatas(ref strmsg);
                            string filename = fileName;
                            string title = "";
                            {
                                // The title comes from the user's "Profile_FormShowFormat" flags:
                                // code plus a space, serial number plus "_", then the title. For
                                // example Code true, SerialNumber true and Title false give "F01
                                // S3_".
                                object profile;
                                if (pfs.UserData.TryGetValue("Profile_FormShowFormat", out profile))
                                {
                                    if (profile != null)
                                    {
                                        Dictionary<string, object> format = (Dictionary<string, object>)profile;
                                        bool code = false;
                                        if (bool.TryParse(format["Code"].ToString(), out code))
                                        {
                                            if (code)
                                            {
                                                title += FormDefine.Code + " ";
                                            }
                                        }
                                        bool serialNumber = false;
                                        if (bool.TryParse(format["SerialNumber"].ToString(), out serialNumber))
                                        {
                                            if (serialNumber)
                                            {
                                                title += FormDefine.SerialNumber + "_";
                                            }
                                        }
                                        bool formtitle = false;
                                        if (bool.TryParse(format["Title"].ToString(), out formtitle))
                                        {
                                            if (formtitle)
                                            {
                                                title += FormDefine.Title;
                                            }
                                        }
                                    }
                                }
                            }
                            // If no flag added anything, the form title is used on its own.
                            if (String.IsNullOrEmpty(title))
                            {
                                title += FormDefine.Title;
                            }
                            ExportData data;
                            // When the query returned data for this form, the first grid is
                            // exported and its key is added to both the file name and the title.
                            // Otherwise gridData stays null and is still passed on.
                            if (datas.TryGetValue(FormId, out data))
                            {
                                gridData = data.Grids[0].Value;
                                filename += data.Grids[0].Key;
                                title += data.Grids[0].Key;
                            }
                            // A query message is shown as an alert, but the Excel export still
                            // goes ahead.
                            if (!string.IsNullOrEmpty(strmsg))
                            {
                                this.Provider.AlertMessage = strmsg;
                            }
                            // "Excel2003" selects ExcelType.Excel2003 and "Excel" selects
                            // ExcelType.Excel. Both share this branch.
                            exportMgr.ExportExcel(new ExportExcelParameter(filename, exportFileType == "Excel2003" ? ExcelType.Excel2003 : ExcelType.Excel, Domain, HttpContext.Request.ApplicationPath), gridData, title);
                            exportMgr.ExportWriteLog(entityValue, tTitle, title, FormDefine.Code, Context, "数据录入");
                        }
                        else
                        {
                            this.Provider.AlertMessage = "当前用户没有导出Excel文档的权限，如需导出文档，请与管理员联系！";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a cancelled BeforeExportExcel, becomes an alert holding
                // the form title and the exception message, and is logged with the task and data
                // area.
                string errMsg1 = string.Format("导出表单({0})时出错", FormDefine.Title);
                this.Provider.AlertMessage = errMsg1 + ex.Message;
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LkOrdinary,
                    errMsg1, ex.Message, Context.GetRolContext().UserID, "数据录入", pfs.WorkingTask.ID,
                    pfs.DataAreaCode));
            }
        }

        /// <summary>
        /// 生态格PDF导出
        /// </summary>
        /// <param name="exportFileType"></param>
        /// <param name="isExpBackColor"></param>
        /// <param name="isExpPrintLabel"></param>
        /// <param name="taskId"></param>
        /// <param name="exportCondition"></param>
        /// <param name="fileName"></param>
        public void PdfExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel, int taskId, ExportCondition exportCondition, string fileName)
        {
            // The PDF is written under Data/pdfData in a folder named for the current day in
            // "yyyy-MM-dd" form.
            string path = System.IO.Path.Combine("Data", "pdfData");
            path = System.IO.Path.Combine(path, DateTime.Today.ToString("yyyy-MM-dd"));
            DataRegionKind kind = DataRegionKind.DrkNone;
            // Analysis forms skip the title-position lookup, so nTitle is 0 and kind stays
            // DrkNone, which maps to NoFloat below.
            int nTitle = FormDefine.FormType == FormType._FTAnalysis ? 0 : FormOperationHelper.CreateHepler().GetFormTitlePos(FormId, out kind);
            GridToPdf.GridToPdf.PdfParameter param = new GridToPdf.GridToPdf.PdfParameter
            {
                nTitle = nTitle,
                formDefineTitle = FormDefine.Title
            };
            // DrkFSection maps to Floag, DrkFRow maps to FloagRow, and every other kind maps to
            // NoFloat.
            switch (kind)
            {
                case DataRegionKind.DrkFSection:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.Floag;
                    break;
                case DataRegionKind.DrkFRow:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.FloagRow;
                    break;
                default:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.NoFloat;
                    break;
            }

            exportCondition.ExpLabelWidth = 840.0f;
            //1、获得报表定义
            var ba = new ExportManager.BaseParam { TaskId = taskId, DataArea = DataAreaCode, RolContext = Context };

            //3、读取数据，生成GridData
            #region 生成GridData代码块

            IExportManager exportMgr = new ExportManager(isExpBackColor);
            exportMgr.ExpCondition.IsExportPrintLabel = isExpPrintLabel;
            var du = new ExportParameter();
            du.FormIds.Add(FormId);
            du.Context = Context;
            du.TaskId = taskId;
            string key = DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, false);
            string key1 = DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, true);
            du.EntityKey = EntityKeys[key].ToString();
            du.Period = EntityKeys[key1].ToString();
            du.DataArea = DataAreaCode;
            du.IsForPrint = false;

            du.ExportCondition = exportCondition;
            // du.ExportCondition is the same object as exportCondition. The print-label flag is
            // therefore false on the caller's condition during the data query and is put back
            // before the label grid is built.
            du.ExportCondition.IsExportPrintLabel = false;
            du.MultiDimItems = MultiDimSet ?? new List<MultiDimItem>();
            string strmsg = string.Empty;//异常信息啊

            var de = new DataExportManager(du);
            Dictionary<int, ExportData> datas = de.QueryGridDatas(ref strmsg);
            string filename = fileName;
            if (!String.IsNullOrEmpty(strmsg))
            {
                this.Provider.AlertMessage = strmsg;
            }
            GridData gd = null;
            ExportData data;
            // Takes the first grid for this form and adds its key to the file name. gd stays null
            // when no data came back.
            if (datas.TryGetValue(FormId, out data))
            {
                var kp = data.Grids[0];
                gd = kp.Value;
                filename += data.Grids[0].Key;
            }
            exportCondition.IsExportPrintLabel = isExpPrintLabel;
            // A label grid is built only when print labels are requested. Its message goes into
            // the same strmsg, so a message from the data query is shown again.
            GridData printLableGrid = isExpPrintLabel ? exportMgr.SetLabelGrid(gd, EntityKeys, ba, FormId, exportCondition, ref strmsg) : null;
            if (!String.IsNullOrEmpty(strmsg))
            {
                this.Provider.AlertMessage = strmsg;
            }

            #endregion

            IGridToPdf pdfTrans = new GridToPdf.GridToPdf();
            pdfTrans.ExportPdf(gd, path, filename + ".pdf", param, isExpPrintLabel, printLableGrid);
            #region 下载
            // The relative folder is switched to forward slashes, joined with the file name, and
            // then combined with the application base directory to give the physical file path.
            path = path.Replace(@"\", "/");
            string downurl = string.Concat(path, "/", filename, ".pdf");
            downurl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, downurl);
            //修改下载路径获取
            string downurl1 = DownLoadConst.GetDownLoadUrl(new DownloadUrlInfo(downurl, string.Empty, DeleteType.Delete), HttpContext.Current);
            // AfterScript is assigned, not appended, so any earlier after-script is replaced by
            // the browser redirect to the download.
            Domain.AfterScript = "window.location='" + ResolveUrl(downurl1) + "'";
            #endregion
        }

        /// <summary>
        /// True only while print data is loaded through LoadPrintFormData. LoadFormData and
        /// DeleteForm set it back to false.
        /// </summary>
        public bool IsForPrint { get; private set; }

        private bool IsFloadRow(DataRegionDefine dataRegionDefine)
        {
            // Any region kind except DrkNone, or a null region, decides the result: null and
            // DrkNone give false, every other kind gives true.
            if (dataRegionDefine != null && dataRegionDefine.RegionKind != DataRegionKind.DrkNone)
            {
                //浮动布局
                return true;
            }
            return false;
        }
        private FormData LoadFormDataCommon()
        {
            IPFSServices pfs = Domain.FindModel<IPFSServices>();
            // formid holds the id of the region being loaded, so on a ParseException the filter
            // profile that gets deleted is that region's.
            int formid = 0;
            FormData fd = new FormData();
            fd.FormID = this.FormId.ToString();
            try
            {
                //加载定义区域。从切片获得定义区域集合
                IList<DataRegionDefine> regions = this.DataRegions;
                if (regions == null || regions.Count < 1)
                {
                    // With no regions, the result holds only FormID, and the empty-form flag,
                    // colour cache and single-region flag are left as they were.
                    return fd;
                }
                //循环定义区域，得到可用值
                int floagcount = 0;
                //表单数据块为空
                Dictionary<int, bool> floagIsEmpty = new Dictionary<int, bool>();
                foreach (DataRegionDefine item in regions)
                {
                    formid = item.ID;
                    //固定情况下 读取全部数据，切片数据也为反馈区域的全部数据
                    FormData fdr = _editHelper.GetRegData(pfs.DataAreaCode, pfs.WorkingTask.ID, item);

                    // 不显示无数据的区域
                    string emptyRegionFlag = "";
                    // When the user data has "emptyRegionFlag" equal to "0", every region gets an
                    // entry. Only the count of entries is read later.
                    if (pfs.UserData.ContainsKey("emptyRegionFlag") && pfs.UserData["emptyRegionFlag"] != null)
                    {
                        emptyRegionFlag = pfs.UserData["emptyRegionFlag"].ToString();
                    }
                    if (emptyRegionFlag.Equals("0"))
                    {
                        floagIsEmpty.Add(item.ID, false);
                    }

                    // Every region's entry is copied whether or not it has data. Dictionary.Add
                    // throws if two regions share an id.
                    fd.Regions.Add(item.ID.ToString(), fdr.Regions[item.ID.ToString()]);
                    // Fixed, floating, definition and tag data are copied only when the region
                    // returned fixed or floating data.
                    if (fdr.Fixed.Count != 0 || fdr.Fload.Count != 0)
                    {
                        //浮动行选区有数据
                        if (IsFloadRow(item))
                        {
                            if (fdr.Fload.Count > 0)
                            {
                                fd.Fload.Add(item.ID.ToString(), fdr.Fload[item.ID.ToString()]);
                            }
                            floagcount += 1;
                        }
                        else
                        {//浮动列选区或固定选区有数据
                            if (fdr.Fixed.Count > 0)
                            {
                                fd.Fixed.Add(item.ID.ToString(), fdr.Fixed[item.ID.ToString()]);
                            }
                        }
                        if (fdr.Definitions.Count > 0)
                        {
                            fd.Definitions.Add(item.ID.ToString(), fdr.Definitions[item.ID.ToString()]);
                        }
                        if (fdr.Tags.Count > 0)
                        {
                            fd.Tags.Add(item.ID.ToString(), fdr.Tags[item.ID.ToString()]);
                        }
                    }
                }
                // The form is marked non-empty only when the flag was "0" and at least one region
                // exists. In every other case it is marked empty, whatever data was found.
                bool curformisempty = floagIsEmpty.Count > 0 ? false : true;
                var curformisemptys = new Dictionary<int, bool>();
                curformisemptys.Add(this.FormId, curformisempty);
                // "CurFormIsEmpty" is replaced by a dictionary with a single entry for the current
                // form.
                UserData["CurFormIsEmpty"] = curformisemptys;

                // 只有一个浮动数据区域时特殊处理
                IsSingleFloadRegion = floagcount == 1;

                // 清除检查错误验证过的数据缓存
                if (base.LoadDataSetting.CheckErrorRowKeyData != null)
                {
                    base.LoadDataSetting.CheckErrorRowKeyData.Clear();
                }

                //清除单元格颜色缓存
                ColorChangedCells.Clear();
            }
            catch (IncorrectQueryException ex)//捕获不正确的查询异常
            {
                //若区域有公式
                Provider.AlertMessage = ex.Message;
            }
            catch (ParseException ex)
            {
                // A parse failure deletes the saved filter profile for this user, form and failing
                // region before the alert is set.
                FilterSetProfileProvider.DeleteProfile(Context.GetRolContext().UserID, FormId, formid);
                Provider.AlertMessage = ex.Message;
            }
            catch (Exception ex)
            {
                Provider.AlertMessage = ex.Message;
                // Other errors are logged at error level with the form title, the task and the
                // data area.
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LkError,
               string.Concat("查询表单(", FormDefine.Title, ")时出错"), ex.Message,
               Context.GetRolContext().UserID, "数据录入", pfs.WorkingTask.ID, pfs.DataAreaCode));
            }
            return fd;
        }

        /// <summary>
        /// 加载数据，记录时期过滤后的数据
        /// </summary>
        /// <returns></returns>
        protected override FormData LoadFormData()
        {
            // A cancel from any BeforeDataLoad handler stops the load, and null is returned so
            // LoadData leaves the provider unchanged.
            try
            {
                BeforeDataLoad.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
                return null;
            }
            IsForPrint = false;
            FormData fd = LoadFormDataCommon();
            try
            {
                // A cancel from AfterDataLoad is ignored. The loaded data is still returned.
                AfterDataLoad.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {

            }
            #region 优化 仅浮动行布局的表单会设置成xsltformstyle
            XsltFormStylePermissions xsltStyleCheck = new XsltFormStylePermissions();
            if (DataOptions.UseXsltFormStyle && this.IsRowFloat(fd) && !xsltStyleCheck.IsShieldXsltFormStyle(FormDefine.Code, this.WorkingTask.ID))
            {
                // After a reload, the fresh data replaces the "formdata" entry in the cached
                // bundle, so the next save merges changes into current data.
                if (Provider.TempFormStyle != null)
                {
                    // The tick is everything after the first "tick=". For "x.axd?tick=ab12",
                    // IndexOf gives 6, the start is 11 and the length is 15 - 6 - 5 = 4, giving
                    // "ab12".
                    string tick = this.Provider.TempFormStyle.Substring(this.Provider.TempFormStyle.IndexOf("tick=") + 5
                        , (this.Provider.TempFormStyle.Length - this.Provider.TempFormStyle.IndexOf("tick=") - 5));
                    //数据保存是后台过程，实际不存在当前会话
                    //需要通过缓存直接更新formdata
                    var f = (Dictionary<string, object>)FromDataCache.Get(tick);
                    if (f != null)
                    {
                        f["formdata"] = fd;
                    }
                }
            }
            else
            {
                // Forms that do not use the XSLT style drop any temporary style reference.
                if (Provider.TempFormStyle != null)
                {
                    Provider.TempFormStyle = null;
                }
            }
            #endregion
            return fd;
        }

        protected override FormData LoadPrintFormData()
        {
            // Unlike LoadFormData, this raises no load events and does not touch the style cache.
            IsForPrint = true;

            return LoadFormDataCommon();
        }

        private IList<SortDefine> GetSortDefine(DataRegionDefine item, SetingOutline outline)
        {
            // The order of precedence is the profile "Sort", then the saved sorting if the
            // outline's IsSort is the text "true", then the region's SortFieldsList. An empty
            // result gives an empty list.
            IList<SortDefine> helper = new List<SortDefine>();
            object prf;
            _datainputProfile.TryGetValue("Sort", out prf);
            string sortstr = prf as string;

            if (string.IsNullOrEmpty(sortstr) && outline.IsSort == "true")
            {
                Regions regions2 = (Regions)(Dictionary<string, object>)base.LoadDataSetting.Sorting;
                //根据区域取到显示列对象
                SortingInfo sort = (SortingInfo)(Dictionary<string, object>)regions2[((BaseDefine)item).ID.ToString()];
                sortstr = sort.Sort;
            }
            if (string.IsNullOrEmpty(sortstr) && !string.IsNullOrEmpty(item.SortFieldsList))
            {
                sortstr = item.SortFieldsList;
            }

            if (!string.IsNullOrEmpty(sortstr))
            {
                // Entries are separated by ';'. The last character of each entry is the direction:
                // '-' means descending and any other character means ascending. For example,
                // "Amount-;Name+" gives Amount descending, then Name ascending.
                foreach (string sortExpression in sortstr.Split(';'))
                {
                    SortDefine orderexpression = new SortDefine();
                    orderexpression.SortExpression = sortExpression.Substring(0, sortExpression.Length - 1);
                    orderexpression.IsDescending = sortExpression.Substring(sortExpression.Length - 1, 1) == "-";
                    helper.Add(orderexpression);
                }
            }
            return helper;
        }

        #region IEditor 成员

        public bool AllowMeasureConvert
        {
            get { return this._editHelper.MeasureConvertHlp.AllowMeasureConvert; }
        }

        #endregion

        /// <summary>
        /// 每次返回拿到数据后才能保存数据
        /// </summary>
        public override void Command()
        {
            // The base command runs first and sets CommandResult, which decides whether the
            // after-save steps below run.
            base.Command();
            // TProvider is a type parameter, so the cast to the GridProvider class goes through
            // object.
            object saveResult = ((GridProvider)(object)Provider).CommandResult;
            // Runs only for a "save" command whose result is boolean true.
            if (Provider.CommandName == "save" && saveResult != null && (bool) saveResult)
            {
                #region 保存后
                try
                {
                    // AfterDataSave is skipped for deletions. SaveFormData already raised
                    // AfterDataDelete for those.
                    if (!this.Provider.IsDeleteForm)
                    {
                        AfterDataSave.Invoke(FormId, EntityKeys);
                    }
                    bool isDeleteForm = this.Provider.IsDeleteForm;
                    // The delete flag is cleared before the reload, so the next save is not
                    // handled as a deletion. After a deletion the data is reloaded for the
                    // now-empty form.
                    this.Provider.IsDeleteForm = false;
                    if (isDeleteForm)
                    {
                        this.LoadData();
                    }
                }
                catch (PriorityEventCancel)
                {

                }
                #endregion
                // Appended, not assigned, so it runs after any earlier script and clears the
                // attached cell's stored value on the client.
                Domain.AfterScript += "var grid = $.m(\"FormEditor\")._grid; if(grid && grid.attachedCell) grid.attachedCell.attr('rV','');";
            }
            //查询附件时传的Action是QueryAttachedFile,下载附件时传的Action是DownloadAttachedFile
            if (Provider.CommandName.Equals("QueryAttachedFile") || Provider.CommandName.Equals("DownloadAttachedFile"))
            {
                JsonObject args = Provider.CommandArgs != null
                                   ? (JsonObject)(Provider.CommandArgs.ToString())
                                   : null;
                // Missing arguments end the command without any message.
                if (args == null)
                {
                    return;
                }

                string fileGuids = args["FileGuids"] == null ? null : args["FileGuids"].ToString();
                string dataLinkId = args["DataLinkId"] == null ? "0" : args["DataLinkId"].ToString();
                string rowKeys = args["RowKeys"] == null ? null : args["RowKeys"].ToString();

                DealWithAttachedFile(Provider.CommandName, fileGuids, rowKeys, int.Parse(dataLinkId));
            }
        }

        private void DealWithAttachedFile(string actionName, string fileGuids, string rowKeys, int dataLinkId)
        {
            // Each lookup step, from data link to field to data query, returns silently when it
            // finds nothing.
            DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
            if (dataLink == null)
            {
                return;
            }

            //附件字段定义字段列名
            int fid;
            FieldDefine fieldDefine = null;
            // The link expression must be a plain field id. Any other expression leaves the field
            // null and ends the call.
            if (int.TryParse(dataLink.LinkExpression, out fid))
            {
                fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fid);
            }
            if (fieldDefine == null)
            {
                return;
            }

            //单位
            string entDimName = DataInputCommon.GetEntityDimName(Context, WorkingTask.ID, false);
            // entityValue stays null when there are no entity keys or no value for the entity
            // dimension name.
            string entityValue = null;
            if (EntityKeys != null && EntityKeys[entDimName] != null)
            {
                entityValue = EntityKeys[entDimName].ToString();
            }

            //得到DataRow
            IList<DataLinkDefine> dataLinks = new List<DataLinkDefine> {dataLink};
            var lidName = new Dictionary<int, int>();
            var nameLid = new Dictionary<int, int>();

            IDataQuery query = DataInputCommon.GetDataQuery(Context, WorkingTask.ID, WorkPeriod,
                                                                 DataAreaCode, entityValue, dataLinks, ref lidName,
                                                                 ref nameLid);
            if (query == null)
            {
                return;
            }
            //只查询本版本的数据
            NameValueSet initKeys = new NameValueSet(query.MasterKeys);
            // Restricts the row lookup to the current data version by setting "版本" to DataVer.
            initKeys["版本"] = DataVer;
            query.MasterKeys = initKeys;

            //处理多维录入
            DataRegionDefine dataRegion = _runTimeViewController.QueryDataRegionDefine(dataLink.DataRegionID);
            bool isNewRecord;
            RegNewRecordMark.TryGetValue(dataRegion.ID, out isNewRecord);
            // A new row is assumed when the region is marked as a new record, when
            // "AddMultiDimOption" is true, or when rowKeys is non-empty and has no '{'. For
            // example "{a=1}" is an existing row, while "abc" is treated as an insert.
            bool isInsertRow = isNewRecord || (UserData.ContainsKey("AddMultiDimOption") && (bool)UserData["AddMultiDimOption"]) ||
                (!string.IsNullOrEmpty(rowKeys) && rowKeys.IndexOf('{') == -1);
            MultiDimHelper.UpdateDataQuery(query, Context, dataRegion.ID, MultiDimSet, isInsertRow);

            //获取DataRow
            DimValueSet keys = null;
            // Row keys are parsed only for non-fixed regions. For fixed regions, or when parsing
            // yields no pairs, keys stays null.
            if (dataRegion.RegionKind != DataRegionKind.DrkNone)
            {
                NameValueSet rowKeySet = new NameValueSet();
                rowKeySet.ParseString(rowKeys);
                if (rowKeySet.Count > 0)
                {
                    keys = rowKeySet.ToDimValueSet();
                }
            }
            // No row is read for an insert, so a query then lists no files and a download returns
            // early.
            IDataRow dataRow = isInsertRow ? null : DataInputCommon.QueryRowDataByKey(keys, Context, query, fieldDefine.TableName);

            switch (actionName)
            {
                case "QueryAttachedFile":
                    {
                        JsonArray ja = null;
                        if (dataRow != null)
                        {
                            BlobFiles blobFiles = (BlobFiles)dataRow.GetValue(dataLink).AsObject;
                            ja = FileItemHelper.SetFilesData(FileItemType.Normal, blobFiles, false);
                        }
                        // The file list, or null when there is no row, is passed to the client's
                        // attached cell to open the file dialog.
                        Domain.AfterScript += "$.m(\"FormEditor\")._grid.attachedCell.attachFile(\"openFormDlg\", eval(" + (string)ja + "), $.m(\"FormEditor\").getCanEditAttachedCell());";
                    }
                    break;
                case "DownloadAttachedFile":
                    if (dataRow == null)
                    {
                        return;
                    }
                    DownloadAttachedFile(fileGuids, dataRow, dataLink);
                    break;
            }
        }

        private void DownloadAttachedFile(string fileGuids, IDataRow dataRow, DataLinkDefine dataLinkDefine)
        {
            if (string.IsNullOrEmpty(fileGuids))
            {
                return;
            }
            // Surrounding commas are trimmed first. For example ",g1,g3," becomes ["g1", "g3"].
            string s = fileGuids.Trim(',');
            string[] fileIds = s.Split(',');

            if (fileIds.Length <= 0)
            {
                return;
            }
            var blobFiles = (BlobFiles)dataRow.GetValue(dataLinkDefine).AsObject;
            if (blobFiles == null || blobFiles.FileCount <= 0)
            {
                return;
            }

            BlobFiles head = new BlobFiles();
            // Files are collected in the order of the requested ids, and only the first file
            // matching each GUID is added. Ids with no match are skipped.
            foreach (string fileId in fileIds)
            {
                for (int i = 0; i < blobFiles.FileCount; i++)
                {
                    BlobSection file = blobFiles[i];
                    if (file.FileGuid.Equals(fileId))
                    {
                        head.AddFile(file);
                        break;
                    }
                }
            }

            // The collected files are handed to the download event. This method does not send them
            // to the client itself.
            OnDownLoadAttachedFile.Invoke(head);
        }

        #region 数据保存相关

        protected override bool SaveFormData(FormData formData)
        {
            //执行删除
            if (this.Provider.IsDeleteForm)
            {
                // On a successful delete the form definition is reloaded and AfterDataDelete is
                // raised. The data itself is reloaded later in Command.
                bool blsDel = DeleteFormData();
                if (blsDel)
                {
                    LoadForm(FormId);
                    AfterDataDelete.Invoke(FormId, EntityKeys);
                }
                return blsDel;
            }
            else
            {
                #region 用差异化信息刷新formData 仅针对xsltformstyle定制 放在saveformdata之前
                XsltFormStylePermissions xsltStyleCheck = new XsltFormStylePermissions();
                // Only for the XSLT style: client changes are applied to the cached copy of the
                // data, found through the tick in FormStyle, before saving.
                if (DataOptions.UseXsltFormStyle)
                {
                    if (Provider.FormStyle != null)
                    {
                        if (!xsltStyleCheck.IsShieldXsltFormStyle(FormDefine.Code, this.WorkingTask.ID))
                        {
                            // Same "tick=" parsing as in LoadFormData, here applied to FormStyle,
                            // which LoadData set to the handler URL.
                            string tick = this.Provider.FormStyle.Substring(this.Provider.FormStyle.IndexOf("tick=") + 5
                                , (this.Provider.FormStyle.Length - this.Provider.FormStyle.IndexOf("tick=") - 5));
                            //数据保存是后台过程，实际不存在当前会话
                            //需要通过缓存直接更新formdata
                            var f = (Dictionary<string, object>)FromDataCache.Get(tick);
                            // If the cache entry has expired or is gone, the save fails with false
                            // and no alert is set here.
                            if (f == null)
                            {
                                return false;
                            }
                            var bkformdata = (FormData)f["formdata"];
                            // The client sends only the changes. Each change names a region, a
                            // data link, and for floating rows a row key.
                            ChangeInfo[] incdata = Provider.incrementFromData;
                            FormDataFixed fixedformdata = (FormDataFixed)(Dictionary<string, object>)bkformdata.Fixed;
                            FormDataFload flaotformdata = (FormDataFload)(Dictionary<string, object>)bkformdata.Fload;
                            foreach (ChangeInfo item in incdata)
                            {
                                if (item.ChangeInfoType == ChangeInfoType.Cell)
                                {
                                    // A fixed cell gets the new value, a title that defaults to
                                    // the value, and the Modified mark.
                                    if (bkformdata.Fixed.ContainsKey(item.Reg))
                                    {
                                        FormDataFixedRegion fixedregion = (FormDataFixedRegion)(Dictionary<string, object>)fixedformdata[item.Reg];
                                        fixedregion[item.Lid].Value = item.Value;
                                        fixedregion[item.Lid].Title = item.Title ?? item.Value;
                                        fixedregion[item.Lid].Modified = true;
                                    }
                                    if (bkformdata.Fload.ContainsKey(item.Reg))
                                    {
                                        FormDataFloadRegion floatregion = (FormDataFloadRegion)flaotformdata[item.Reg];
                                        for (int i = 0; i < floatregion.Count; i++)
                                        {
                                            FormDataFloadRegionData floatregiondata = (FormDataFloadRegionData)(Dictionary<string, object>)floatregion[i];
                                            if (floatregiondata.Key == item.FKey)
                                            {
                                                //原来是新增行，数据没改动过
                                                if (floatregiondata.State == -1)
                                                {
                                                    floatregiondata.State = 1;
                                                }
                                                //原来是数据库数据，数据没改动过，变为数据行修改状态
                                                if (floatregiondata.State == 0)
                                                {
                                                    //任意表达式浮动行中会出现txkey_xmladd，处理为新增行
                                                    if (item.FKey.IndexOf("_xmladd") < 0)
                                                    {
                                                        floatregiondata.State = 2;
                                                    }
                                                    else
                                                    {
                                                        floatregiondata.State = 1;
                                                    }
                                                    if (floatregiondata.Key.IndexOf("_xslt") > -1)
                                                    {
                                                        floatregiondata.State = 1;
                                                    }
                                                }
                                                // The new value and title are written only to the
                                                // first row whose key matches.
                                                floatregiondata[item.Lid].Value = item.Value;
                                                floatregiondata[item.Lid].Title = item.Title ?? item.Value;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (item.ChangeInfoType == ChangeInfoType.RowAdd)
                                {
                                    //浮动行 加行
                                    if (bkformdata.Fload.ContainsKey(item.Reg))
                                    {
                                        FormDataFloadRegion floatregion = (FormDataFloadRegion)flaotformdata[item.Reg];
                                        FormDataFloadRegionData floatregiondata = new FormDataFloadRegionData()
                                        {
                                            Key = item.FKey
                                        };
                                        //原来是数据库数据状态
                                        if (floatregiondata.State == 0)
                                        {
                                            floatregiondata.State = -1;
                                        }
                                        //初始化行数据为空数据
                                        IList<DataLinkDefine> floatregonlinks = _runTimeViewController.GetAllLinksInRegion(int.Parse(item.Reg));
                                        for (int m = 0; m < floatregonlinks.Count; m++)
                                        {
                                            floatregiondata[floatregonlinks[m].ID.ToString()].Value = "";
                                            floatregiondata[floatregonlinks[m].ID.ToString()].Title = "";
                                        }
                                        floatregion.Insert(item.RowIndex, floatregiondata);
                                    }
                                }
                                else if (item.ChangeInfoType == ChangeInfoType.RowDelete)
                                {
                                    //浮动行 删行
                                    if (bkformdata.Fload.ContainsKey(item.Reg))
                                    {
                                        FormDataFloadRegion floatregion = (FormDataFloadRegion)flaotformdata[item.Reg];
                                        for (int m = 0; m < floatregion.Count; m++)
                                        {
                                            FormDataFloadRegionData floatregiondata = (FormDataFloadRegionData)(Dictionary<string, object>)floatregion[m];
                                            if (floatregiondata.Key == item.FKey)
                                            {
                                                // Rows whose change key holds "_xmladd", or whose
                                                // row key holds "_xslt", are removed from the list.
                                                // Any other matching row stays in the list with
                                                // state 3.
                                                if (item.FKey.IndexOf("_xmladd") >= 0)
                                                {
                                                    floatregion.RemoveAt(m);
                                                    break;
                                                }
                                                else
                                                {
                                                    if (floatregiondata.Key.IndexOf("_xslt") > -1)
                                                    {
                                                        floatregion.RemoveAt(m);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        floatregiondata.State = 3;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            //修正保存后的txindex序列
                            foreach (string key in bkformdata.Fload.Keys)
                            {
                                FormDataFloadRegion floatregion = (FormDataFloadRegion)flaotformdata[key];
                                for (int m = 0; m < floatregion.Count; m++)
                                {
                                    FormDataFloadRegionData floatregiondata = (FormDataFloadRegionData)(Dictionary<string, object>)floatregion[m];
                                    floatregiondata.Index = m;
                                }
                            }

                            Provider.FormData = (Dictionary<string, object>)bkformdata;
                        }
                    }
                }
                #endregion
                // Saves Provider.FormData, not the formData argument. In the XSLT case that is the
                // merged cached copy.
                return SaveData((FormData)(Dictionary<string, object>)Provider.FormData);
            }
        }

        /// <summary>
        /// 数据保存，获取前台数据，构造为ds
        /// 得到datalink datarow运行时的定义及数据
        /// 修改值 CurrentRow 根据 arg 构造内部Table，验证改动区域是否是空行 构造值类后，增加空行
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        private bool SaveData(FormData formData)
        {
            // A null form is refused before BeforeDataSave is raised.
            if (formData == null)
                return false;

            string message;
            bool blv;
            try
            {
                // A cancel from BeforeDataSave makes the save fail with no alert.
                BeforeDataSave.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
                return false;
            }
            blv = _editHelper.SaveData(formData, out message);

            ResetMultiDimTempValue(blv);

            // The helper's message is shown on failure, or on success when IsAlert is set. IsPaste
            // is then set on the data.
            if (Provider.IsAlert || blv == false)
            {
                Provider.AlertMessage = message;
                // 强制刷新
                formData.IsPaste = true;
            }

            return blv;
        }

        /// <summary>
        /// 如果数据保存失败，需要将缓存的新增多维值清空，重新设置为新增多维值操作；
        /// </summary>
        /// <param name="saveResult"></param>
        private void ResetMultiDimTempValue(bool saveResult)
        {
            // Nothing changes after a successful save or when there is no multi-dimension set.
            if (saveResult)
                return;

            if (MultiDimSet == null)
                return;

            // Each item holding a temporary key loses it and is set back to activeRemove.
            foreach (MultiDimItem item in MultiDimSet)
            {
                if (item.TempKeyValue != null)
                {
                    item.TempKeyValue = null;
                    item.ActionType = ActionType.activeRemove;
                }
            }
        }

        #endregion

        /// <summary>
        /// 原来数据非空或原来数据为空，修改后不同 则记录
        /// </summary>
        public void LogOperate()
        {
            IPFSServices pfs = Domain.FindModel<IPFSServices>();
            IEntitySelectorProvider provider = Domain.GetProvider<IEntitySelectorProvider>("EntitySelector");
            string entid = string.Empty;
            string entitytitle = null;
            // Without an entity selector provider, the entity id is empty and the title null in
            // every log line.
            if (provider != null)
            {
                entid = provider.EntityData["EntityId"].ToString();
                entitytitle = provider.EntityTitle;
            }
            // Writes one log entry for each modification description the helper returns.
            foreach (var des in _editHelper.GetDataModifyInfo())
            {
                string strMsg = string.Format("用户({0})在时期({1})对单位‘{2}({3})'下的数据进行了操作：{4}",
                    Context.GetRolContext().UserName, pfs.WorkPeriod, entitytitle, entid, des.Value);
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LkOrdinary,
                    "操作数据录入数据", strMsg, Context.GetRolContext().UserID, "数据录入", pfs.WorkingTask.ID, pfs.DataAreaCode));
            }
        }
        /// <summary>
        /// 删除表单。
        /// </summary>
        protected bool DeleteFormData()
        {
            string message;
            bool blsDel = _editHelper.DeleteFormData(out message);
            // The alert is set when the delete fails, or when it succeeds while IsAlert is set. A
            // success without IsAlert leaves it unset.
            if (!(blsDel && !Provider.IsAlert))
            {
                Provider.AlertMessage = message;
            }

            return blsDel;
        }

        #region 自定义设置

        /// <summary>
        /// 通过IDataInputProfile 插件，可以获取Profile
        /// </summary>
        /// <param name="setType"></param>
        /// <param name="formId"></param>
        /// <param name="dataRegId"></param>
        /// <param name="profile"></param>
        public void GetDataInputProfile(string setType, int formId, int dataRegId, out object profile)
        {
            profile = null;

            // Without an HTTP context, profile stays null.
            if (System.Web.HttpContext.Current == null)
            {
                return;
            }

            // The most profiles of each kind kept in session. When a new key arrives and the count
            // has reached this number, the oldest entry is removed.
            int totalNumber = DataOptions.UserProfileMaxInSession;
            Dictionary<string, object> profiles;
            int _pageSet;
            string key;
            FilterSetDef _filterSet;
            TotalSetDef _totalSet;
            string sortSet;

            string session;
            switch (setType)
            {
                // All four kinds share one scheme. Values are stored in Session["<kind>Profile"]
                // under "formId_regionId", and Session["<kind>AddOrder"] holds those keys in
                // insertion order, separated by ';'.
                case "PageSet":
                    //pageSet
                    //分区绑定表单的load和region变更事件多次执行，增加Session机制
                    if (System.Web.HttpContext.Current.Session["PageSetProfile"] == null)
                    {
                        _pageSet = PageSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                        profiles = new Dictionary<string, object>();
                        // The first entry starts the order string without a leading ';'. Later
                        // entries are appended as ";" plus the key.
                        profiles.Add(formId + "_" + dataRegId, _pageSet);
                        System.Web.HttpContext.Current.Session["PageSetProfile"] = profiles;
                        System.Web.HttpContext.Current.Session["PageSetAddOrder"] = formId + "_" + dataRegId;
                    }
                    else
                    {
                        profiles = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["PageSetProfile"];
                        if (profiles.ContainsKey(formId + "_" + dataRegId))
                        {
                            // Cached page settings are stored as int and read back through
                            // int.Parse.
                            _pageSet = int.Parse(profiles[formId + "_" + dataRegId].ToString());
                        }
                        else
                        {
                            _pageSet = PageSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);

                            session = string.Empty;
                            if (System.Web.HttpContext.Current.Session["PageSetAddOrder"] != null)
                                session = System.Web.HttpContext.Current.Session["PageSetAddOrder"].ToString();

                            // Example with a limit of 2: order "1_5;1_6" and a request for 1_7
                            // remove "1_5", leaving "1_6;1_7". Only one entry is removed per
                            // request.
                            if (profiles.Count >= totalNumber)
                            {
                                profiles.Remove(session.Split(';')[0]);
                                session = session.Substring(session.IndexOf(';') + 1);
                            }

                            profiles.Add(formId + "_" + dataRegId, _pageSet);
                            session += ";" + formId + "_" + dataRegId;
                            System.Web.HttpContext.Current.Session["PageSetProfile"] = profiles;
                            System.Web.HttpContext.Current.Session["PageSetAddOrder"] = session;
                        }
                    }
                    profile = _pageSet;
                    break;
                case "FilterSet":

                    _filterSet = new FilterSetDef();

                    if (System.Web.HttpContext.Current.Session["FilterSetProfile"] == null)
                    {
                        _filterSet = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                        profiles = new Dictionary<string, object>();
                        profiles.Add(formId + "_" + dataRegId, _filterSet);
                        System.Web.HttpContext.Current.Session["FilterSetProfile"] = profiles;
                        System.Web.HttpContext.Current.Session["FilterSetAddOrder"] = formId + "_" + dataRegId;
                    }
                    else
                    {
                        profiles = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["FilterSetProfile"];
                        if (profiles.ContainsKey(formId + "_" + dataRegId))
                        {
                            // A cached null filter is returned as null.
                            _filterSet = (profiles[formId + "_" + dataRegId] == null ? null : (FilterSetDef)profiles[formId + "_" + dataRegId]);
                        }
                        else
                        {
                            _filterSet = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                            key = string.Empty;
                            if (System.Web.HttpContext.Current.Session["FilterSetAddOrder"] != null)
                                key = System.Web.HttpContext.Current.Session["FilterSetAddOrder"].ToString();

                            if (profiles.Count >= totalNumber)
                            {
                                profiles.Remove(key.Split(';')[0]);
                                key = key.Substring(key.IndexOf(';') + 1);
                            }

                            profiles.Add(formId + "_" + dataRegId, _filterSet);
                            key += ";" + formId + "_" + dataRegId;
                            System.Web.HttpContext.Current.Session["FilterSetProfile"] = profiles;
                            System.Web.HttpContext.Current.Session["FilterSetAddOrder"] = key;
                        }
                    }
                    profile = _filterSet;
                    break;
                case "TotalSet":
                    _totalSet = new TotalSetDef();
                    if (System.Web.HttpContext.Current.Session["TotalSetProfile"] == null)
                    {
                        _totalSet = TotalSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                        profiles = new Dictionary<string, object>();
                        profiles.Add(formId + "_" + dataRegId, _totalSet);
                        System.Web.HttpContext.Current.Session["TotalSetProfile"] = profiles;
                        System.Web.HttpContext.Current.Session["TotalSetAddOrder"] = formId + "_" + dataRegId;
                    }
                    else
                    {
                        profiles = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["TotalSetProfile"];
                        if (profiles.ContainsKey(formId + "_" + dataRegId))
                        {
                            // A cached null total setting is returned as null, as for filters.
                            _totalSet = (profiles[formId + "_" + dataRegId] == null ? null : (TotalSetDef)profiles[formId + "_" + dataRegId]);
                        }
                        else
                        {
                            _totalSet = TotalSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                            session = string.Empty;
                            if (System.Web.HttpContext.Current.Session["TotalSetAddOrder"] != null)
                                session = System.Web.HttpContext.Current.Session["TotalSetAddOrder"].ToString();

                            if (profiles.Count >= totalNumber)
                            {
                                profiles.Remove(session.Split(';')[0]);
                                session = session.Substring(session.IndexOf(';') + 1);
                            }

                            profiles.Add(formId + "_" + dataRegId, _totalSet);
                            session += ";" + formId + "_" + dataRegId;
                            System.Web.HttpContext.Current.Session["TotalSetProfile"] = profiles;
                            System.Web.HttpContext.Current.Session["TotalSetAddOrder"] = session;
                        }
                    }
                    profile = _totalSet;
                    break;
                case "SortSet":
                    sortSet = string.Empty;
                    if (System.Web.HttpContext.Current.Session["SortSetProfile"] == null)
                    {
                        sortSet = SortSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                        profiles = new Dictionary<string, object>();
                        profiles.Add(formId + "_" + dataRegId, sortSet);
                        System.Web.HttpContext.Current.Session["SortSetProfile"] = profiles;
                        System.Web.HttpContext.Current.Session["SortSetAddOrder"] = formId + "_" + dataRegId;
                    }
                    else
                    {
                        profiles = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["SortSetProfile"];
                        if (profiles.ContainsKey(formId + "_" + dataRegId))
                        {
                            // A cached null sort setting is returned as an empty string.
                            sortSet = (profiles[formId + "_" + dataRegId] == null ? string.Empty : profiles[formId + "_" + dataRegId].ToString());
                        }
                        else
                        {
                            sortSet = SortSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                            session = string.Empty;
                            if (System.Web.HttpContext.Current.Session["SortSetAddOrder"] != null)
                                session = System.Web.HttpContext.Current.Session["SortSetAddOrder"].ToString();

                            if (profiles.Count >= totalNumber)
                            {
                                profiles.Remove(session.Split(';')[0]);
                                session = session.Substring(session.IndexOf(';') + 1);
                            }

                            profiles.Add(formId + "_" + dataRegId, sortSet);
                            session += ";" + formId + "_" + dataRegId;
                            System.Web.HttpContext.Current.Session["SortSetProfile"] = profiles;
                            System.Web.HttpContext.Current.Session["SortSetAddOrder"] = session;
                        }
                    }
                    profile = sortSet;
                    break;
            }
        }


        /// <summary>
        /// 单浮动数据区域
        /// </summary>
        public bool IsSingleFloadRegion { get; set; }

        #endregion

        #region IDataHandle 成员

        #region IDataRefresh 成员

        public void LoadForm()
        {
            // Reloads the definition of the current form id, which resets the style and raises
            // FormLoaded again.
            LoadForm(FormId);
        }

        #endregion

        #region IFormDeletion 成员

        public void DeleteForm()
        {
            // Unlike the delete path in SaveFormData, this does not raise AfterDataDelete.
            bool blsDel = DeleteFormData();
            if (blsDel)
            {
                IsForPrint = false;
                LoadForm(FormId);
            }
        }

        #endregion

        #region IFormEdit 成员

        /// <summary>
        /// 保存
        /// </summary>
        public void SaveData()
        {
            // The result of the save is not returned. Failures show up only through the provider's
            // alert.
            SaveFormData((FormData)(Dictionary<string, object>)Provider.FormData);
        }

        public bool IsFormReadOnly(int formId)
        {
            IPFSServices ipfs = Domain.FindModel<IPFSServices>();
            // Without the services model the form is treated as editable.
            if (ipfs == null)
            {
                return false;
            }

            if (ipfs.IsSupportWorkflow)
            {
                // With workflow, the form is editable only when a current work and work item exist
                // and the work's CanEdit is true. isReadOnly actually holds CanEdit, which is why
                // the return value is negated.
                bool isReadOnly = false;
                WorkItemsInfo workItem = ipfs.CurrentWork;
                if (workItem != null && ipfs.CurrentWorkItem != null)
                {
                    isReadOnly = workItem.CanEdit;
                }
                return !isReadOnly;
            }
            else
            {
                IEntitySelectorProvider entitySelector = Domain.GetProvider<IEntitySelectorProvider>("EntitySelector");
                // Without workflow, a missing entity selector makes the form editable. Otherwise
                // the decision is left to DataInputCommon.
                return entitySelector != null && DataInputCommon.IsFormReadOnly(formId, Context, entitySelector.EntityTableId,
                                                                                entitySelector.EntityKeys, ipfs.WorkingTask.ID, ipfs.WorkPeriod, ipfs.DataAreaCode);
            }
        }

        #endregion

        #endregion

        #region IDataPrint 成员

        public void PrintView()
        {
            // While a print task is open, the preview is recorded in the task file and the printer
            // model is not used.
            if (_printTaskId != null)
            {
                PutPrintTask("Preview", new JsonArray());
                return;
            }

            IFormPrinter printer = Domain.FindModel<IFormPrinter>();
            if (printer != null)
            {
                printer.Action(new PrintAction.Preview());
            }
        }

        public void Print()
        {
            // Same choice as PrintView, but afterwards PrintTask always gets a print-task page URL
            // with a new GUID, even when no task file was written.
            if (_printTaskId != null)
            {
                PutPrintTask("Print", new JsonArray());
            }
            else
            {
                IFormPrinter printer = Domain.FindModel<IFormPrinter>();
                if (printer != null)
                {
                    printer.Action(new PrintAction.Print());
                }
            }
            Provider.PrintTask = ResolveUrl(ResourceUrlManager.GetResourceUrl("datainput_printtask", ResourceTypeCode.Aspx) + "&taskId=" +
                Guid.NewGuid().ToString());
        }

        public void PrintDesign()
        {
            // Follows the same record-or-act rule as PrintView.
            if (_printTaskId != null)
            {
                PutPrintTask("Design", new JsonArray());
                return;
            }

            IFormPrinter printer = Domain.FindModel<IFormPrinter>();
            if (printer != null)
            {
                printer.Action(new PrintAction.Design());
            }
        }

        public void PrintLoad()
        {
            // Report printing with an empty template and empty labels. ReportPrintLoad may replace
            // them with the form's print templet.
            PrintLoad("", "", false);
        }

        /// <summary>
        /// 负责公式的解析。
        /// 由于公式解析使用同一数据查询器，而打印标签中的公式部分将自动查询。
        /// 因此这里先解析打印数据项公式，再解析打印标签公式，确保数据质量。
        /// IDataQuery存在执行顺序BUG
        /// </summary>
        /// <param name="printLabels">打印标签</param>
        protected void FormulaGridData(PrintLabels printLabels)
        {
            string errlable = "";
            // Labels are filled in place. Expression labels are evaluated together in one query,
            // which runs after all other labels are handled.
            int count = printLabels.Count;
            if (count > 0)
            {
                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                Plugin.IEntitySelector entitySelector = Domain.FindModel<Plugin.IEntitySelector>();
                IFormulaSyntaxChecker formulaChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context,
                                                            pfs.WorkingTask.ID, FormDefine.ID);
                IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                dataQuery.DataAreaCode = pfs.DataAreaCode;
                dataQuery.DefaultTaskId = pfs.WorkingTask.ID;
                dataQuery.MasterKeys = entitySelector.EntityKeys;
                // Maps each expression column id to the index of its label, so the results can be
                // written back after the single query.
                Dictionary<int, int> lableToIdx = new Dictionary<int, int>();//key:列lid value:label index
                for (int i = 0; i < count; i++)
                {
                    string label = printLabels.GetLabel(i);
                    if (label == "#RPTMAINTITLE")
                    {
                        printLabels[i] = FormDefine == null ? "" : FormDefine.Title;
                    }
                    else if (label == "#RPTSUBTITLE")
                    {
                        printLabels[i] = FormDefine == null ? "" : FormDefine.SubTitle;
                    }
                    else if (label == "#REPORTNUM")
                    {
                        printLabels[i] = FormDefine == null ? "" : FormDefine.SerialNumber;
                    }
                    else if (label == "#RPTMONEYUNIT")
                    {
                        // Uses the unit title from the user's measure-convert profile when one
                        // exists, and otherwise the form's measure unit.
                        MeasureConvertProfileDefine define = MeasureConvertProfileManager.QueryProfile(Context.GetRolContext().UserID);
                        printLabels[i] = FormDefine == null ? "" : (define == null ? FormDefine.MeasureUnit : define.UnitTitle);
                    }
                    else if (label == "[sys_unittitle]")
                    {
                        // The unit title comes from an entity query with no authority filter and
                        // all date versions. If that query returns no table, the label is emptied.
                        string key = DataInputCommon.GetEntityFieldKey(Context, pfs.WorkingTask.ID, false);
                        string entityValue = entitySelector.EntityKeys[key].ToString();

                        IEntityQuery eQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                        EntityViewDefine evDefine = GetDefaultEntityViewDefine(pfs.WorkingTask.ID, Context);
                        eQuery.MasterKeys = new NameValueSet();
                        eQuery.LoadMode = EntityLoadMode.LmWithParent;
                        eQuery.FilterRowByAuthority = false;
                        eQuery.EntityView = evDefine;
                        eQuery.DataAreaCode = pfs.DataAreaCode;
                        eQuery.DefaultTaskId = pfs.WorkingTask.ID;
                        eQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                        using (IEntityTable eTable = eQuery.ExecuteReader(Context))
                        {
                            if (eTable != null)
                            {
                                var eRow = eTable.FindByEntityKey(entityValue);
                                printLabels[i] = eRow.RowCaption;
                                continue;
                            }

                        }
                        printLabels[i] = "";
                    }
                    else if (!String.IsNullOrEmpty(label) && label[0] != '#')
                    {
                        string errorInfo;
                        if (!formulaChecker.CheckEvaluateSyntax(label, out errorInfo))
                        {
                            // Invalid expressions are collected as "{A}{B}" and logged once after
                            // evaluation. Their labels keep their original text.
                            errlable += "{" + label + "}";
                        }
                        else
                        {
                            int lidx = dataQuery.AddExpressionColumn(label);
                            lableToIdx[lidx] = i;
                        }
                    }
                }
                using (IReadonlyTable dt = dataQuery.ExecuteReader(Context))
                {
                    // Only the first row is read. With no rows, the expression labels keep their
                    // original text.
                    if (dt.Count > 0)
                    {
                        IDataRow dr = dt[0];
                        foreach (int lid in lableToIdx.Keys)
                        {
                            int idx = lableToIdx[lid];
                            printLabels[idx] = dr.GetAsString(lid);
                        }
                    }
                }

                if (!String.IsNullOrEmpty(errlable))
                {
                    LogInfo info = LogUtils.NewLogInfo(LogKind.LkOrdinary,
                    "打印标签公式解析", "用户(" + Context.GetRolContext().UserName + ")打印标签公式解析出现异常，异常公式标签：" + errlable,
                    Context.GetRolContext().UserID, "报表打印", pfs.WorkingTask.ID, "");
                    Context.LogOutsideTransaction(info);
                }
            }
        }

        /// <summary>
        /// 取调度任务下的基StaticValue、层级为0的实体定义
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context)
        {
            // Returns the first master entity of the task whose table is not a period entity, or
            // null. The task is read through the authority-aware controller.
            IRunTimeViewCtlWithAuthority iRunTimeCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine task = iRunTimeCtl.QueryTaskDefine(taskid);
            IEntityViewRuntimeController entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0, count = task.MasterEntitiyCount; i < count; i++)
            {
                EntityViewDefine entity = (entityView.QueryEntityView(task.MasterEntitiesID[i]));
                if (!simpleAccess.IsPeriodEntity(entity.TableID))
                {
                    return entity;
                }
            }
            return null;
        }

        private void ReportPrintLoad(string template, string labels, int taskId)
        {
            IFormPrinter printer = Domain.FindModel<IFormPrinter>();
            // Needs either a printer model or an open print task. Having neither throws.
            if (printer == null && _printTaskId == null)
            {
                throw new Exception("ReportPrintLoad方法执行错误！");
            }


            GridData grid = null;
            string strMsg = "";
            var du = new ExportParameter();
            du.FormIds.Add(FormId);
            du.Context = Context;
            du.TaskId = taskId;
            string key = DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, false);
            string period = DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, true);
            du.EntityKey = EntityKeys[key].ToString();
            du.Period = EntityKeys[period].ToString();
            du.DataArea = DataAreaCode;
            // Fetches the grid for printing, with print template group 0, the live background
            // colours and the measure conversion.
            du.IsForPrint = true;
            du.PrintTempletGroupId = 0;
            du.ExportCondition = new ExportCondition()
                {
                    DataLinkColor = _dataLinkBackColor,
                    MeasureConvertInfo = this._editHelper.MeasureConvertHlp.MeasureConvert
                };
            du.MultiDimItems = MultiDimSet ?? new List<MultiDimItem>();
            var de = new DataExportManager(du);
            Dictionary<int, ExportData> datas = de.QueryGridDatas(ref strMsg);
            if (!string.IsNullOrEmpty(strMsg))
            {
                // Any message from the query stops printing with an exception, unlike the export
                // paths that only show an alert.
                throw new Exception(strMsg);
            }
            ExportData data;
            if (datas.TryGetValue(FormId, out data))
            {
                grid = data.Grids[0].Value;
                if (data.PrintTemplet != null)
                {
                    // A print templet stored with the form overrides the given template and labels
                    // wherever its value is non-null.
                    template = data.PrintTemplet.PrintData ?? template;
                    labels = data.PrintTemplet.PrintLabels ?? labels;
                }
            }

            // Without a grid nothing is loaded and no labels are sent.
            if (grid != null)
            {
                // The grid is sent as a Base64 string together with the template.
                string data2 = GridData.gridToBase64(grid);
                if (_printTaskId != null)
                {
                    PutPrintTask("Load", new JsonArray { data2, template });
                }
                else if (printer != null)
                {
                    printer.Action(new PrintAction.Load(data2, template));
                }

                if (!string.IsNullOrEmpty(labels))
                {
                    var newLabels = (PrintLabels)labels;
                    var pParam = new PrintBaseParam()
                        {
                            Context = Context,
                            Entitys = EntityKeys,
                            DataArea = DataAreaCode,
                            TaskId = taskId,
                            ModuleName = "报表打印"
                        };
                    ExpressionInterpreter.FormulaGridData(newLabels, FormDefine, pParam, null);
                    if (_printTaskId != null)
                    {
                        PutPrintTask("XMLToLabels", new JsonArray { (string)newLabels });
                        return;
                    }
                    // Reached only when no task is open, and the guard at the top then ensures the
                    // printer exists.
                    printer.Action(new PrintAction.XMLToLables((string)newLabels));
                }
            }
        }

        private void BillPrintLoad(string template, string labels, int taskId, NameValueSet entitys)
        {
            IFormPrinter printer = Domain.FindModel<IFormPrinter>();
            if (printer == null && _printTaskId == null)
            {
                throw new Exception("BillPrintLoad方法执行错误！");
            }

            // The template alone is loaded first. The labels are built next against the given
            // entity keys, not EntityKeys.
            if (_printTaskId != null)
            {
                PutPrintTask("Load", new JsonArray { template });
            }
            else if (printer != null)
            {
                printer.Action(new PrintAction.Load(template));
            }

            var pParam = new PrintBaseParam()
                {
                    Context = Context,
                    DataArea = DataAreaCode,
                    Entitys = entitys,
                    ModuleName = "自定义打印",
                    TaskId = taskId
                };
            // A null result sends no labels. Otherwise they are added with an empty first
            // argument.
            string xmlString = ExpressionInterpreter.BuidXmlLabelsForBillPrint(labels, pParam, FormDefine);
            if (xmlString != null)
            {
                if (_printTaskId != null)
                {
                    PutPrintTask("Add", new JsonArray { "", xmlString });
                    return;
                }
                if (printer != null)
                {
                    printer.Action(new PrintAction.Add("", xmlString));
                }
            }
        }

        public void PrintLoad(string template, string labels, bool isCustomTemplet)
        {
            IPFSServices pfs = Domain.FindModel<IPFSServices>();
            int taskId = pfs.WorkingTask.ID;
            // Report printing needs no template. Custom printing needs a non-empty one and throws
            // ArgumentNullException without it.
            if (!isCustomTemplet)//报表打印
            {
                ReportPrintLoad(template, labels, taskId);
                return;
            }
            //自定义打印
            if (template == null || "".Equals(template))
            {
                throw new ArgumentNullException("template", "打印模板为空！");
            }
            Plugin.IEntitySelector entitySelector = Domain.FindModel<Plugin.IEntitySelector>();
            BillPrintLoad(template, labels, taskId, entitySelector.EntityKeys);
        }

        public void PrintLoad(int formId, string template, string labels, bool isCustomTemplet)
        {
            // Ids of zero or less are rejected before any form switch.
            if (formId <= 0)
            {
                throw new ArgumentNullException("formId", "打印表单ID不存在！");
            }

            // The pushed form is popped in the finally block, so _formId and the helper are
            // restored even when printing throws.
            PushFormId(formId);

            try
            {
                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                int taskId = pfs.WorkingTask.ID;
                if (!isCustomTemplet)//报表打印
                {
                    ReportPrintLoad(template, labels, taskId);
                    return;
                }
                //自定义打印
                if (template == null || "".Equals(template))
                {
                    throw new ArgumentNullException("template", "打印模板为空！");
                }
                Plugin.IEntitySelector entitySelector = Domain.FindModel<Plugin.IEntitySelector>();
                BillPrintLoad(template, labels, taskId, entitySelector.EntityKeys);
            }
            finally
            {
                PopFormId();
            }
        }

        public void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys
            , int formId, string template, string labels, bool isCustomTemplet)
        {
            IFormPrinter printer = Domain.FindModel<IFormPrinter>();
            Global.IGlobal globalModel = Domain.FindModel<Global.IGlobal>();
            EntitySelector.IEntitySelector entitySelector = Domain.FindModel<EntitySelector.IEntitySelector>();
            // Returns silently when there is neither a printer nor an open task, or when the
            // global or entity selector model is missing.
            if (printer == null && _printTaskId == null)
            {
                return;
            }
            if (globalModel == null || entitySelector == null)
            {
                return;
            }
            // The task context and the entity are pushed, and the cached entity keys are dropped
            // so EntityKeys reads the pushed entity.
            globalModel.PushTask(new Global.GlobalTask() { WorkingTaskId = taskId, DataAreaCode = dataAreaCode, WorkPeriod = workPeriod });
            entitySelector.PushEntity(entityKeys);
            _entityKeys = null;
            try
            {
                PrintLoad(formId, template, labels, isCustomTemplet);
            }
            finally
            {
                // Pops in reverse order and clears the cache again, so later reads see the
                // restored entity.
                entitySelector.PopEntity();
                _entityKeys = null;
                globalModel.PopTask();
            }
        }

        //打印任务开始
        public void PrintTaskBegin(bool isCustomTemplet)
        {
            // The first call opens "~/Data/TmpFile/<id>.pt" with CreateNew. Later calls in the
            // same task reuse that file.
            if (_printTaskId == null)
            {
                _printTaskId = Guid.NewGuid().ToString();
                _printTaskWriter = new StreamWriter(new FileStream(HttpContext.Server.MapPath(string.Format("~/Data/TmpFile/{0}.pt", _printTaskId)), FileMode.CreateNew));
            }

            // Every call writes a script line that picks the bill or the report print plugin from
            // the parent window into p.
            string reportScript = "<script>window.p = window.parent.$ && window.parent.$." + (isCustomTemplet ? "getBillPrintPlugin()" : "getReportPrintPlugin()") + ";</script>";
            _printTaskWriter.WriteLine(reportScript);
        }

        protected void PutPrintTask(string name, JsonArray args)
        {
            // Without an open writer the call does nothing.
            if (_printTaskWriter != null)
            {
                var argBuilder = new StringBuilder();
                for (int i = 0; i < args.Count; i++)
                {
                    if (i != 0) argBuilder.Append(",");
                    // Each argument is written as a JSON string and the arguments are joined with
                    // commas. Name "Load" with ["x", "t"] gives a line that calls p.Load with
                    // those two strings.
                    argBuilder.Append((string)new JsonString((string)args[i]));
                }
                _printTaskWriter.WriteLine(String.Format("<script> p && p.{0}({1});</script>", name, argBuilder));
            }
        }
        public void PrintTaskEnd()
        {
            if (_printTaskId != null)
            {
                // The page URL carries the task id, so it is built before the id is cleared. The
                // writer is then flushed and closed.
                this.Provider.PrintTask = ResolveUrl(ResourceUrlManager.GetResourceUrl("datainput_printtask", ResourceTypeCode.Aspx) +"&taskId="+ _printTaskId);
                _printTaskId = null;
                _printTaskWriter.Flush();
                _printTaskWriter.Close();
                _printTaskWriter = null;
            }
            else
            {
                // Calling this with no open task throws.
                throw new Exception("没有打印任务。");
            }
        }

        #endregion

        public void PrintLabels(string xml)
        {
        }

        public void FocusDataLink(int dataLinkId)
        {
            this.Provider.FocusDataLink = dataLinkId;
        }

        public void FocusDataLinks(int[] dataLinkIds)
        {
            this.Provider.FocusDataLinks = dataLinkIds;
        }

        protected override Dictionary<string, object> LoadDataLinkBackgroundColor()
        {
            // Returns the live dictionary, so the cache entry made in LoadData follows later
            // colour changes.
            return this._dataLinkBackColor;
        }

        protected override Dictionary<string, object> LoadDataLinkEditAble()
        {
            // Also live: the values are the isReadonly flags stored by SetDataLinkReadOnly.
            return this._dataLinkEditable;
        }

        public void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
        {
            // Ids of zero or less change nothing. Empty colour strings leave the current colour
            // for that link as it is.
            if (dataLinkId > 0)
            {
                if (!string.IsNullOrEmpty(fontColor))
                {
                    this._dataLinkFontColor[dataLinkId.ToString()] = fontColor;
                    Provider.DataLinkFontColor = _dataLinkFontColor;
                }

                if (!string.IsNullOrEmpty(backColor))
                {
                    this._dataLinkBackColor[dataLinkId.ToString()] = backColor;
                    // The integer form is kept next to the text colour under the same key.
                    this._dataLinkBackColorInt[dataLinkId.ToString()] = SystemOptionConst.TColorToInt(backColor);
                    Provider.DataLinkBackgroundColor = _dataLinkBackColor;
                    Provider.DataLinkBackgroundColorInt = _dataLinkBackColorInt;
                }
            }
            if (dataLinkId > 0)
            {
                CellColorAttr cellColorAttr = new CellColorAttr();

                cellColorAttr.DataLinkId = dataLinkId;
                cellColorAttr.FontColor = fontColor;
                cellColorAttr.BackColor = backColor;

                // The overload writes the same column-level keys again and records the change in
                // ColorChangedCells.
                this.ChangeDataLinkColor(cellColorAttr);
            }
        }

        public void ChangeDataLinkColor(CellColorAttr cellAttr)
        {
            // Example: link 5 with RowKey "{}" is recorded as "5_{}" in ColorChangedCells, but its
            // colours go under "5", because "{}" counts as no row below.
            string key = string.IsNullOrEmpty(cellAttr.RowKey) ? cellAttr.DataLinkId.ToString() : cellAttr.DataLinkId + "_" + cellAttr.RowKey;
            // Only the first attribute per key is kept. Later colour changes for that key update
            // the colour maps but not this record.
            if (!ColorChangedCells.ContainsKey(key))
            {
                ColorChangedCells.Add(key, cellAttr);
            }

            // Non-positive ids are recorded but never coloured.
            if (cellAttr.DataLinkId > 0)
            {
                if (!string.IsNullOrEmpty(cellAttr.FontColor))
                {
                    if (String.IsNullOrEmpty(cellAttr.RowKey) || cellAttr.RowKey == "{}")
                        _dataLinkFontColor[cellAttr.DataLinkId.ToString()] = cellAttr.FontColor;
                    else
                        _dataLinkFontColor[cellAttr.DataLinkId + "_" + cellAttr.RowKey] = cellAttr.FontColor;

                    Provider.DataLinkFontColor = _dataLinkFontColor;
                }

                if (!string.IsNullOrEmpty(cellAttr.BackColor))
                {
                    if (String.IsNullOrEmpty(cellAttr.RowKey) || cellAttr.RowKey == "{}")
                    {
                        _dataLinkBackColor[cellAttr.DataLinkId.ToString()] = cellAttr.BackColor;
                        _dataLinkBackColorInt[cellAttr.DataLinkId.ToString()] = SystemOptionConst.TColorToInt(cellAttr.BackColor);
                    }
                    else
                    {
                        _dataLinkBackColor[cellAttr.DataLinkId + "_" + cellAttr.RowKey] = cellAttr.BackColor;
                        _dataLinkBackColorInt[cellAttr.DataLinkId + "_" + cellAttr.RowKey] = SystemOptionConst.TColorToInt(cellAttr.BackColor);
                    }

                    Provider.DataLinkBackgroundColor = _dataLinkBackColor;
                    Provider.DataLinkBackgroundColorInt = _dataLinkBackColorInt;
                }
            }
        }

        /// <summary>
        /// 设置单元格的可编辑状态
        /// </summary>
        /// <param name="dataLinkId">数据链接ID</param>
        /// <param name="isReadonly">是否可编辑</param>
        public void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {
            if (dataLinkId > 0)
            {
                DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                // A link defined as read-only cannot be made editable here. Making any link
                // read-only is allowed.
                if (!isReadonly && dataLink.EditMode == DataLinkEditMode.DemReadOnly)
                {
                    return; //禁止设置为可编辑
                }
                _dataLinkEditable[dataLinkId.ToString()] = isReadonly;
                Provider.DataLinkEditable = _dataLinkEditable;
            }
        }

        public bool DataWritable
        {
            get
            {
                // Read from the provider. ChangeDataWritable does not set it itself.
                return Provider.DataWritable;
            }
        }

        public bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
        {
            try
            {
                // Handlers receive the plugin and the requested state. A cancel is ignored, and
                // the result is whatever value the provider holds afterwards.
                BeforeDataWritable.Invoke(plugin, dataWritable);
            }
            catch (PriorityEventCancel)
            {

            }
            return Provider.DataWritable;
        }

        public bool DataModified
        {
            get
            {
                // ClearData resets this to false when the data is dropped.
                return Provider.DataModified;

            }
            set
            {
                Provider.DataModified = value;
            }
        }

        public object MesureShiftInfo
        {
            get
            {
                return this.Provider.MesureShiftInfo;
            }
            set
            {
                Provider.MesureShiftInfo = value;
            }
        }

        IContext IFormEditRunInfoProvider.Context
        {
            // Explicit members let the helper reach the base context and load settings without
            // making them public on the editor.
            get { return base.Context; }
        }

        FormSetting IFormEditRunInfoProvider.LoadDataSetting
        {
            get { return base.LoadDataSetting; }
            set { base.LoadDataSetting = value; }
        }

        /// <summary>
        /// A serializable cell record with a data link id, a region id, a row index and an error
        /// text. Index is -1 until it is set.
        /// </summary>
        [Serializable]
        public class CellAttr
        {
            private int _index = -1;
            public int Lid
            {
                get;
                set;
            }
            public int Rid
            {
                get;
                set;
            }

            public int Index
            {
                get
                {
                    return _index;
                }
                set
                {
                    _index = value;
                }
            }
            public string Error
            {
                get;
                set;
            }
        }

        public Dictionary<string, CellColorAttr> ColorChangedCells
        {
            // The same instance for the whole editor's life. LoadFormDataCommon clears it and
            // ChangeDataLinkColor fills it.
            get
            {
                return _colorChangedCells;
            }
        }

        #region IFormEditor 事件
        public PriorityEvent<FormLoadedNotify> FormLoaded
        {
            // Like every event property here, it returns the global editor's event when one was
            // found in OnLoad, so handlers added through it go to that shared editor.
            get
            {
                return _default == null ? _onFormLoaded : _default.FormLoaded;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get
            {
                return _default == null ? _onBeforeDataLoad : _default.BeforeDataLoad;
            }
        }

        /// <summary>
        /// 导出数据前发生。
        /// </summary>
        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            // Raised by DataExport before any non-analysis export, including PDF.
            get
            {
                return _default == null ? _onBeforeExportExcel : _default.BeforeExportExcel;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get
            {
                return _default == null ? _onAfterDataLoad : _default.AfterDataLoad;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get
            {
                return _default == null ? _onBeforeDataSave : _default.BeforeDataSave;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            // OnLoad adds OnAfterDataSave to the private field directly, so the handler runs only
            // when this property does not redirect to a global editor.
            get
            {
                return _default == null ? _onAfterDataSave : _default.AfterDataSave;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get
            {
                return _default == null ? _onAfterDataDelete : _default.AfterDataDelete;
            }
        }
        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get
            {
                return _default == null ? _onBeforeDataWritable : _default.BeforeDataWritable;
            }
        }

        public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
        {
            get
            {
                // DownloadAttachedFile raises this with the files it selected, and the handlers
                // deliver them.
                return _default == null ? _onDownLoadAttachedFile : _default.OnDownLoadAttachedFile;
            }
        }

        public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
        {
            get
            {
                return _default == null ? _onPreviewAttachedFile : _default.OnPreviewAttachedFile;
            }
        }
        #endregion

        #region IFormEditor 成员 增量加载浮动区域
        public void LoadFloatRegIncrmt()
        {
            // Only sends a message. The incremental loading of floating regions is done by
            // whatever handles LoadFloatRegIncrmtMsg.
            this.SendMessage(new LoadFloatRegIncrmtMsg());
        }
        #endregion
    }
}

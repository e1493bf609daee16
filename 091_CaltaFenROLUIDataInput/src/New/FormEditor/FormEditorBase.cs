/*
 * Runs a grid data-entry form. It loads a form definition and the data of each region through an
 * edit helper, saves or deletes that data, exports it to Excel or PDF, and sends grids, templates
 * and labels to a print model. State is kept in the shared Provider dictionary, such as form data,
 * filters, colors and alert messages. Other state is read from models found through Domain,
 * chiefly the services model for task, data area and period, and the entity selector for entity
 * keys. Load must run before the events are used, because it picks up a shared editor whose events
 * then replace this instance's own. Load, save and export failures mostly become
 * Provider["AlertMessage"] text instead of exceptions.
 */
using com.miletra.expression.common;
using com.miletra.expression.parsing;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.ROL.BLL.MeasureConvert;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Exceptions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.GridToPdf;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Authority.Authority;
using CaltaFen.ROL.UI.Common.Interface;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Grid.New;
using CaltaFen.ROL.UI.Controls.New;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.New.Global;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using DA = CaltaFen.ROL.UI.DataInput.FormEditor;
namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    /*
     * 分层模式，同级发送消息，注册自己的MVC
     */
    public class FormEditorBase : CaltaFen.ROL.UI.Controls.Grid.New.GridForm, IFormEditor, IPFSFormEditor, DA.IFormEditRunInfoProvider
    {
        /// <summary>
        /// Both runtime controllers are fetched once per editor. _dataDefineRuntimeCtl resolves
        /// table and field definitions for sort keys and read-only checks. _runTimeViewController
        /// resolves data link definitions for SetDataLinkReadOnly.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl =
            DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        private readonly IRunTimeViewController _runTimeViewController =
            ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// Compared with the TypeCode of workspace-load messages. Only a matching workspace makes
        /// OnWorkspaceLoad reload the form.
        /// </summary>
        private readonly string _workspace;
        /// <summary>
        /// The helper supplies the form definition, region list, field definitions, region data and
        /// save or delete. It is given this editor as RunInfo, so it reads form id, entity keys and
        /// the other run settings back through IFormEditRunInfoProvider.
        /// </summary>
        private readonly DA.FormEditorBaseHelper _editHelper;

        /// <summary>
        /// When non-null, print steps are sent through PutPrintTask as named tasks. When null, they
        /// go straight to the printer model found as ModelNFormPrint.
        /// </summary>
        private string _printTaskId;

        /// <summary>
        /// Set only while the BackLoadData action runs. While it is set, DataRegions narrows to the
        /// one region it names.
        /// </summary>
        private RegionDataLoadInfo _regionDataLoadInfo;

        /// <summary>
        /// An editor built without arguments belongs to the "grid" workspace.
        /// </summary>
        public FormEditorBase()
        {
            _workspace = "grid";
            _editHelper = new DA.FormEditorBaseHelper(false) { RunInfo = this };
        }
        public FormEditorBase(string workspace)
        {
            _workspace = workspace;
            _editHelper = new DA.FormEditorBaseHelper(false) { RunInfo = this };
        }
        private int _dataVer = 0;
        /// <summary>
        /// Each read recomputes the version. It uses the current data version number of the
        /// services model when that model exists, and otherwise the default version's id. The
        /// backing field is overwritten on every read.
        /// </summary>
        public int DataVer
        {
            get
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                if (type != null)
                {
                    var type1 = type.Origin<IPFSServices>();
                    _dataVer = type1.CurrentDataVerNo;
                }
                else
                {
                    _dataVer = DataVersion.DefaultVersion.VersionId;
                }

                return _dataVer;
            }
            set { _dataVer = value; }
        }

        public NameValueSet DimensionSelect { get; set; }

        /// <summary>
        /// The shared editor cached by the global model, set in Load. While it is non-null, most
        /// event properties hand out its events instead of this instance's.
        /// </summary>
        private IPFSFormEditor _default;

        protected FormDefine FormDefine
        {
            get { return _editHelper.FormDefine; }
        }

        private Dictionary<int, bool> _regNewRecordMark;

        private List<MultiDimItem> _multiDimSet;

        /// <summary>
        /// Row filters per region id are kept in Provider["RowFilter"]. When that entry is missing
        /// or is not a dictionary, a new empty dictionary is returned without being stored, so
        /// entries added to it are lost; assign the whole dictionary through the setter instead.
        /// LoadFormData assigns null, which later reads turn into an empty dictionary.
        /// </summary>
        public Dictionary<int, string> RowFilter
        {
            get
            {
                Dictionary<int, string> retFilter = null;

                if (Provider["RowFilter"] != null)
                {
                    retFilter = Provider["RowFilter"] as Dictionary<int, string>;
                }

                return retFilter ?? new Dictionary<int, string>();
            }
            set { Provider["RowFilter"] = value; }
        }

        public Dictionary<int, bool> RegNewRecordMark
        {
            get
            {
                _regNewRecordMark = Provider["RegNewRecordMark"] as Dictionary<int, bool>;

                if (_regNewRecordMark == null)
                {
                    // On first access, a new dictionary is stored in the provider and returned,
                    // so entries added then are kept.
                    _regNewRecordMark = new Dictionary<int, bool>();
                    Provider["RegNewRecordMark"] = _regNewRecordMark;
                }

                return _regNewRecordMark;
            }
        }

        /// <summary>
        /// Read once from the form selector model's MultiDimSet entry and then cached. While the
        /// model is missing or the entry is null, every read tries again and returns null.
        /// </summary>
        public List<MultiDimItem> MultiDimSet
        {
            get
            {
                if (_multiDimSet == null)
                {
                    var type = (IModel)Domain.FindModel<IFormSelector>();

                    if (type != null)
                        _multiDimSet = type.Provider["MultiDimSet"] as List<MultiDimItem>;
                }
                return _multiDimSet;
            }
        }

        private Dictionary<int, string> _dataRegRowKeys;

        public Dictionary<int, string> DataRegRowKeys
        {
            get
            {
                _dataRegRowKeys = Provider["DataRegRowKeys"] as Dictionary<int, string>;

                if (_dataRegRowKeys == null)
                {
                    // On first access, the provider holds the same instance as the one
                    // returned, so entries added then are kept.
                    _dataRegRowKeys = new Dictionary<int, string>();
                    Provider["DataRegRowKeys"] = _dataRegRowKeys;
                }
                return _dataRegRowKeys;
            }
        }

        /// <summary>
        /// The shared editor is looked up before anything else. That way the AfterDataSave
        /// registration at the end attaches to the shared event when one exists.
        /// </summary>
        public override void Load()
        {
            var type = (IModel)Domain.FindModel<IGlobal>();

            if (type != null)
            {
                var global = type.Origin<IGlobal>();

                _default = global?.GetCache<IPFSFormEditor>();
            }

            // On a first request the cached-load flag is cleared. A form id left in the domain
            // user data is then loaded once. Clearing that entry afterwards keeps a later first
            // request from loading the same form again.
            if (IsPostBack == false)
            {
                _loaded = false;
                if (Domain.GetUserData("FormId") != null)
                {
                    LoadForm((int)Domain.GetUserData("FormId"));
                    LoadData();
                    Domain.SetUserData("FormId", null);
                }
            }
            // Listeners are registered on every Load call, postback or not. Workspace loads reload
            // the form, entity changes reload data, and a unit change makes the helper read the
            // measure conversion profile again.
            RegMessageListener(MSG.WorkspaceLoad.MsgTypeStr, new MessageListener(OnWorkspaceLoad));

            RegMessageListener(MSG.EntityChange.MsgTypeStr, new MessageListener(OnEntityChange));
            RegMessageListener("UnitChange", new MessageListener(OnUnitChange));
            AfterDataSave.Add(OnAfterDataSave);
        }

        private void OnUnitChange(string modelname, object msg)
        {
            _editHelper.ResetHaveReadConvertProfile();
        }

        protected void OnAfterDataSave(int formId, NameValueSet entityKeys)
        {
        }

        /// <summary>
        /// A message that is not a WorkspaceLoad throws. Only a message whose TypeCode equals this
        /// editor's workspace and is grid, attachments or analysis reloads anything, and its
        /// UserData["FormId"] must hold an int for the cast. After such a reload, _formChanged
        /// stays true, so later entity changes no longer call LoadData.
        /// </summary>
        private void OnWorkspaceLoad(string modelName, object msgWorkspaceLoad)
        {
            var message = msgWorkspaceLoad as MSG.WorkspaceLoad;

            if (message == null)
            {
                throw new NullReferenceException();
            }

            if (message.TypeCode == _workspace)
            {
                if (message.TypeCode == "grid" || message.TypeCode == "attachments" || message.TypeCode == "analysis")
                {
                    LoadForm((int)message.UserData["FormId"]);
                    LoadData();
                    _formChanged = true;
                }
            }
        }

        /// <summary>
        /// 实体改变，方案改变的时候不再主动查询表单数据，仅仅变更标记，解决切换方案时含有分组的报表无法加载的问题。
        /// </summary>
        private bool _formChanged = false;
        /// <summary>
        /// Reloads data on an entity change only until the first matching workspace load has set
        /// _formChanged.
        /// </summary>
        protected void OnEntityChange(string modelName, object msgEntityChange)
        {
            if (!_formChanged)
            {
                LoadData();
            }
        }

        /// <summary>
        /// Notifies the FormLoaded handlers with the current FormId. These are the shared editor's
        /// handlers when Load found one.
        /// </summary>
        public override void Loaded()
        {
            FormLoaded.Invoke(FormId);
        }

        /// <summary>
        /// Returns the link id stored by FocusDataLink when it is positive, and 0 when none is
        /// stored or the value is 0 or below.
        /// </summary>
        public int CurrentDataLink
        {
            get
            {
                if ((Provider["FocusDataLink"] != null) && ((int)Provider["FocusDataLink"] > 0))
                {
                    return (int)Provider["FocusDataLink"];
                }
                return 0;
            }
        }
        /// <summary>
        /// Zero means unset. The id is then taken from the Code entry of the form selector provider
        /// and kept, so later reads skip the lookup. If the provider or its Code is missing, 0 is
        /// returned and the lookup runs again on the next read.
        /// </summary>
        public override int FormId
        {
            get
            {
                if (_formId == 0)
                {
                    var provider = Domain.FindProvider("ModelNFormSelectorBase");

                    if (provider != null && provider["Code"] != null)
                    {
                        _formId = (int)provider["Code"];
                    }
                }
                return _formId;
            }
            set { _formId = value; }
        }

        /// <summary>
        /// Holds form ids saved during temporary switches while printing. PushFormId and PopFormId
        /// must be paired, as the formId overload of PrintLoad does with try/finally.
        /// </summary>
        private readonly Stack<int> _formStack = new Stack<int>();
        protected void PushFormId(int formId)
        {
            // Pushes FormId through its getter, so an id not yet resolved is fetched from the form
            // selector before it is saved.
            _formStack.Push(FormId);
            // Reset runs on both push and pop, matching what LoadForm does whenever the id
            // changes.
            _editHelper.Reset();
            _formId = formId;
        }

        protected void PopFormId()
        {
            _formId = _formStack.Pop();
            _editHelper.Reset();
        }

        /// <summary>
        /// The helper is reset only when the id differs, so loading the same form again keeps the
        /// helper's state. _formId is assigned before FormDefine is read for the form type. A new
        /// GridDataDaoSource for the id replaces the data source on every call.
        /// </summary>
        public override void LoadForm(int formId)
        {
            if (formId != _formId)
            {
                _editHelper.Reset();
            }
            _formId = formId;
            // The form type is stored in the provider as its int value.
            Provider["FormType"] = Convert.ToInt32(FormDefine.FormType);
            GridDataSource = new GridDataDaoSource(formId);
        }

        /// <summary>
        /// Explicit interface member that hands this editor's Context to the helper.
        /// </summary>
        Nep.IContext DA.IFormEditRunInfoProvider.Context
        {
            get { return Context; }
        }

        /// <summary>
        /// Read from the services model on each access, with no caching. WorkingTask and WorkPeriod
        /// below follow the same pattern.
        /// </summary>
        public string DataAreaCode
        {
            get
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();
                return type1.DataAreaCode;
            }
        }

        public TaskDefine WorkingTask
        {
            get
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();
                return type1.WorkingTask;
            }
        }

        public string WorkPeriod
        {
            get
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();
                return type1.WorkPeriod;
            }
        }

        private NameValueSet _entityKeys;

        /// <summary>
        /// Taken from the entity selector on first read and cached. If the selector's origin is
        /// null, the field stays null and the next read tries again. Code that switches entities
        /// clears _entityKeys, as the task-level PrintLoad does, so the next read picks up the new
        /// keys.
        /// </summary>
        public NameValueSet EntityKeys
        {
            get
            {
                if (_entityKeys == null)
                {

                    var type = (IModel)Domain.FindModel<IEntitySelector>();
                    var type1 = type.Origin<IEntitySelector>();

                    if (type1 != null)
                    {
                        _entityKeys = type1.EntityKeys;
                    }
                }
                return _entityKeys;
            }
            set { _entityKeys = value; }
        }

        /// <summary>
        /// Normally the helper's region list. During a back-load it is a one-item list, freshly
        /// queried for the region in _regionDataLoadInfo, so LoadFormDataCommon reads only that
        /// region.
        /// </summary>
        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                if (_regionDataLoadInfo != null)
                {
                    return new List<DataRegionDefine>
                    {
                        ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(_regionDataLoadInfo.RegionId)
                    };
                }
               return _editHelper.DataRegions;
            }
        }

        public Dictionary<string, FieldDefine> FieldDefs
        {
            get { return _editHelper.FieldDefs; }
        }

        /// <summary>
        /// Builds an ExportCondition from the user's settings for each region and exports through
        /// Excel or PDF. The bytes, file name and any message are left in the ModelNExportData
        /// provider. It returns early with nothing written when there are no regions or when the
        /// file type is not Excel, Excel2003 or Pdf. Any exception is caught, written there as an
        /// alert and logged.
        /// </summary>
        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
        {
            var dataRegions = DataRegions;
            var type = (IModel)Domain.FindModel<IPFSServices>();
            var type1 = type.Origin<IPFSServices>();
            if (dataRegions == null || dataRegions.Count < 1)
            {
                return;
            }
            try
            {
                // BeforeExportExcel handlers run before the condition is built, for every file
                // type including Pdf. An exception from them lands in the catch below.
                BeforeExportExcel.Invoke(FormId, EntityKeys);
                ExportCondition expCondition = new ExportCondition();
                expCondition.DataLinkColor = _dataLinkBackColor;
                expCondition.MeasureConvertInfo = _editHelper.MeasureConvertHlp.MeasureConvert;


                // Only floating regions get sort, filter and total settings. Every region that
                // ends up without a content entry gets OriginalData.
                foreach (var item in dataRegions)
                {
                    if (IsFloadRow(item))
                    {
                        // The region's profile is kept in the _datainputProfile field because
                        // GetSortDefine reads its Sort entry from there.
                        _datainputProfile = _editHelper.GetDataInputProfile(item.ID, Context, FormId);
                        Regions outlineRegions = (Regions)LoadDataSetting.SetingOutline;
                        SetingOutline outline = (SetingOutline)outlineRegions[item.ID.ToString()];
                        var sortDefine = GetSortDefine(item, outline);
                        expCondition.SortDefines.Add(item.ID, sortDefine);

                        // A saved filter profile, when present, becomes the region's base filter.
                        _datainputProfile.TryGetValue("Filter", out var filter);
                        if (filter != null)
                        {
                            if (expCondition.RegFilterSetDic == null)
                            {
                                expCondition.RegFilterSetDic = new Dictionary<int, FilterSetDef>();
                            }
                            expCondition.RegFilterSetDic.Add(item.ID, (FilterSetDef)filter);
                        }

                        // A row filter is added as a new FilterSetDef when the region has no
                        // filter yet. When a profile filter exists too, the row filter is merged
                        // into the profile's key, row filter first: row key A>1 and profile key
                        // B<2 give ((A>1) and (B<2)). An empty row filter adds nothing.
                        if (RowFilter.ContainsKey(item.ID))
                        {
                            if (expCondition.RegFilterSetDic == null)
                            {
                                expCondition.RegFilterSetDic = new Dictionary<int, FilterSetDef>();
                            }
                            FilterSetDef filterSetDef = new FilterSetDef();
                            filterSetDef.CurrentKey = RowFilter[item.ID];
                            if (!string.IsNullOrEmpty(filterSetDef.CurrentKey))
                            {
                                filterSetDef.IsTotal = false;
                                Dictionary<string, UserFormulaItem> filterSet = new Dictionary<string, UserFormulaItem>();
                                filterSet.Add("1", new UserFormulaItem("", RowFilter[item.ID]));
                                filterSetDef.FilterCondition = filterSet;
                                if (!expCondition.RegFilterSetDic.ContainsKey(item.ID))
                                {
                                    expCondition.RegFilterSetDic.Add(item.ID, filterSetDef);
                                }
                                else
                                {
                                    string filter1 = string.Format("(({0}) and ({1}))", filterSetDef.CurrentKey, expCondition.RegFilterSetDic[item.ID].CurrentKey);
                                    expCondition.RegFilterSetDic[item.ID].CurrentKey = filter1;
                                }
                            }
                        }

                        // A total setting adds OnlyShowTotalRow when it asks for sums only, and
                        // AddTotalRow otherwise. It also records the helper's field-to-data-link
                        // map for the region.
                        var totalSetDef = _editHelper.GetRegTotalInfo(item);
                        if (totalSetDef != null)
                        {
                            if (expCondition.RegTotalSetDic == null)
                            {
                                expCondition.RegTotalSetDic = new Dictionary<int, TotalSetDef>();
                            }
                            expCondition.RegTotalSetDic.Add(item.ID, totalSetDef);
                            expCondition.RegDataContent.Add(item.ID, totalSetDef.IsOnlySum ? DataContent.OnlyShowTotalRow : DataContent.AddTotalRow);
                            expCondition.RegFieldToDataLink.Add(item.ID, _editHelper.FieldToDataLink);
                        }
                    }
                    if (!expCondition.RegDataContent.ContainsKey(item.ID))
                    {
                        expCondition.RegDataContent.Add(item.ID, DataContent.OriginalData);
                    }
                }

                // The name is the user name, an underscore and the form title, with characters
                // that are invalid in file names replaced. PdfExport appends the .pdf extension
                // itself.
                string fileName = CaltaFen.Nep.Context.GetRolContext(Context).UserName + '_' + FormDefine.Title;
                fileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
                var formDataExport = new FormDataExport
                {
                    ExpCondition = expCondition,
                    DataAreaCode = type1.DataAreaCode,
                    TaskId = type1.WorkingTask.ID
                };
                var exportManager = new ExportManager(isExpBackColor);
                exportManager.ExpCondition.IsExportPrintLabel = isExpPrintLabel;

                var typeEs = (IModel)Domain.FindModel<IEntitySelector>();
                var typeEntity = typeEs.Origin<IEntitySelector>();
                // The entity key and title are read here for the export logs. EntityKeys must hold
                // an entry under the task's entity field code.
                var tableCode = BLL.DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, false);
                var entityTitle = typeEntity.EntityTitle;
                var entityKey = EntityKeys[tableCode].ToString();
                var exportData = new byte[0];
                string exceptionMessage = string.Empty;
                // Both branches fill exportData and exceptionMessage. Each branch first checks
                // export permission for the file type and task. A user without that permission
                // gets only the permission message, with empty data.
                switch (exportFileType)
                {

                    case "Excel":
                    case "Excel2003":
                        {
                            if (ExportPermissions.CanExport(exportFileType, formDataExport.TaskId))
                            {
                                var gridData = formDataExport.ExportGridData(FormId, Context, EntityKeys, isExpBackColor, isExpPrintLabel);

                                // A message from building the grid data replaces the text. The
                                // Excel exporter's own message is then appended after it.
                                var replace = formDataExport.ExpExceptionMessage;
                                if (!string.IsNullOrEmpty(replace))
                                {
                                    exceptionMessage = replace;
                                }

                                var title = FormDefine.Title;
                                exportManager.SetEnumInfoBeforeExportExcel(formDataExport.TaskId, FormId, formDataExport.DataAreaCode, Context, title, formDataExport.DataLinkInfoInGridData);

                                // "Excel2003" selects the 2003 format, while "Excel" selects 2007.
                                bool excelType = exportFileType == "Excel2003";
                                exceptionMessage += exportManager.ExportExcel(new ExportExcelParameter(fileName, excelType ? ExcelType.Excel2003 : ExcelType.Excel2007), gridData, title, ref exportData);

                                exportManager.ExportWriteLog(entityKey, entityTitle, FormDefine.Title, FormDefine.Code, Context, "数据录入");
                            }
                            else
                            {
                                exceptionMessage = "当前用户没有导出Excel文档的权限，如需导出文档，请与管理员联系！";
                            }
                        }
                        break;
                    case "Pdf":
                        if (ExportPermissions.CanExport(exportFileType, formDataExport.TaskId))
                        {
                            // The PDF branch builds its own grid data and export manager inside
                            // PdfExport. Its log entry records user, time, entity, form and both
                            // option flags.
                            exceptionMessage = PdfExport(isExpBackColor, isExpPrintLabel, formDataExport, fileName, ref exportData);

                            var logStr = new StringBuilder(200).Append("用户 ").Append(Context.GetRolContext().UserName).Append(" 于 ").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(" 进行pdf导出，导出单位 ").Append(entityTitle).Append("[").Append(entityKey).Append("]")
                                .Append("表单 ").Append(FormDefine.Title).Append("[").Append(FormDefine.Code).Append("]").Append(" 的数据，").Append(isExpBackColor ? "导出背景色" : "不导出背景色").Append(isExpPrintLabel ? "导出打印标签" : "不导出打印标签");

                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Operate, "pdf导出", logStr.ToString(), Context.GetRolContext().UserID, "数据录入"));
                        }
                        else
                        {
                            exceptionMessage = "当前用户没有导出Pdf文档的权限，如需导出文档，请与管理员联系！";
                        }
                        break;
                    default:
                        // An unknown file type returns without touching the export provider.
                        return;
                }
                // The alert message is written even when empty, so any earlier message in that
                // provider is replaced.
                var provider = Domain.FindProvider("ModelNExportData");
                provider["ExportData"] = exportData;
                provider["AlertMessage"] = exceptionMessage;
                provider["FileName"] = fileName;
            }
            catch (Exception er)
            {
                // On failure only the alert message is set. ExportData and FileName keep whatever
                // the provider held before.
                var alertMessage = string.Format("导出表单({0})时出错", FormDefine.Title);
                var provider = Domain.FindProvider("ModelNExportData");
                provider["AlertMessage"] = alertMessage + "，" + er.Message;
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, alertMessage, er.Message, Context.GetRolContext().UserID,
                    "数据录入", type1.WorkingTask.ID, type1.DataAreaCode));
            }
        }

        /// <summary>
        /// Writes the PDF under Data/pdfData, in a folder named for today's date in yyyy-MM-dd form
        /// below the application root, and reads it back into exporData. Today's folder is deleted
        /// first, so files from earlier exports that day are gone before the new file is written.
        /// If no file appears, exporData is an empty array. The returned text is any message from
        /// building the print labels.
        /// </summary>
        private string PdfExport(bool isExpBackColor, bool isExpPrintLabel, FormDataExport formDataExport, string fileName, ref byte[] exporData)
        {
            var tempPath = GetDirectory();
            var savePath = Path.Combine("Data", "pdfData");
            savePath = Path.Combine(savePath, DateTime.Today.ToString("yyyy-MM-dd"));
            var saveDirectory = Path.Combine(tempPath, savePath);
            if (Directory.Exists(saveDirectory))
            {
                Directory.Delete(saveDirectory, true);
            }
            DataRegionKind kind;
            var nTitle = FormOperationHelper.CreateHepler().GetFormTitlePos(FormId, out kind);
            var param = new GridToPdf.GridToPdf.PdfParameter { nTitle = nTitle, formDefineTitle = FormDefine.Title };
            // The title position kind of the form picks the float mode. RowBottom and RowTop each
            // map to their own mode, and any other kind means no floating.
            switch (kind)
            {
                case DataRegionKind.RowBottom:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.向前浮动;
                    break;
                case DataRegionKind.RowTop:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.下移底端;
                    break;
                default:
                    param.isFloat = GridToPdf.GridToPdf.isFloat.不浮动;
                    break;
            }
            // The label width is fixed at 840 for PDF output.
            formDataExport.ExpCondition.ExpLabelWidth = 840f;
            var param1 = new ExportManager.BaseParam
            {
                TaskId = formDataExport.TaskId,
                DataArea = formDataExport.DataAreaCode,
                RolContext = Context
            };
            var exportManager = new ExportManager(isExpBackColor);
            exportManager.ExpCondition.IsExportPrintLabel = isExpPrintLabel;
            // The grid data is always built without print labels. When labels are requested,
            // SetLabelGrid turns them into separate grids, which are passed alongside.
            var gridData = formDataExport.ExportGridData(FormId, Context, EntityKeys, isExpBackColor, false);
            var exceptionMessage = string.Empty;
            var grids = isExpPrintLabel ? exportManager.SetLabelGrid(gridData, EntityKeys, param1, FormId, formDataExport.ExpCondition, ref exceptionMessage) : null;

            var gridToPdf = new GridToPdf.GridToPdf();
            // ExportPdf receives the relative savePath, while the file is read back from
            // saveDirectory, which is the same path joined to the application root.
            gridToPdf.ExportPdf(gridData, savePath, fileName + ".pdf", param, isExpPrintLabel, grids);

            string filePath = Path.Combine(saveDirectory, fileName + ".pdf");
            exporData = new byte[0];
            if (File.Exists(filePath))
            {
                exporData = File.ReadAllBytes(filePath);
            }
            return exceptionMessage;
        }

        /// <summary>
        /// Uses the physical application path of the current web request when there is one, and
        /// otherwise the app domain base directory. It returns null only when neither is available.
        /// </summary>
        private string GetDirectory()
        {
            string directory = null;
            if (HttpContext.Current != null && HttpContext.Current.Request != null)
            {
                directory = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            else if (AppDomain.CurrentDomain.BaseDirectory != null)
            {
                directory = AppDomain.CurrentDomain.BaseDirectory;
            }

            return directory;
        }

        #region 界面显示控制

        /// <summary>
        /// Always false, and FilterContent is always null.
        /// </summary>
        public bool CanFilterFlag
        {
            get { return false; }
        }

        public string[] FilterContent
        {
            get { return null; }
        }

        public bool IsForPrint { get; set; }

        public Dictionary<string, object> CellAttrs
        {
            set { Provider[ProviderConst.FormEditorProviderConst.CellAttrs] = value; }
        }

        /// <summary>
        /// 判断是否为浮动区域（非固定区域）
        /// </summary>
        /// <param name="dataRegionDefine"></param>
        /// <returns></returns>
        private bool IsFloadRow(DataRegionDefine dataRegionDefine)
        {
            return dataRegionDefine != null && dataRegionDefine.RegionKind != DataRegionKind.Fixed;
        }

        /// <summary>
        /// 加载表单数据
        /// </summary>
        /// <returns></returns>
        private FormData LoadFormDataCommon()
        {
            var type = (IModel)Domain.FindModel<IPFSServices>();
            var type1 = type.Origin<IPFSServices>();
            try
            {
                FormData formData = new FormData();

                IList<DataRegionDefine> dataRegions = DataRegions;
                if (dataRegions == null || dataRegions.Count < 1)
                {
                    return null;
                }
                int retFloatRowCount = 0;
                var emptyRegionFlagIsSet = new Dictionary<int, bool>();
                foreach (var item in dataRegions)
                {
                    // Each region is fetched separately with the working task and data area. A
                    // region for which the helper returns null adds nothing and is not counted.
                    FormData regFormData = _editHelper.GetRegData(type1.DataAreaCode, type1.WorkingTask.ID, item);
                    if (regFormData != null)
                    {
                        var emptyRegionFlag = "";
                        // The flag comes from the services model's UserData, which is the same for
                        // every region. So either every region with data is recorded or none is.
                        if (type1.UserData.ContainsKey("emptyRegionFlag") && type1.UserData["emptyRegionFlag"] != null)
                        {
                            emptyRegionFlag = type1.UserData["emptyRegionFlag"].ToString();
                        }
                        if (emptyRegionFlag.Equals("0"))//表示无空行
                        {
                            emptyRegionFlagIsSet.Add(item.ID, false);
                        }
                        if (IsFloadRow(item))
                        {
                            // Parts are copied under the region's own id key. A part that is empty
                            // leaves no key for that region in the merged data.
                            if (regFormData.Fload.Count > 0)
                            {
                                formData.Fload.Add(item.ID.ToString(), regFormData.Fload[item.ID.ToString()]);
                            }
                            retFloatRowCount++;
                        }
                        else
                        {
                            if (regFormData.Fixed.Count > 0)
                            {
                                formData.Fixed.Add(item.ID.ToString(), regFormData.Fixed[item.ID.ToString()]);
                            }
                        }
                        if (regFormData.Definitions.Count > 0)
                        {
                            formData.Definitions.Add(item.ID.ToString(), regFormData.Definitions[item.ID.ToString()]);
                        }
                        if (regFormData.Tags.Count > 0)
                        {
                            formData.Tags.Add(item.ID.ToString(), regFormData.Tags[item.ID.ToString()]);
                        }
                    }
                }

                // CurFormIsEmpty holds true only when no region was recorded. For example, with
                // flag "0" and two regions returning data the count is 2, and false is stored. The
                // value is written for FormId into the same UserData dictionary the flag came
                // from.
                bool emptyRegionFlagIsAllSet = emptyRegionFlagIsSet.Count <= 0;

                Dictionary<int, bool> curFormIsEmpty = new Dictionary<int, bool>();
                curFormIsEmpty.Add(FormId, emptyRegionFlagIsAllSet);
                UserData["CurFormIsEmpty"] = curFormIsEmpty;
                // True only when exactly one floating region returned data. A floating region
                // whose Fload part was empty still counts.
                IsSingleFloadRegion = retFloatRowCount == 1;
                return formData;
            }
            catch (IncorrectQueryException er)
            {
                Provider["AlertMessage"] = er.Message;
                return null;
            }
            catch (ParseException parseException)
            {
                // A parse error removes the user's saved filter profile for this form with region
                // id 0, ignoring any failure of that removal. The parse message still becomes the
                // alert.
                try
                {
                    FilterSetProfileProvider.DeleteProfile(Context.GetRolContext().UserID, FormId, 0);
                }
                catch
                {
                    // ignored
                }
                Provider["AlertMessage"] = parseException.Message;
                return null;
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = er.Message;
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, "查询表单(" + FormDefine.Title + ")时出错", er.Message,
                    Context.GetRolContext().UserID,
                    "数据录入", type1.WorkingTask.ID, type1.DataAreaCode));
                return null;
            }
        }
        /// <summary>
        /// 根据表单ID和数据区域获取指定表单区域的数据
        /// </summary>
        /// <param name="areaCode">数据区域</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataRegionDefine">表单区域</param>
        /// <returns>表单区域的数据</returns>
        public FormData GetRegData(string areaCode, int taskId, DataRegionDefine dataRegionDefine)
        {
            return _editHelper.GetRegData(areaCode, taskId, dataRegionDefine);
        }

        private bool _loaded;

        private Dictionary<string, object> _datainputProfile = new Dictionary<string, object>();

        /// <summary>
        /// Once _loaded is set, calls return the stored Provider["FormData"] without loading. Load
        /// clears the flag on a first request.
        /// </summary>
        protected override FormData LoadFormData()
        {
            if (_loaded)
            {
                return Provider["FormData"] as FormData;
            }
            RowFilter = null;

            // The flag is set before the handlers run. A load cancelled or failed in
            // BeforeDataLoad therefore still counts as done, and later calls return what the
            // provider already held.
            _loaded = true;
            try
            {
                BeforeDataLoad.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
                return null;
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = er.Message + "\r\n堆栈信息:" + er.StackTrace;
                return null;
            }
            IsForPrint = false;
            Provider["FormData"] = LoadFormDataCommon();

            // A copy of this editor's run info is cached under the session id. The arguments ask
            // for no absolute expiry and a ten-second sliding span.
            FormEditRunInfoProviderDefImpl formInfo = new FormEditRunInfoProviderDefImpl();
            formInfo.CopyFrom(this);
            OnLineCache.Cache.Insert(Domain.Session.Id, formInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromSeconds(10));

            // AfterDataLoad failures set an alert with the stack trace but keep the loaded data. A
            // cancel is ignored.
            try
            {
                AfterDataLoad.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = er.Message + "\r\n堆栈信息:" + er.StackTrace;
            }
            return Provider["FormData"] as FormData;
        }

        /// <summary>
        /// Print loading marks IsForPrint and bypasses both the _loaded cache and the load events.
        /// </summary>
        protected override FormData LoadPrintFormData()
        {
            IsForPrint = true;
            return LoadFormDataCommon();
        }

        /// <summary>
        /// 获取区域排序定义
        /// 优先使用用户自定义排序（保存在用户的配置文件中），其次取表格设置中的排序，再取区域默认排序字段，最后追加单表业务主键排序
        /// </summary>
        /// <param name="item"></param>
        /// <param name="outline"></param>
        /// <returns></returns>
        private IList<SortDefine> GetSortDefine(DataRegionDefine item, SetingOutline outline)
        {
            IList<SortDefine> array = new List<SortDefine>();

            // Relies on the caller having loaded _datainputProfile for this region, as DataExport
            // does.
            _datainputProfile.TryGetValue("Sort", out var sortSet);

            var sort = sortSet as string;
            // The grid setting's sort is used only when the outline's IsSort string is exactly
            // "true".
            if (string.IsNullOrEmpty(sort) && outline.IsSort == "true")
            {
                Regions regions = (Regions)LoadDataSetting.Sorting;
                SortingInfo sortingInfo = (SortingInfo)regions[item.ID.ToString()];
                sort = sortingInfo.Sort;
            }
            if (string.IsNullOrEmpty(sort) && !string.IsNullOrEmpty(item.SortFieldsList))
            {
                sort = item.SortFieldsList;
            }
            if (!string.IsNullOrEmpty(sort))
            {
                // Each ;-separated entry ends in a direction mark. The last character is dropped,
                // and a trailing "-" means descending while any other mark means ascending. For
                // example, T[A]-;T[B]+ gives T[A] descending and T[B] ascending.
                foreach (string str in sort.Split(';'))
                {
                    SortDefine define = new SortDefine();
                    define.SortExpression = str.Substring(0, str.Length - 1);
                    define.IsDescending = str.Substring(str.Length - 1, 1) == "-";
                    array.Add(define);
                }
            }
            // The single table's business key fields are always appended ascending, as
            // TableName[Code] expressions, after any sort found above.
            if (item != null && item.SingleTableID > 0)
            {
                var table1 = _dataDefineRuntimeCtl.QueryTableDefine(item.SingleTableID);
                if (table1 != null)
                {
                    for (var i = 0; i < table1.BizKeyFieldsID.Length; i++)
                    {
                        var bizKeyFieldsID = table1.BizKeyFieldsID[i];
                        var fieldDefine = _dataDefineRuntimeCtl.QueryFieldDefine(bizKeyFieldsID);
                        var sortDefine = new SortDefine();
                        sortDefine.SortExpression = $"{fieldDefine.TableName}[{fieldDefine.Code}]";
                        sortDefine.IsDescending = false;
                        array.Add(sortDefine);
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// After the base command, AfterDataSave fires only for the "save" command when
        /// CommandResult is true. A cancel from its handlers is ignored, and other exceptions
        /// propagate.
        /// </summary>
        public override void Command()
        {
            base.Command();
            object success = Provider["CommandResult"];
            if (Provider["CommandName"].ToString() == "save" && success != null && (bool)success)
            {
                try
                {
                    AfterDataSave.Invoke(FormId, EntityKeys);
                }
                catch (PriorityEventCancel)
                {
                }
            }
        }

        /// <summary>
        /// With IsDeleteForm set, it deletes instead of saving. On success it then reloads the form
        /// definition and fires AfterDataDelete. Otherwise it saves the data held in
        /// Provider["FormData"].
        /// </summary>
        protected override bool SaveFormData(FormData formData)
        {
            bool success = false;
            if (Convert.ToBoolean(Provider["IsDeleteForm"]))
            {
                success = DeleteFormData();
                if (success)
                {
                    LoadForm(FormId);
                    AfterDataDelete.Invoke(FormId, EntityKeys);
                }
            }
            else
            {
                success = SaveData((FormData)Provider["FormData"]);
                // When a save fails, every multi-dimension item drops its temporary key value and
                // is marked as a modification.
                if (!success && MultiDimSet != null)
                {
                    foreach (var item in MultiDimSet)
                    {
                        item.TempKeyValue = null;
                        item.ActionType = ActionType.Modify;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns false for null data, and when a BeforeDataSave handler cancels or throws. A
        /// thrown exception leaves its message as the alert.
        /// </summary>
        private bool SaveData(FormData formData)
        {
            if (formData == null)
            {
                return false;
            }
            try
            {
                BeforeDataSave.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
                return false;
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = er.Message;
                return false;
            }

            var success = _editHelper.SaveData(formData, out var resultMessage);

            // The helper's result message becomes the alert on failure, or on success when IsAlert
            // is set.
            if (Convert.ToBoolean(Provider["IsAlert"]) || !success)
            {
                Provider["AlertMessage"] = resultMessage;
            }

            return success;
        }
        #endregion

        #region 日志管理

        /// <summary>
        /// Writes one operate log entry per item of the helper's data modification info, naming the
        /// user and the entity. Without an EntitySelector provider, the entity id is empty and the
        /// title null.
        /// </summary>
        public void LogOperate()
        {

            var type = (IModel)Domain.FindModel<IPFSServices>();
            var type1 = type.Origin<IPFSServices>();

            var provider = Domain.FindProvider("EntitySelector");
            string entityId = string.Empty;
            string entityTitle = null;
            if (provider != null)
            {
                entityId = Convert.ToInt32(provider["EntityTableId"]).ToString();
                entityTitle = provider["EntityTitle"].ToString();
            }
            var dic = _editHelper.GetDataModifyInfo();
            foreach (var item in dic)
            {
                var detail = string.Format("用户({0})对单位‘{1}({2})'下的数据进行了操作：{3}", Context.GetRolContext().UserName, entityTitle, entityId, item.Value);
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Operate, "操作数据录入数据", detail, Context.GetRolContext().UserID,
                    "数据录入", type1.WorkingTask.ID, type1.DataAreaCode));
            }
        }

        /// <summary>
        /// Returns the user's saved profile of the given kind for the form and region. Any other
        /// setType leaves profile null.
        /// </summary>
        public void GetDataInputProfile(string setType, int formId, int dataRegId, out object profile)
        {
            profile = null;
            switch (setType)
            {
                case "PageSet":
                    profile = PageSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "FilterSet":
                    profile = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "TotalSet":
                    profile = TotalSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
                case "SortSet":
                    profile = SortSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, dataRegId);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The services model's UserData dictionary, read on each access. LoadFormDataCommon reads
        /// the empty-region flag from it and writes CurFormIsEmpty back into it.
        /// </summary>
        public Dictionary<string, object> UserData
        {
            get
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();
                return type1.UserData;
            }
        }

        public Dictionary<string, CellColorAttr> ColorChangedCells
        {
            get { return _colorChangedCells; }
        }
        /// <summary>
        /// Keyed by data link id, or by id_rowKey when a row key is given. ChangeDataLinkColor
        /// keeps only the first attribute recorded per key.
        /// </summary>
        private readonly Dictionary<string, CellColorAttr> _colorChangedCells = new Dictionary<string, CellColorAttr>();

        #region 数据录入二期功能

        /// <summary>
        /// 删除当前表单数据
        /// </summary>
        /// <returns>成功删除返回true</returns>
        protected bool DeleteFormData()
        {
            try
            {
                BeforeDataSave.Invoke(FormId, EntityKeys);
            }
            catch (PriorityEventCancel)
            {
                return false;
            }
            catch (Exception er)
            {
                Provider["AlertMessage"] = er.Message;
                return false;
            }
            var success = _editHelper.DeleteFormData(out var resultMessage);

            if (!success || Convert.ToBoolean(Provider["IsAlert"]))
            {
                Provider["AlertMessage"] = resultMessage;
            }
            return success;
        }

        /// <summary>
        /// 是否单表区域
        /// </summary>
        public bool IsSingleFloadRegion { get; set; }

        /// <summary>
        /// 装载已经存在的表单
        /// </summary>
        public void LoadForm()
        {
            LoadForm(FormId);
        }

        /// <summary>
        /// 删除表单
        /// </summary>
        public void DeleteForm()
        {
            // After a successful delete, IsForPrint is cleared and the form definition is
            // reloaded. A failed delete changes nothing here.
            if (DeleteFormData())
            {
                IsForPrint = false;
                LoadForm(FormId);
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public void SaveData()
        {
            // Goes through SaveFormData, so the IsDeleteForm flag can turn this call into a
            // delete.
            SaveFormData((FormData)Provider["FormData"]);
        }
        /// <summary>
        /// 判断表单是否只读
        /// </summary>
        /// <returns>需要设置为只读返回true</returns>
        public bool IsFormReadOnly(int formId)
        {
            var type = (IModel)Domain.FindModel<IPFSServices>();
            var type1 = type.Origin<IPFSServices>();

            string workArea = null;
            if (type1 != null)
            {
                workArea = type1.DataAreaCode;
            }

            var provider = Domain.FindProvider("EntitySelector");
            if (provider != null)
            {
                var entity = _dataDefineRuntimeCtl.QueryTableDefine(Convert.ToInt32(provider["EntityTableId"]));
                if (entity != null)
                {
                    var mKeys = new NameValueSet();
                    // The entity keys are parsed from the provider's EntityKeys string rather than
                    // taken from the EntityKeys property.
                    mKeys.ParseString(provider["EntityKeys"].ToString());
                    var flag = !DataAuthority.CanWriteEntitys(Context, workArea, mKeys, WorkingTask.ID);

                    if (flag)
                    {
                        return true;
                    }
                }
            }
            var readFlag = !DataAuthority.CanWriteForm(Context, formId);
            if (readFlag)
            {
                return true;
            }
            var readAreaFlag = !DataAuthority.CanReadDataArea(Context, workArea);

            if (readAreaFlag)
            {
                return true;
            }
            if (type1 != null)
            {
                var rView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                if (!rView.IsCurrentPeriodCanWrite(type1.WorkingTask.ID, type1.WorkPeriod))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region PrintFunction打印功能

        /// <summary>
        /// 打印预览
        /// </summary>
        public void PrintView()
        {
            // Routes through the print task when one is set, and otherwise through the printer
            // model. A null printer origin makes the call do nothing. Print and PrintDesign follow
            // the same pattern.
            if (_printTaskId != null)
            {
                PutPrintTask("Preview", new JsonArray());
            }
            else
            {
                var model = Domain.FindModel("ModelNFormPrint");
                var printer = model.Origin<IFormPrinter>();
                printer?.Action(new PrintAction.Preview());
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        public void Print()
        {
            if (_printTaskId != null)
            {
                PutPrintTask("Print", new JsonArray());
            }
            else
            {
                var model = Domain.FindModel("ModelNFormPrint");
                var printer = model.Origin<IFormPrinter>();
                printer?.Action(new PrintAction.Print());
            }
        }

        /// <summary>
        /// 打印设计
        /// </summary>
        public void PrintDesign()
        {
            if (_printTaskId != null)
            {
                PutPrintTask("Design", new JsonArray());
            }
            else
            {
                var model = Domain.FindModel("ModelNFormPrint");
                var printer = model.Origin<IFormPrinter>();
                printer?.Action(new PrintAction.Design());
            }
        }

        /// <summary>
        /// 加载默认打印模板
        /// </summary>
        public void PrintLoad()
        {
            // Takes the report print path with an empty template and empty labels.
            PrintLoad("", "", false);
        }

        /// <summary>
        /// 数据域公式解析
        /// </summary>
        /// <param name="printLabels"></param>
        [Obsolete("请使用ExpressionInterpreter.FormulaGridData()")]
        protected void FormulaGridData(PrintLabels printLabels)
        {
            // Fills each print label in place. The fixed # labels get the form title, subtitle,
            // serial number or money unit, and [sys_unittitle] gets the entity's row caption.
            // Other non-empty labels not starting with # are syntax-checked and, if valid, added
            // as expression columns to one data query. After the query, values from the first
            // result row are copied back through the column-to-index map. Invalid labels are
            // collected in braces and logged.
            string errorlabel = "";
            var n = printLabels.Count;
            if (n > 0)
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();

                var provider = Domain.FindProvider("ModelNEntitySelectorBase");
                if (provider == null)
                {
                    // Throws when no entity selector provider exists, before any label is changed.
                    throw new NullReferenceException("EntitySelector is Null");
                }
                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, type1.WorkingTask.ID, FormDefine.ID);
                var allQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                allQuery.DataAreaCode = type1.DataAreaCode;
                allQuery.DefaultTaskId = type1.WorkingTask.ID;
                // The data query is bound to the current entity keys, data area and task, so
                // expression labels are evaluated for that entity.
                allQuery.MasterKeys = EntityKeys;
                Dictionary<int, int> columns = new Dictionary<int, int>();
                for (int i = 0; i < n; i++)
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
                        MeasureConvertProfileDefine pro = MeasureConvertProfileManager.QueryProfile(Context.GetRolContext().UserID);
                        // The money unit is the title of the user's measure conversion profile
                        // when one exists, and otherwise the form's own measure unit.
                        printLabels[i] = FormDefine == null ? "" : (pro == null ? FormDefine.MeasureUnit : pro.UnitTitle);
                    }
                    else if (label == "[sys_unittitle]")
                    {
                        var tableCode = BLL.DataInputCommon.GetEntityFieldKey(Context, type1.WorkingTask.ID, false);
                        var entityKey = EntityKeys[tableCode].ToString();
                        var query = DefaultDataAccessProvider.NewEntityQuery(Context);
                        var view = GetDefaultEntityViewDefine(type1.WorkingTask.ID, Context);
                        query.MasterKeys = new NameValueSet();
                        query.LoadMode = EntityLoadMode.LoadRow;

                        query.FilterRowByAuthority = false; ////取列表时，不需要过滤，
                        query.EntityView = view;
                        query.DataAreaCode = type1.DataAreaCode;
                        query.DefaultTaskId = type1.WorkingTask.ID;
                        query.QueryVersionDate = TableDefine.DateVersionForAll;
                        // Loads entity rows across all date versions. The label takes the caption
                        // of the row for the current entity key, or an empty string when no table
                        // is returned.
                        using (var table = query.ExecuteReader(Context))
                        {
                            if (table != null)
                            {
                                var row = table.FindByEntityKey(entityKey);
                                printLabels[i] = row.RowCaption;
                            }
                            else
                            {
                                printLabels[i] = "";
                            }
                        }
                    }
                    else
                        if (!string.IsNullOrEmpty(label) && label[0] != '#')
                    {
                        if (!checker.CheckEvaluateSyntax(label, out string _))
                        {
                            errorlabel += "{" + label + "}";
                        }
                        else
                        {
                            var column = allQuery.AddExpressionColumn(label);
                            // Maps the query column to the label's index. For example, a valid
                            // expression at index 1 added as column c later receives the first
                            // row's value of c as a string.
                            columns[column] = i;
                        }
                    }
                }

                using (var resultTable = allQuery.ExecuteReader(Context))
                {
                    // Nothing is copied when the query returns no rows, so the expression labels
                    // keep their formula text.
                    if (resultTable.Count > 0)
                    {
                        var row = resultTable[0];
                        foreach (var column in columns.Keys)
                        {
                            var i = columns[column];
                            printLabels[i] = row.GetAsString(column);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(errorlabel))
                {
                    var logInfo = LogUtils.NewLogInfo(LogKind.Operate, "打印标签公式解析", "用户(" + Context.GetRolContext().UserName + ")打印标签公式解析出现异常，异常公式标签：" + errorlabel, Context.GetRolContext().UserID,
                            "报表打印", type1.WorkingTask.ID, "");
                    Context.LogOutsideTransaction(logInfo);
                }
            }
        }

        /// <summary>
        /// Gets the default entity view define.
        /// </summary>
        /// <param name="taskid">The taskid.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context)
        {
            // Walks the task's master entities in order and returns the first view whose table is
            // not a period entity, or null when all of them are.
            var runtime = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            var task = runtime.QueryTaskDefine(taskid);
            var ctrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var assist = DefaultDataAccessProvider.NewSimpleAccess(context);
            var entityCount = task.MasterEntitiyCount;
            for (var i = 0; i < entityCount; i++)
            {
                var view = ctrl.QueryEntityView(task.MasterEntitiesID[i]);
                if (!assist.IsPeriodEntity(view.TableID))
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// 固定报表打印
        /// </summary>
        /// <param name="template"></param>
        /// <param name="labels"></param>
        private void ReportPrintLoad(string template, string labels, int taskId)
        {
            // Loads a fixed-report print: the grid data and template go to the printer first, then
            // the labels are evaluated and sent. Throws when there is neither a printer origin nor
            // a print task.
            var model = Domain.FindModel("ModelNFormPrint");
            var printer = model.Origin<IFormPrinter>();
            if (printer == null && _printTaskId == null)
            {
                throw new Exception("ReportPrintLoad方法执行错误！");
            }

            GridData gridData = null;
            // Non-group forms rebuild the data source with IsPermillage set when FormId is known,
            // then load print grid data from the base class. Group forms query through the data
            // export manager instead, and their own print template and labels replace the ones
            // passed in.
            if (FormDefine.FormType != FormType.Group)
            {
                if (FormId != 0)
                {
                    GridDataSource = new GridDataDaoSource(FormId);
                    GridDataSource.IsPermillage = true;
                }
                gridData = LoadPrintGridData();
            }
            else
            {
                var error = "";
                var tableCode = BLL.DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, false);
                var periodCode = BLL.DataInputCommon.GetEntityFieldKey(Context, WorkingTask.ID, true);
                var exportParameter = new BLL.ExportManager.DataType.ExportParameter()
                {
                    FormIds = { FormId },
                    Context = Context,
                    TaskId = taskId,
                    EntityKey = EntityKeys[tableCode].ToString(),
                    Period = EntityKeys[periodCode].ToString(),
                    DataArea = DataAreaCode,
                    IsForPrint = true,
                    PrintTempletGroupId = 0,
                    ExportCondition = new ExportCondition
                    {
                        DataLinkColor = _dataLinkBackColor,
                        MeasureConvertInfo = _editHelper.MeasureConvertHlp.MeasureConvert
                    },
                    MultiDimItems = MultiDimSet
                };
                var exportManager = new BLL.ExportManager.DataExportManager(exportParameter);
                var result = exportManager.QueryGridDatas(ref error);
                // An error from the group query is rethrown as an exception. A form missing from
                // the result leaves gridData null, so nothing is printed.
                if (!string.IsNullOrEmpty(error))
                {
                    throw new Exception(error);
                }

                BLL.ExportManager.DataType.ExportData exportData;

                if (result.TryGetValue(FormId, out exportData))
                {
                    gridData = exportData.Grids[0].Value;

                    template = exportData.PrintTemplet.PrintData;
                    labels = exportData.PrintTemplet.PrintLabels;
                }
            }

            if (gridData != null)
            {
                // The grid is sent as base64 together with the template. Labels are sent only when
                // non-empty; they are converted to PrintLabels, evaluated for the current entity,
                // task and data area, and sent back as text.
                var temp = GridData.gridToBase64(gridData);
                if (_printTaskId != null)
                {
                    PutPrintTask("Load", new JsonArray() { temp, template});
                }
                else
                {
                    printer?.Action(new PrintAction.Load(temp, template));
                }

                if (!string.IsNullOrEmpty(labels))
                {
                    var printLabels = (PrintLabels)labels;
                    var param = new PrintBaseParam()
                    {
                        Context = Context,
                        Entitys = EntityKeys,
                        DataArea = DataAreaCode,
                        TaskId = taskId,
                        ModuleName = "报表打印"
                    };
                    ExpressionInterpreter.FormulaGridData(printLabels, FormDefine, param);

                    if (_printTaskId != null)
                    {
                        PutPrintTask("XMLToLabels", new JsonArray() { (string)printLabels });
                    }
                    else
                    {
                        printer?.Action(new PrintAction.XMLToLables((string)printLabels));
                    }
                }
            }
        }

        /// <summary>
        /// 单据打印
        /// </summary>
        /// <param name="template"></param>
        /// <param name="labels"></param>
        private void BillPrintLoad(string template, string labels, int taskId, NameValueSet entitys)
        {
            // Loads a custom template for a bill print, then builds label XML for the given
            // entities and adds it with an empty first argument. A null XML adds nothing.
            var model = Domain.FindModel("ModelNFormPrint");
            var printer = model.Origin<IFormPrinter>();
            if (printer == null && _printTaskId == null)
            {
                throw new Exception("BillPrintLoad方法执行错误！");
            }

            if (_printTaskId != null)
            {
                PutPrintTask("Load", new JsonArray() { template});
            }
            else
            {
                printer?.Action(new PrintAction.Load(template));
            }

            var param = new PrintBaseParam()
            {
                Context = Context,
                DataArea = DataAreaCode,
                Entitys = entitys,
                ModuleName = "自定义打印",
                TaskId = taskId
            };

            var xml = ExpressionInterpreter.BuidXmlLabelsForBillPrint(labels, param, FormDefine);

            if (xml != null)
            {
                if (_printTaskId != null)
                {
                    PutPrintTask("Add", new JsonArray() { "", xml });
                }
                else
                {
                    printer?.Action(new PrintAction.Add("", xml));
                }
            }
        }

      

        /// <summary>
        /// 加载当前表单对应的打印模板
        /// </summary>
        public void PrintLoad(string template, string labels, bool isCustomTemplet)
        {
            // Non-custom prints take the report path with the current working task. Custom prints
            // need a non-empty template and use the entity selector's current keys.
            var type = (IModel)Domain.FindModel<IPFSServices>();
            var type1 = type.Origin<IPFSServices>();
            var taskId = type1.WorkingTask.ID;
            if (!isCustomTemplet)
            {
                ReportPrintLoad(template, labels, taskId);

            }
            else
            {
                if (template == null || "".Equals(template))
                {
                    throw new ArgumentNullException("template", "打印模板为空！");
                }

                var model = Domain.FindModel<IEntitySelector>();
                var entityselector = model.Origin<IEntitySelector>();
                BillPrintLoad(template, labels, taskId, entityselector.EntityKeys);
            }

        }

        /// <summary>
        /// 加载表单打印模板
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="template"></param>
        /// <param name="labels"></param>
        public void PrintLoad(int formId, string template, string labels, bool isCustomTemplet)
        {
            // Rejects ids of zero or below before any form id is pushed.
            if (formId <= 0)
            {
                throw new ArgumentNullException("formId", "打印表单ID不存在！");
            }
            // The form id is pushed for the duration of the print and popped afterwards, also
            // when an exception occurs.
            PushFormId(formId);
            try
            {
                var type = (IModel)Domain.FindModel<IPFSServices>();
                var type1 = type.Origin<IPFSServices>();
                var taskId = type1.WorkingTask.ID;
                if (!isCustomTemplet)
                {
                    ReportPrintLoad(template, labels, taskId);

                }
                else
                {
                    if (template == null || "".Equals(template))
                    {
                        throw new ArgumentNullException("template", "打印模板为空！");
                    }

                    var model = Domain.FindModel<IEntitySelector>();
                    var entityselector = model.Origin<IEntitySelector>();
                    BillPrintLoad(template, labels, taskId, entityselector.EntityKeys);
                }
            }
            finally
            {
                PopFormId();
            }
        }

        /// <summary>
        /// 打印加载，用于表单确认中表单的自动打印，需要参照任务设置，单位设置，以及表单集合设置动态加载任务、单位值
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="workPeriod"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKeys"></param>
        /// <param name="formId"></param>
        /// <param name="template"></param>
        /// <param name="labels"></param>
        /// <param name="isCustomTemplet"></param>
        public void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys, int formId, string template, string labels, bool isCustomTemplet)
        {
            // Temporarily makes the given task, period, data area and entity current, prints the
            // form, and restores them in reverse order even on failure. _entityKeys is cleared on
            // both sides, so EntityKeys is read from the pushed entity during the print and from
            // the restored one afterwards. Nothing happens when there is neither a printer nor a
            // print task, or when there is no entity selector origin.
            var model = Domain.FindModel("ModelNFormPrint");
            var printer = model.Origin<IFormPrinter>();
            var model1 = Domain.FindModel<IGlobal>();
            var global = model1.Origin<IGlobal>();
            if (global == null)
            {
                throw new NullReferenceException("Global is Null");
            }
            var model2 = Domain.FindModel<EntitySelector.IEntitySelector>();
            var entitySelector = model2.Origin<EntitySelector.IEntitySelector>();
            if (printer != null || _printTaskId != null)
            {
                if (entitySelector != null)
                {
                    global.PushTask(new GlobalTask { WorkingTaskId = taskId, DataAreaCode = dataAreaCode, WorkPeriod = workPeriod });
                    entitySelector.PushEntity(entityKeys);
                    _entityKeys = null;
                    try
                    {
                        PrintLoad(formId, template, labels, isCustomTemplet);
                    }
                    finally
                    {
                        entitySelector.PopEntity();
                        global.PopTask();
                        _entityKeys = null;
                    }
                }
            }
        }

        public void PrintTaskBegin(bool isCustomTemplet)
        {
        }

        protected void PutPrintTask(string name, JsonArray args)
        {
        }

        public void PrintTaskEnd()
        {
        }

        public void PrintLabels(string xml)
        {
        }

        #endregion

        /// <summary>
        /// 选中一个数据链接关系
        /// </summary>
        public void FocusDataLink(int dataLinkId)
        {
            // Stored in the provider. CurrentDataLink reads it back and treats 0 or below as no
            // focus.
            Provider["FocusDataLink"] = dataLinkId;
        }

        /// <summary>
        /// 选中数据链接关系集合
        /// </summary>
        /// <param name="dataLinkIds"></param>
        public void FocusDataLinks(int[] dataLinkIds)
        {
            Provider["FocusDataLinks"] = dataLinkIds;
        }
        /// <summary>
        /// 更新数据链接关系的颜色
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <param name="fontColor"></param>
        /// <param name="backColor"></param>
        public void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
        {
            if (dataLinkId > 0)
            {
                if (!string.IsNullOrEmpty(fontColor))
                {
                    _dataLinkFontColor[dataLinkId.ToString()] = fontColor;
                    Provider["DataLinkFontColor"] = _dataLinkFontColor;
                }
                if (!string.IsNullOrEmpty(backColor))
                {
                    _dataLinkBackColor[dataLinkId.ToString()] = backColor;
                    Provider["DataLinkBackgroundColor"] = _dataLinkBackColor;
                }
            }
            if (dataLinkId > 0)
            {
                var cellAttr = new CellColorAttr { DataLinkId = dataLinkId, FontColor = fontColor, BackColor = backColor };
                ChangeDataLinkColor(cellAttr);
            }
        }

        /// <summary>
        /// The key is the link id, or id_rowKey when a row key is given; link 12 with row key r1
        /// gives 12_r1. For the color maps, a row key of {} counts as none and writes to the plain
        /// id key, while the changed-cells key still becomes 12_{}. The same dictionary instances
        /// are placed in the provider on each change.
        /// </summary>
        public void ChangeDataLinkColor(CellColorAttr cellAttr)
        {
            var key = string.IsNullOrEmpty(cellAttr.RowKey) ? cellAttr.DataLinkId.ToString() : cellAttr.DataLinkId + "_" + cellAttr.RowKey;
            if (!_colorChangedCells.ContainsKey(key))
            {
                _colorChangedCells.Add(key, cellAttr);
            }
            if (cellAttr.DataLinkId > 0)
            {
                if (!string.IsNullOrEmpty(cellAttr.FontColor))
                {
                    if (string.IsNullOrEmpty(cellAttr.RowKey) || cellAttr.RowKey == "{}")
                    {
                        _dataLinkFontColor[cellAttr.DataLinkId.ToString()] = cellAttr.FontColor;
                    }
                    else
                    {
                        _dataLinkFontColor[cellAttr.DataLinkId + "_" + cellAttr.RowKey] = cellAttr.FontColor;
                    }
                    Provider["DataLinkFontColor"] = _dataLinkFontColor;
                }
                if (!string.IsNullOrEmpty(cellAttr.BackColor))
                {
                    if (string.IsNullOrEmpty(cellAttr.RowKey) || cellAttr.RowKey == "{}")
                    {
                        _dataLinkBackColor[cellAttr.DataLinkId.ToString()] = cellAttr.BackColor;
                    }
                    else
                    {
                        _dataLinkBackColor[cellAttr.DataLinkId + "_" + cellAttr.RowKey] = cellAttr.BackColor;
                    }
                    Provider["DataLinkBackgroundColor"] = _dataLinkBackColor;
                }
            }
        }

        /// <summary>
        /// 修改数据链接关系的只读控制
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <param name="isReadonly">True表示不可写</param>
        public void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {
            if (dataLinkId > 0)
            {
                // Clearing read-only on an Unprotected link is skipped. In every other case, the
                // link's entry is set to isReadonly.
                if (!isReadonly)
                {
                    var link = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                    if (link.EditMode == DataLinkEditMode.Unprotected)
                    {
                        return;
                    }
                }
                // The map holds true for read-only under the DataLinkEditable key, and the whole
                // dictionary is written to the provider.
                _dataLinkEditable[dataLinkId.ToString()] = isReadonly;
                Provider["DataLinkEditable"] = _dataLinkEditable;
            }
        }

        /// <summary>
        /// A missing provider entry reads as false.
        /// </summary>
        public bool DataWritable
        {
            get { return Convert.ToBoolean(Provider["DataWritable"]); }
        }

        /// <summary>
        /// BeforeDataWritable handlers can cancel the change, leaving the provider value as it was.
        /// The return value is the provider value after the attempt, so a caller can tell whether
        /// the change took. Other exceptions from the handlers propagate.
        /// </summary>
        public bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
        {
            try
            {
                BeforeDataWritable.Invoke(plugin, dataWritable);
                Provider["DataWritable"] = dataWritable;
            }
            catch (PriorityEventCancel)
            {
            }
            return Convert.ToBoolean(Provider["DataWritable"]);
        }

        public bool DataModified
        {
            get { return Convert.ToBoolean(Provider["DataModified"]); }
            set { Provider["DataModified"] = value; }
        }

        /// <summary>
        /// 清空报表数据
        /// </summary>
        public void ClearData()
        {
            // Drops the form data and the modified flag. _loaded is not touched, so LoadFormData
            // keeps returning the provider entry, now null, until Load clears the flag.
            Provider["FormData"] = null;
            DataModified = false;
        }

        /// <summary>
        /// Capture scripts per data link id. An id with no entry reads as null, and assigning
        /// replaces any earlier script.
        /// </summary>
        private readonly Dictionary<int, string> _dataLinkScripts = new Dictionary<int, string>();

        /// <summary>
        /// 获取对应数据链接的采集脚本
        /// </summary>
        public string this[int dataLinkId]
        {
            get
            {
                string script;
                return _dataLinkScripts.TryGetValue(dataLinkId, out script) ? script : null;
            }
            set { _dataLinkScripts[dataLinkId] = value; }
        }

        public object MesureShiftInfo { get; set; }


        /// <summary>
        /// 是否允许计量单位转换
        /// </summary>
        public bool AllowMeasureConvert
        {
            get { return _editHelper.MeasureConvertHlp.AllowMeasureConvert; }
        }


        #region 事件注册

        /// <summary>
        /// This property and the ones after it, up to OnPreviewAttachedFile, return the shared
        /// editor's event when Load found one, and this instance's event otherwise. Handlers added
        /// before Load ran stay on the local event.
        /// </summary>
        private readonly PriorityEvent<FormLoadedNotify> _onFormLoaded = new PriorityEvent<FormLoadedNotify>();
        public PriorityEvent<FormLoadedNotify> FormLoaded
        {
            get
            {
                if (_default == null)
                {
                    return _onFormLoaded;
                }
                return _default.FormLoaded;
            }
        }
        private readonly PriorityEvent<FormDataNotify> _onBeforeDataLoad = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get
            {
                if (_default == null)
                {
                    return _onBeforeDataLoad;
                }
                return _default.BeforeDataLoad;
            }
        }
        private readonly PriorityEvent<FormDataNotify> _onBeforeExportExcel = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            get
            {
                if (_default == null)
                {
                    return _onBeforeExportExcel;
                }
                return _default.BeforeExportExcel;
            }
        }
        private readonly PriorityEvent<FormDataNotify> _onAfterDataLoad = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get
            {
                if (_default == null)
                {
                    return _onAfterDataLoad;
                }
                return _default.AfterDataLoad;
            }
        }

        private readonly PriorityEvent<FormDataNotify> _onBeforeDataSave = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get
            {
                if (_default == null)
                {
                    return _onBeforeDataSave;
                }
                return _default.BeforeDataSave;
            }
        }
        private readonly PriorityEvent<FormDataNotify> _onAfterDataSave = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            get
            {
                if (_default == null)
                {
                    return _onAfterDataSave;
                }
                return _default.AfterDataSave;
            }
        }
        private readonly PriorityEvent<FormDataNotify> _onAfterDataDelete = new PriorityEvent<FormDataNotify>();
        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get
            {
                if (_default == null)
                {
                    return _onAfterDataDelete;
                }
                return _default.AfterDataDelete;
            }
        }

        private readonly PriorityEvent<DataWritableNotify> _onBeforeDataWritable = new PriorityEvent<DataWritableNotify>();
        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get
            {
                if (_default == null)
                {
                    return _onBeforeDataWritable;
                }
                return _default.BeforeDataWritable;
            }
        }

        private readonly PriorityEvent<AttachedFileNotify> _onDownLoadAttachedFile = new PriorityEvent<AttachedFileNotify>();
        public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
        {
            get
            {
                if (_default == null)
                {
                    return _onDownLoadAttachedFile;
                }
                return _default.OnDownLoadAttachedFile;
            }
        }
        private readonly PriorityEvent<AttachedFileNotify> _onPreviewAttachedFile = new PriorityEvent<AttachedFileNotify>();
        public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
        {
            get
            {
                if (_default == null)
                {
                    return _onPreviewAttachedFile;
                }
                return _default.OnPreviewAttachedFile;
            }
        }

        /// <summary>
        /// Cell edit and cell interaction events are always this instance's own, even when a shared
        /// editor exists.
        /// </summary>
        private readonly PriorityEvent<CellDataCheck> _onBeforeCellEdit = new PriorityEvent<CellDataCheck>();
        public PriorityEvent<CellDataCheck> BeforeCellEdit
        {
            get { return _onBeforeCellEdit; }
        }

        private readonly PriorityEvent<CellDataPost> _onAfterCellEdit = new PriorityEvent<CellDataPost>();

        public PriorityEvent<CellDataPost> AfterCellEdit
        {
            get { return _onAfterCellEdit; }
        }
        /// <summary>
        /// The color maps are keyed by link id or id_rowKey, and the editable map by link id. All
        /// three are handed to the provider as whole dictionaries.
        /// </summary>
        private readonly Dictionary<string, object> _dataLinkFontColor = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _dataLinkBackColor = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _dataLinkEditable = new Dictionary<string, object>();

        private readonly PriorityEvent<DataLinkNotify> _onCellDropDown = new PriorityEvent<DataLinkNotify>();
        public PriorityEvent<DataLinkNotify> OnCellDropDown
        {
            get { return _onCellDropDown; }
        }
        private readonly PriorityEvent<DataLinkNotify> _onCellPopup = new PriorityEvent<DataLinkNotify>();
        public PriorityEvent<DataLinkNotify> OnCellPopup
        {
            get { return _onCellPopup; }
        }
        private readonly PriorityEvent<DataLinkNotify> _onCellFocus = new PriorityEvent<DataLinkNotify>();
        public PriorityEvent<DataLinkNotify> OnCellFocus
        {
            get { return _onCellFocus; }
        }
        private readonly PriorityEvent<DataLinkNotify> _onCellShell = new PriorityEvent<DataLinkNotify>();
        public PriorityEvent<DataLinkNotify> OnCellShell
        {
            get { return _onCellShell; }
        }

        #endregion

        /// <summary>
        /// Unknown action names do nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "SaveData":
                    // Data is reloaded only after a successful save, with AfterDataSave fired
                    // before the reload. A failed save leaves the current data as it is.
                    if (!SaveFormData((FormData)Provider["FormData"]))
                    {
                        break;
                    }
                    AfterDataSave.Invoke(FormId, EntityKeys);
                    LoadData();
                    break;
                case "LoadData":
                    LoadData();
                    break;
                case "BackLoadData":
                    // BackLoadData loads one floating region page by page. Setting
                    // _regionDataLoadInfo narrows DataRegions to that single region until the
                    // back-load ends.
                    _regionDataLoadInfo = (RegionDataLoadInfo)Provider["BackLoadRegionInfo"];
                    // The page size and page index of the chosen region's paging settings are set
                    // before the region is reloaded.
                    var regions = (Regions)LoadDataSetting.Paging;
                    var pagingInfo = (PagingInfo)regions[_regionDataLoadInfo.RegionId.ToString()];
                    pagingInfo.PageSize = _regionDataLoadInfo.NewPageSize.ToString();
                    var page = _regionDataLoadInfo.CurPageIdx;
                    pagingInfo.CurrentPage = page.ToString();
                    var regFormData = LoadFormDataCommon();
                    if (regFormData != null)
                    {
                        if (regFormData.HasFload)
                        {
                            var fload = (FormDataFload)regFormData.Fload;
                            var floadRegion = (FormDataFloadRegion)fload[_regionDataLoadInfo.RegionId.ToString()];
                            // On the first page of the back-load, up to RecRemain rows are removed
                            // from the front while more than one row remains. For example,
                            // RecRemain 3 with 5 rows leaves 2, and with 2 rows leaves 1.
                            if (_regionDataLoadInfo.PageStart == _regionDataLoadInfo.CurPageIdx)
                            {
                                for (int i = 0; i < _regionDataLoadInfo.RecRemain; i++)
                                {
                                    if (floadRegion.Count > 1)
                                        floadRegion.RemoveAt(0);
                                }
                            }
                        }
                        // The page goes to BackLoaderFormData, and Provider["FormData"] is not
                        // changed.
                        Provider["BackLoaderFormData"] = regFormData;
                    }
                    // Cleared so that later loads use the helper's full region list again.
                    _regionDataLoadInfo = null;
                    break;
                default:
                    break;
            }
        }

        #region IFormEditRunInfoProvider 成员

        /// <summary>
        /// Exposes the base grid's LoadDataSetting through the run info interface. Sort, outline
        /// and paging settings in this class are read from it.
        /// </summary>
        FormSetting DA.IFormEditRunInfoProvider.LoadDataSetting { get => base.LoadDataSetting; set => base.LoadDataSetting = value; }

        #endregion
    }
}

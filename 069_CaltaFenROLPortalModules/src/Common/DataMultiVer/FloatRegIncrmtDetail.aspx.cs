/*
 * Shows, page by page, the change records saved for one floating region of a report under a data
 * version, as a grid colored by kind of change. Page_Load reads the task, report, region, version,
 * scheme, data area and Base64 master keys from the query string, and the form model's provider
 * carries them. On first load the grid model copies them into its own provider, fetches the
 * region's change records, and loads layout and data. LoadFormData replays the current page of
 * records (ten per page) through a data row for unit conversion and validation, then builds
 * colored cells. Paging reaches the grid model as a PageMsg sent by the form model.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Portal.API;


using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.DataInput.TaskProperties;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Message;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.MetaData;
using com.miletra.util;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.SystemOption;
using System.Collections.Generic;
using com.miletra.grid;
using CaltaFen.Framework;


namespace CaltaFen.ROL.Portal.Modules.Common.DataMultiVer
{
    /// <summary>
    /// Registers the grid model and the form model for this page; the grid model finds the form
    /// model through its name, FloatRegIncrmtDetailModel.
    /// </summary>
    [UsingModels(typeof(FloatRegIncrmtDetailGridModel), typeof(FloatRegIncrmtDetailModel))]
    public class FloatRegIncrmtDetail : Module
    {
        /// <summary>
        /// Grid control whose Domains value Page_Load sets as a one-element JavaScript array.
        /// </summary>
        protected GridControl FloatRegIncrmtDetailGrid;

        /// <summary>
        /// Resolved in Page_Load to the module's Script folder under the application root.
        /// </summary>
        protected string BaseJsUrl = string.Empty;
        //任务ID
        public string TaskId = string.Empty;
        //主键参数集合
        public string MasterKeys = string.Empty;
        //报表参数
        public string Domains = string.Empty;
        //数据区域
        public string DataAreaCode = string.Empty;
        //报表ID
        public string FormId = String.Empty;
        //浮动区ID
        public string FloatRegId = String.Empty;  

       

        //数据版本ID
        public string DataVersionId = String.Empty;

        //默认方案ID
        public string DefaultSchemeId = String.Empty;

        /// <summary>
        /// 数据增量记录添加行背景色
        /// </summary>
        protected string AddRowBGColor = SystemOptionConst.ColorDataIncrementInsert;

        /// <summary>
        /// 数据增量记录删除行背景色
        /// </summary>
        protected string DeleteRowBGColor = SystemOptionConst.ColorDataIncrementDelete;

        /// <summary>
        /// 数据增量记录修改行背景色
        /// </summary>
        protected string EditRowBGColor = SystemOptionConst.ColorDataIncrementModfiy;
        /// <summary>
        /// Fills the public fields from the query string on every request. Domains and DataAreaCode
        /// fall back to an empty string when absent, while the other parameters stay null if
        /// missing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = ResolveUrl("~/Modules/Common/DataMultiVer/Script/");
            TaskId = Request.QueryString["TaskId"];
            // MasterKeys arrives Base64-encoded in the query string and is kept here in its
            // decoded form.
            MasterKeys = ConvertBase64.DecodeBase64(Request.QueryString["MasterKeys"]);
            Domains = Request.QueryString["Domains"] == null ? "" : Request.QueryString["Domains"];
            DataAreaCode = Request.QueryString["DataAreaCode"] == null ? "" : Request.QueryString["DataAreaCode"];
            FormId = Request.QueryString["FormId"];
            FloatRegId = Request.QueryString["FloatRegId"];
            DataVersionId = Request.QueryString["DataVersionId"];
            DefaultSchemeId = Request.QueryString["DefaultSchemeId"];
            // Wraps Domains as a JavaScript array literal with a single string, for example
            // Domains "A" becomes ['A']; JavaScriptStringEncode escapes quotes so the value cannot
            // end the literal early.
            FloatRegIncrmtDetailGrid.Domains ="['" +  HttpUtility.JavaScriptStringEncode(Domains) + "']";
        }

        /// <summary>
        /// 浮动区修改记录详细信息,提供者
        /// </summary>
        public class FloatRegIncrmtDetailProvider : WebFromProvider, IFloatRegIncrmtDetailProvider
        {
            #region IFloatRegIncrmtDetailProvider Members

            /// <summary>
            /// Plain auto-properties holding the same request values as the page fields; the grid
            /// model reads them on its first load.
            /// </summary>
            public string TaskId
            {
                get;
                set;
            }

            public string MasterKeys
            {
                get;
                set;
            }

            public string DataAreaCode
            {
                get;
                set;
            }

            public string FormId
            {
                get;
                set;
            }

            public string FloatRegId
            {
                get;
                set;
            }

            public string DataVersionId
            {
                get;
                set;
            }

            public string DefaultSchemeId
            {
                get;
                set;
            }

            #endregion
        }

        /// <summary>
        /// 浮动区修改记录详细信息,模型
        /// </summary>
        [Model]
        public class FloatRegIncrmtDetailModel : WebForm<IFloatRegIncrmtDetailProvider>
        {
            /// <summary>
            /// Passes the model name and scope straight to the base WebForm; no state of its own is
            /// set up.
            /// </summary>
            public FloatRegIncrmtDetailModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// Does nothing on load; the grid model pulls this provider's values itself.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
               
            }

            /// <summary>
            /// Handles client commands by CommandName; names other than the two checked are
            /// ignored.
            /// </summary>
            public override void Command()
            {
                // The export command is accepted and returns at once without doing anything.
                if (Provider.CommandName == "ExportFloatRegIncrmt")
                {
                    return;
                }
                // CommandArgs must be the zero-based page index as an integer, or int.Parse
                // throws.
                if (Provider.CommandName == "LoadFloatRegIncrmtByPage")
                {
                    // The page name "FloatRegIncrmtDetail" is the one OnLoadFloatRegIncrmtByPage
                    // checks before it takes the new index.
                    SendMessage(new PageMsg("FloatRegIncrmtDetail", int.Parse(Provider.CommandArgs)));
                }
            }
        }

        /// <summary>
        /// 浮动区修改记录详细信息,网格提供者
        /// </summary>
        public class FloatRegIncrmtDetailGridProvider : GridProvider, IFloatRegIncrmtDetailGridProvider
        {

            #region IFloatRegIncrmtDetailGridProvider Members

            /// <summary>
            /// Filled from the form model's provider on first load, alongside the region details
            /// read from the region definition.
            /// </summary>
            public string TaskId
            {
                get;
                set;
            }

            public string MasterKeys
            {
                get;
                set;
            }

            public string DataAreaCode
            {
                get;
                set;
            }

            public string FormId
            {
                get;
                set;
            }

            public string FloatRegId
            {
                get;
                set;
            }

            public string DataVersionId
            {
                get;
                set;
            }

            public string DefaultSchemeId
            {
                get;
                set;
            }

            /// <summary>
            /// The region's change records in the order the service's dictionary enumerates them;
            /// LoadFormData pages through this list.
            /// </summary>
            public IList<FloatDataIncrmtDefine> FloatDataIncrmtDefines
            {
                get;
                set;
            }

            public DataRegionKind RegionKind
            {
                get;
                set;
            }



            /// <summary>
            /// Top row of the floating region, taken from its RegionTop.
            /// </summary>
            public int FloatRegStartRowNum
            {
                get;
                set;
            }

            /// <summary>
            /// Number of records shown on the current page, set by LoadFormData; for 23 records on
            /// page index 2 it is 3.
            /// </summary>
            public int FloatRowCount
            {
                get;
                set;
            }

            #endregion
        }

        /// <summary>
        /// 浮动区修改记录详细信息,网格模型
        /// </summary>
        [Model]
        public class FloatRegIncrmtDetailGridModel : GridForm<IFloatRegIncrmtDetailGridProvider>
        {

            /// <summary>
            /// Records per page; both the page count and the slice in LoadFormData use it.
            /// </summary>
            private const int PageSize = 10;
            /// <summary>
            /// Zero-based page shown; changed only by a PageMsg named "FloatRegIncrmtDetail".
            /// </summary>
            private int _pageIndex =0;
            private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            private readonly IEntityViewRuntimeController _entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            /// <summary>
            /// Data links of the floating region, refilled by LoadFormData and also used by
            /// AddEmptyFloadRow.
            /// </summary>
            private IList<DataLinkDefine> _dataLinkDefines = new List<DataLinkDefine>();
            private IList<int> _autoCalcDataLinkIds = new List<int>();
            /// <summary>
            /// Maps a data link ID to the column index the data query gave it, so writability
            /// checks can find the column.
            /// </summary>
            private readonly Dictionary<int, int> _dataLinkIndex = new Dictionary<int, int>();
            /// <summary>
            /// Lookup tables of codes and captions, keyed by data link ID, loaded only for links
            /// that have a selector view.
            /// </summary>
            private readonly Dictionary<int, IEntityTable> _enumFieldEntityTable = new Dictionary<int, IEntityTable>();
            private IDataQuery _dataQuery;
            private IList<FloatDataIncrmtDefine> _floatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();



            /// <summary>
            /// On the first request it copies the form model's values, reads the region definition
            /// and change records, then loads layout and data; message handlers are registered on
            /// every request, postbacks included.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);
                if (!IsPostBack)
                {
                    // Reads the provider of the form model registered under that name in the same
                    // domain.
                    var provider = Domain["FloatRegIncrmtDetailModel"].As<FloatRegIncrmtDetailModel>().Provider;
                    Provider.TaskId = provider.TaskId;
                    Provider.DataAreaCode = provider.DataAreaCode;
                    Provider.MasterKeys = provider.MasterKeys;
                    Provider.FormId = provider.FormId;
                    Provider.FloatRegId = provider.FloatRegId;
                    Provider.DataVersionId = provider.DataVersionId;
                    Provider.DefaultSchemeId = provider.DefaultSchemeId;
                    // FloatRegId must be an integer string; the region definition supplies the
                    // kind and top row kept in the provider.
                    var dataRegionDefine = _runTimeViewControl.QueryDataRegionDefine(int.Parse(Provider.FloatRegId));
                    Provider.RegionKind = dataRegionDefine.RegionKind;
                    Provider.FloatRegStartRowNum = dataRegionDefine.RegionTop;
                    var dataMultiVerService = DataMultiVerFactory.GetDataMultiVerServiceInstance();
                    // Version, report and region IDs must all parse as integers, or int.Parse
                    // throws before any data is loaded.
                    var floatDataIncrmtTargetDefines = dataMultiVerService.GetFloatTableIncrmtDefines(int.Parse(Provider.DataVersionId), int.Parse(Provider.FormId), int.Parse(Provider.FloatRegId));
                    Provider.FloatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();
                    foreach (var incrmtTargetDefine in floatDataIncrmtTargetDefines.Values)
                    {
                        Provider.FloatDataIncrmtDefines.Add(incrmtTargetDefine);
                    }
                    // The data source needs the report ID and region ID to map grid cells to links
                    // and regions.
                    GridDataSource = new FloatRegIncrmtDetailGridDataSource(int.Parse(Provider.FormId), Provider.FloatRegId);
                    LoadForm();
                    LoadData();  
                }
                // PageMsg triggers a reload of the requested page; UnitChangeMsg triggers a data
                // reload after a unit change.
                Register<PageMsg>(OnLoadFloatRegIncrmtByPage);
                Register<UnitChangeMsg>(OnUnitChange);
            }

            /// <summary>
            /// 计量单位改变消息接收方法
            /// </summary>
            /// <param name="sender">消息发送者</param>
            /// <param name="msg">消息</param>
            private void OnUnitChange(object sender, UnitChangeMsg msg)
            {
                //任务ID属性会变(有可能更换了上下文环境)，要重新生成数据源
                GridDataSource = new FloatRegIncrmtDetailGridDataSource(int.Parse(Provider.FormId), Provider.FloatRegId);
                //刷新数据
                LoadData();
            }


            /// <summary>
            /// 根据页码加载浮动区增量内容
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="msg"></param>
            private void OnLoadFloatRegIncrmtByPage(object sender, PageMsg msg)
            {
                if (msg.PageName == "FloatRegIncrmtDetail")
                {
                    // Messages with another page name keep the current index but still rebuild and
                    // reload below.
                    _pageIndex = msg.PageIndex;
                }
                //任务ID属性会变(有可能更换了上下文环境)，要重新生成数据源
                GridDataSource = new FloatRegIncrmtDetailGridDataSource(int.Parse(Provider.FormId), Provider.FloatRegId);
                //刷新数据
                LoadForm();
                // Layout is reloaded here before data, unlike OnUnitChange, which reloads only the
                // data.
                LoadData();

            }

            /// <summary>
            /// 导出浮动区增量内容
            /// </summary>
            public void LoadFloatRegIncrmt()
            {
                return;
            }



            /// <summary>
            /// 加载输入表单
            /// </summary>
            public void LoadForm()
            {
                // Passes this model's FormId property, the generated per-instance number below,
                // not the report ID held in Provider.FormId.
                LoadForm(this.FormId);

            }

           

            /// <summary>
            /// 报表id
            /// </summary>
            public override int FormId
            {
                // Generates an ID once per instance: while _formId is 0 it takes the absolute
                // value of a new GUID's hash, and later reads return that same number.
                get
                {
                    if (_formId == 0)
                    {
                        _formId = Math.Abs(System.Guid.NewGuid().GetHashCode());
                    }
                    return _formId;
                }
            }

            /// <summary>
            /// 根据ID查询数据版本
            /// </summary>
            /// <param name="dataVersionId"></param>
            /// <returns></returns>
            public DataVersionDefine GetDataVersionById(int dataVersionId)
            {
                // Fetches the data version definition from the data multi-version service by ID.
                IDataMultiVerServices dataMultiVerService = DataMultiVerFactory.GetDataMultiVerServiceInstance();
                return dataMultiVerService.GetDataVersionDefine(dataVersionId);
            }

            /// <summary>
            /// 执行自动计算与自动合并
            /// </summary>
            public void ExecuteAutoCalcDataLink()
            {
                // Prepares a formula runner with the data area and the task, scheme and report
                // IDs, then runs it for the parsed master keys.
                IFormulaRunner formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(Context);
                FmlCalcParams fmlCalcParams = new FmlCalcParams(int.Parse(Provider.TaskId), int.Parse(Provider.DefaultSchemeId));
                fmlCalcParams.RunFormId = int.Parse(Provider.FormId);
                formulaRunner.Prepare(Provider.DataAreaCode, fmlCalcParams);
                com.miletra.expression.common.NameValueSet masterKeys = new com.miletra.expression.common.NameValueSet();
                // MasterKeys is the decoded string from the query string, parsed into name-value
                // pairs.
                masterKeys.ParseString(Provider.MasterKeys);
                formulaRunner.Execute(masterKeys);
            }

            /// <summary>
            /// Adds one blank row with an empty key and Origin state, clearing each link's value
            /// and, for selector links, its title, so the region still shows a row.
            /// </summary>
            private void AddEmptyFloadRow(FormDataFloadRegion floadRegion, IList<DataLinkDefine> dataLinkDefines)
            {
                FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData();
                floadRegionData.Key = "";
                floadRegionData.State = (int)FormDataFloadRegionData.StateCode.Origin;
                foreach (DataLinkDefine dataLinkDefine in dataLinkDefines)
                {
                    FormDataCell cell = floadRegionData[dataLinkDefine.ID.ToString()];
                    floadRegionData[dataLinkDefine.ID.ToString()].Value = "";
                    if (dataLinkDefine.SelectorViewID > 0)
                    {
                        cell.Title = "";
                    }
                }
                floadRegion.Add(floadRegionData);
            }

            /// <summary>
            /// 载入浮动表格数据
            /// </summary>
            /// <returns>浮动表格数据</returns>
            public override GridData LoadGridData()
            {
                //从数据库中ow获取输入表单定义
                var rtv = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                // Uses a controller that applies authority, and its BinaryData holds the report
                // layout.
                var formDefine = rtv.QueryFormById(int.Parse(Provider.FormId));
                //取其中的格子数据
                var grid = GridData.bytesToGrid(formDefine.BinaryData);
                // The layout comes from the report definition, so the grid's cell structure
                // matches the report.
                return grid;
            }

            /// <summary>
            /// Reads the user ID from the ROL context tied to the given context; used to look up
            /// the user's unit conversion profile.
            /// </summary>
            private static int GetUserId(Nep.IContext context)
            {
                ROLContext rolContext = Nep.Context.GetRolContext(context);
                return rolContext.UserID;
            }

            /// <summary>
            /// Builds the floating region's rows for the current page. Any exception is caught, the
            /// window is closed and the message is shown, and the FormData built so far is still
            /// returned.
            /// </summary>
            protected override FormData LoadFormData()
            {
                FormData formData = new FormData();
                FormDataFload floads = (FormDataFload)formData.Fload;
                // Uses the region entry keyed by the floating region ID, so rows land in the
                // region the grid shows.
                FormDataFloadRegion floadRegion = (FormDataFloadRegion)floads[this.Provider.FloatRegId];
                try
                {
                    //从数据库中获取输入表单定义
                    var rtv = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    var formDefine = rtv.QueryFormById(int.Parse(Provider.FormId));

                    // Stays null when no conversion applies, and then values are written
                    // unchanged.
                    AmountConversionInfo conversionInfo = null;

                    MeasureConvertProfileDefine profile = MeasureConvertProfileManager.QueryProfile(GetUserId(Context));
                    // Conversion is used only when the report's measure unit allows it and the
                    // user has a profile.
                    if (AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit) && profile != null)
                    {
                        // Divisor is the profile's own value when ConvertByDivisor is set,
                        // otherwise it is derived from the profile's unit title and the report's
                        // unit.
                        double conversionDivisor = profile.ConvertByDivisor ? profile.Divisor : AmountUnitManager.GetDivisorByTitle(profile.UnitTitle, formDefine.MeasureUnit);
                        conversionInfo = AmountConversionInfo.NewForRound(conversionDivisor, profile.FractionDigits,
                                                                          profile.UnitTitle);
                    }

                    // Every data link in the floating region becomes one query column and one cell
                    // per row.
                    _dataLinkDefines = _runTimeViewControl.GetAllLinksInRegion(int.Parse(Provider.FloatRegId));
                    var dataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
                    // IDs of links filled by automatic calculation for this task, scheme and
                    // report; their cells are given the auto-calc color last.
                    _autoCalcDataLinkIds = dataAssist.GetAutoCalcDataLinks(int.Parse(Provider.TaskId), int.Parse(Provider.DefaultSchemeId), int.Parse(Provider.FormId));

                    // Query scoped to the data area, default task and master keys; its updater is
                    // used only to replay the stored values, not to read saved data.
                    _dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                    _dataQuery.DataAreaCode = Provider.DataAreaCode;
                    _dataQuery.DefaultTaskId = int.Parse(Provider.TaskId);
                    com.miletra.expression.common.NameValueSet masterKeys = new com.miletra.expression.common.NameValueSet();
                    masterKeys.ParseString(Provider.MasterKeys);
                    _dataQuery.MasterKeys = masterKeys;

                    foreach (DataLinkDefine dataLinkDefine in _dataLinkDefines)
                    {
                        // Stores the column index per link ID. Writability checks later look up a
                        // link through this index.
                        int columnIndex =  _dataQuery.AddColumn(dataLinkDefine);
                        _dataLinkIndex.Add(dataLinkDefine.ID, columnIndex);
                        if (dataLinkDefine.SelectorViewID > 0)
                        {
                            // Selector links also get a caption column, plus a table of codes and
                            // captions read without row-level authority filtering to resolve
                            // titles.
                            _dataQuery.AddCaptionLookupColumn(dataLinkDefine, dataLinkDefine.SelectorViewID);
                            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                            entityQuery.EntityView = _entityViewRuntimeController.QueryEntityView(dataLinkDefine.SelectorViewID);
                            entityQuery.FilterRowByAuthority = false;
                            entityQuery.DataAreaCode = Provider.DataAreaCode;
                            entityQuery.LoadMode = EntityLoadMode.Default;
                            IEntityTable entityTable = entityQuery.ExecuteReader(Context);
                            _enumFieldEntityTable.Add(dataLinkDefine.ID, entityTable);
                        }

                    }

                    _floatDataIncrmtDefines = Provider.FloatDataIncrmtDefines;
                    // Page count is the ceiling of records over PageSize: 23 records give 23 / 10
                    // = 2, and the remainder 3 adds one, so 3 pages.
                    int floatRowCount = _floatDataIncrmtDefines.Count / PageSize;
                    if (_floatDataIncrmtDefines.Count % PageSize != 0)
                    {
                        floatRowCount++;
                    }
                    int itemCount = _floatDataIncrmtDefines.Count;
                    // Passes page index, page count and record total to the form model's script
                    // after load so it can draw the pager.
                    Domain.AfterScript = "$.m('FloatRegIncrmtDetailModel').onSetPageInfo({pageIndex:" + _pageIndex + ", pageCount:"
                            + floatRowCount + ", itemCount:" + itemCount + "});";


                    using (IDataUpdator dataUpdator = _dataQuery.OpenForUpdate(Context))
                    {
                        // Slices the current page: page index 1 of 23 records gives start 10, end
                        // 20; page index 2 gives start 20, and since 10 > 3 remain the end is 23.
                        int startIndex = PageSize * _pageIndex;
                        int endIndex = (PageSize > _floatDataIncrmtDefines.Count - startIndex) ? _floatDataIncrmtDefines.Count : startIndex + PageSize;
                        Provider.FloatRowCount = endIndex - startIndex;
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            // Each record stores its row as serialized FloadDataDesc data, whose
                            // FloadData maps link ID strings to values.
                            FloadDataDesc floadDataDesc = (FloadDataDesc)DataSerializer.Deserialize<FloadDataDesc>(_floatDataIncrmtDefines[i].OriginalData);
                            var recordLog = floadDataDesc.FloadData;

                            // A new inserted row in the updater lets the stored values go through
                            // field typing, conversion and validation.
                            IDataRow dataRow = dataUpdator.AddInsertedRow();
                            foreach (var item in recordLog)
                            {
                                // Skips values whose link is not in this region, or whose column
                                // cannot be written.
                                if (!_dataLinkIndex.ContainsKey(int.Parse(item.Key)))
                                {
                                    continue;
                                }
                                if (!dataRow.FieldsInfo.GetCanWrite(_dataLinkIndex[int.Parse(item.Key)], true))
                                {
                                    continue;
                                }

                                DataLinkDefine dataLinkDefine = _runTimeViewControl.QueryDataLinkDefine(int.Parse(item.Key));
                                // The link's LinkExpression is parsed as a field ID to get the
                                // field type and whether it may be null.
                                FieldDefine field = _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(dataLinkDefine.LinkExpression));
                                string postData = item.Value == null ? string.Empty : item.Value.ToString();
                                // Only non-empty values are converted, and only for integer, float
                                // and decimal fields; other types pass through as text.
                                if (conversionInfo != null && !string.IsNullOrEmpty(postData))
                                {
                                    var converter = AmountConversionDataVisitor.Instance();
                                    com.miletra.expression.data.AbstractData transData;
                                    switch (field.Type)
                                    {
                                        case FieldType.FIELD_TYPE_INTEGER:
                                            transData = converter.OnInt(int.Parse(postData), conversionInfo);
                                            postData = transData.AsString;
                                            break;
                                        case FieldType.FIELD_TYPE_FLOAT:
                                            transData = converter.OnFloat(double.Parse(postData), conversionInfo);
                                            postData = transData.AsString;
                                            break;
                                        case FieldType.FIELD_TYPE_DECIMAL:
                                            transData = converter.OnCurrency(decimal.Parse(postData), conversionInfo);
                                            postData = transData.AsString;
                                            break;
                                    }
                                }
                                // Empty values are written only to nullable fields, so
                                // non-nullable fields keep the row's own value.
                                if (field.Nullable || !string.IsNullOrEmpty(postData))
                                {
                                    dataRow.SetAsString(dataLinkDefine, postData);
                                }

                            }
                            // Validates the row after all values are set.
                            dataRow.ValidateAll(true);
                            FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData();

                            foreach (DataLinkDefine dataLinkDefine in _dataLinkDefines)
                            {
                                FormDataCell cell = floadRegionData[dataLinkDefine.ID.ToString()];
                                // Every cell carries the record's row keys in the fkey attribute.
                                cell.Attributes["fkey"] = _floatDataIncrmtDefines[i].RowKeys;
                                DataLinkInfo dataLinkInfo = dataUpdator.GetDataLinkInfo(dataLinkDefine.ID);
                                // A link whose info has no field definition is treated as the
                                // row-number column.
                                if (dataLinkInfo != null && dataLinkInfo.FieldDefine == null)
                                {
                                    bool can = dataRow.RowDimensions.Contains("序号");
                                    // Shows a number only if the row has the "序号" dimension. The
                                    // number counts across pages, so the first row of page index 2
                                    // shows 21.
                                    cell.Value = can ? (i + 1).ToString() : string.Empty;
                                    cell.Style = "{'background-color' : '" + SystemOptionConst.Color_RowNumber + "'}";
                                    // Row-number cells skip the change and auto-calc colors below.
                                    continue;
                                }
                                bool isEnumCell = false;
                                // Selector links whose record has this link's value show the code
                                // as the value and a title by the link's EnumStyle.
                                if (_enumFieldEntityTable.Keys.Contains(dataLinkDefine.ID))
                                {
                                    if (recordLog.ContainsKey(dataLinkDefine.ID.ToString()))
                                    {
                                        var obj = recordLog[dataLinkDefine.ID.ToString()];
                                        var enumTitle = string.Empty;
                                        if (obj != null)
                                        {
                                            // A null stored value leaves the cell value unset, and
                                            // the caption stays empty.
                                            cell.Value = obj.ToString();

                                            var entityRow =
                                                _enumFieldEntityTable[dataLinkDefine.ID].FindByEntityKey(obj.ToString());
                                            if (entityRow != null)
                                            {
                                                enumTitle = entityRow.RowCaption;
                                            }
                                        }

                                        // PureCode shows only the code; CodeHyphenTitle shows the
                                        // code, EnumSplit and caption with spaces between; any
                                        // other style keeps only the caption.
                                        switch (dataLinkDefine.EnumStyle)
                                        {
                                            case DataLinkEnumStyle.PureCode:
                                                enumTitle = cell.Value;
                                                break;
                                            case DataLinkEnumStyle.CodeHyphenTitle:
                                                enumTitle = cell.Value + " " +
                                                                   DataInputCommon.EnumSplit + " " + enumTitle;
                                                break;
                                        }
                                        cell.Title = enumTitle;
                                        isEnumCell = true;
                                    }
                                }
                                if (!isEnumCell)
                                {
                                    string value = string.Empty;
                                    // Writable cells show the value as converted and stored in the
                                    // data row; other cells show the raw recorded value, or empty
                                    // when it is absent or null.
                                    bool canWrite = dataRow.FieldsInfo.GetCanWrite(_dataLinkIndex[dataLinkDefine.ID], true);
                                    if (canWrite)
                                    {
                                        value = dataRow.GetAsString(dataLinkDefine);
                                    }
                                    else
                                    {
                                        if (recordLog.Keys.Contains(dataLinkDefine.ID.ToString()))
                                        {
                                            value = recordLog[dataLinkDefine.ID.ToString()] == null
                                                        ? string.Empty
                                                        : recordLog[dataLinkDefine.ID.ToString()].ToString();
                                        }
                                    }
                                    cell.Value = value;
                                }
                                // Background shows the kind of change: delete, insert or modify,
                                // each with its system option color.
                                switch (_floatDataIncrmtDefines[i].OperateType)
                                {
                                    case OperateType.Delete:
                                        cell.Style = "{'background-color' : '" + SystemOptionConst.ColorDataIncrementDelete + "'}";
                                        break;
                                    case OperateType.Insert:
                                        cell.Style = "{'background-color' : '" + SystemOptionConst.ColorDataIncrementInsert + "'}";
                                        break;
                                    case OperateType.Modify:
                                        cell.Style = "{'background-color' : '" + SystemOptionConst.ColorDataIncrementModfiy + "'}";
                                        break;
                                }
                                // Runs after the change color, so auto-calculated cells always
                                // show the auto-calc color instead.
                                if (_autoCalcDataLinkIds.Contains(dataLinkDefine.ID))
                                {
                                    cell.Style = "{'background-color' : '" + SystemOptionConst.Color_AutoCalc + "'}";
                                }
                            }
                            floadRegion.Add(floadRegionData);
                        }
                        // An empty page, such as a region with no records, still gets one blank
                        // row.
                        if (floadRegion.Count == 0)
                        {
                            AddEmptyFloadRow(floadRegion, _dataLinkDefines);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Appends to the page-info script: closes the window, then shows the error;
                    // the message is JavaScript-encoded so quotes stay inside the string literal.
                    Domain.AfterScript += "$('#CloseWindow').click();";
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                }


                return formData;
            }
        }
        

        /// <summary>
        /// 浮动区修改记录详细信息,网格数据源
        /// </summary>
        public class FloatRegIncrmtDetailGridDataSource : IGridDataSource, ITDAttributeAdapter
        {
            /// <summary>
            /// Links of the whole report keyed "PosX_PosY", built on first use and then kept for
            /// the life of this instance.
            /// </summary>
            private Dictionary<string, DataLinkDefine> _dataLinks;
            private readonly int _formId;
            private readonly string _floatRegId;
            private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            private bool _isPermillage;

            /// <summary>
            /// Holds the report ID used for links and regions, and the floating region ID used by
            /// GetFloadRegionId.
            /// </summary>
            public FloatRegIncrmtDetailGridDataSource(int formId, string floatRegId)
            {
                this._formId = formId;
                this._floatRegId = floatRegId;
            }

            public Dictionary<string, DataLinkDefine> DataLinks
            {
                get
                {
                    if (_dataLinks == null)
                    {
                        _dataLinks = new Dictionary<string, DataLinkDefine>();
                        var regions = _runTimeViewControl.GetAllLinksInForm(_formId);
                        foreach (var region in regions)
                        {
                            // Links sharing a position overwrite each other, so the last one read
                            // wins.
                            _dataLinks[region.PosX + "_" + region.PosY] = region;
                        }
                    }
                    return _dataLinks;
                }
            }
            protected DataLinkDefine GetDataLink(int rowNum, int colNum)
            {
                // Key is column then row, matching PosX then PosY: column 3, row 5 gives "3_5".
                string key = colNum + "_" + rowNum;
                if (DataLinks.ContainsKey(key))
                {
                    DataLinkDefine define = DataLinks[key];
                    if (define != null)
                    {
                        return define;
                    }
                }
                return null;
            }
            public bool IsPermillage
            {
                get { return _isPermillage; }
                set { _isPermillage = value; }
            }

            #region IGridDataSource Members

            /// <summary>
            /// Returns no region kind for any cell.
            /// </summary>
            public string GetRegionKind(GridData gridData, int rowNum, int colNum)
            {
                return null;
            }
            /// <summary>
            /// Returns the first region of a kind other than None whose rows cover rowNum; the
            /// column is not checked.
            /// </summary>
            public string GetRegionId(GridData gridData, int rowNum, int colNum)
            {
                var regions = _runTimeViewControl.GetAllRegionsInForm(_formId);
                foreach (var region in regions)
                {
                    if (region.RegionKind != DataRegionKind.None && rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                    {
                        return region.ID.ToString();
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the link's ID as text, or null when no link sits at the cell.
            /// </summary>
            public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
            {
                if (GetDataLink(rowNum, colNum) != null)
                {
                    return GetDataLink(rowNum, colNum).ID.ToString();
                }
                return null;
            }


            #endregion

            /// <summary>
            /// Checks only the configured floating region: returns its ID when rowNum lies between
            /// its top and bottom rows and its kind is not None.
            /// </summary>
            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                var region = _runTimeViewControl.QueryDataRegionDefine(int.Parse(_floatRegId));
                if (region.RegionKind != DataRegionKind.None && rowNum >= region.RegionTop && rowNum <= region.RegionBottom)
                {
                    return region.ID.ToString();
                }
                return null;
            }

            #region ITDAttributeAdapter Members

            /// <summary>
            /// Returns an empty list, so no cell attributes are named.
            /// </summary>
            public string[] AttributeNames
            {
                get { return new string[0]; }
            }

            // The grid is loaded by the grid model's own LoadGridData, and no
            // cell attributes are named, so these are never asked for a value.
            public GridData LoadGridData()
            {
                return null;
            }

            /// <summary>
            /// Returns null for every attribute.
            /// </summary>
            public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
            {
                return null;
            }

            /// <summary>
            /// Ignores writes, since no attributes are named.
            /// </summary>
            public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {
            }

            #endregion
        }

        /// <summary>
        /// 浮动区修改记录详细信息,网格提供者接口
        /// </summary>
        [ModelProvider(typeof(FloatRegIncrmtDetailGridProvider))]
        public interface IFloatRegIncrmtDetailGridProvider : IGridProvider
        {
            /// <summary>
            /// Every property is read or written only by name in the grid model; the attribute ties
            /// this interface to FloatRegIncrmtDetailGridProvider.
            /// </summary>
            string TaskId { get; set; }

            string MasterKeys { get; set; }

            string DataAreaCode { get; set; }

            string FormId { get; set; }

            string FloatRegId { get; set; }

            string DataVersionId { get; set; }

            string DefaultSchemeId { get; set; }

            IList<FloatDataIncrmtDefine> FloatDataIncrmtDefines { get; set; }

            DataRegionKind RegionKind { get; set; }

            int FloatRegStartRowNum { get; set; }

            int FloatRowCount { get; set; }
        }

        /// <summary>
        /// 浮动区修改记录详细信息,提供者接口
        /// </summary>
        [ModelProvider(typeof(FloatRegIncrmtDetailProvider))]
        public interface IFloatRegIncrmtDetailProvider : IWebFormProvider
        {
            /// <summary>
            /// Request values shared from the page to the grid model; the attribute ties this
            /// interface to FloatRegIncrmtDetailProvider.
            /// </summary>
            string TaskId { get; set; }

            string MasterKeys { get; set; }

            string DataAreaCode { get; set; }

            string FormId { get; set; }

            string FloatRegId { get; set; }

            string DataVersionId { get; set; }

            string DefaultSchemeId { get; set; }
        }
    }
}

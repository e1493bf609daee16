/*
 * Builds a comparison view of one form's data across several stored data versions. Page_Load reads
 * the version ids, task, data area, Base64 master keys, domains and form id from the query string.
 * On the first request FieldDataCompareGridModel copies the comparison parameters from
 * FieldDataCompareModel's provider into its own provider. It then counts the form's region kinds
 * to choose between comparing fixed-region fields and summarising float-region changes, and builds
 * the grid layout (LoadGridData) and its rows (LoadFormData). WebTabModel switches mode through a
 * message, other messages reload data or swap the form, and FieldDataCompareGridDataSource maps
 * cells to region and link ids and tags version columns.
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;
using com.miletra.expression.data;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.Common.DataMultiVer;


namespace CaltaFen.ROL.Portal.Modules.Common.DataMultiVer
{
    /// <summary>
    /// Page module that hosts three models sharing one domain: the parameter form, the two-item tab
    /// and the comparison grid. The grid model finds the other two through that domain, by the name
    /// "FieldDataCompareModel" and by type (WebTab), so renaming either model breaks those lookups.
    /// </summary>
    [UsingModelsAttribute(typeof(FieldDataCompareGridModel), typeof(FieldDataCompareModel), typeof(WebTabModel))]
    public class FieldDataCompare : global::Portal.API.Module
    {
        /// <summary>
        /// Tab and grid controls on the page. Page_Load writes the same Domains value into both of
        /// them.
        /// </summary>
        protected WebTabControl multiWebTab;
        protected GridControl FieldDataCompareGrid;

        /// <summary>
        /// Application-relative path of the module's script folder, resolved on each load.
        /// </summary>
        protected string BaseJsUrl = string.Empty;

        /// <summary>
        /// Raw request parameters, copied from the query string on every load. VersionIds is a
        /// comma-separated list of version ids, and the grid model gives special meaning to a first
        /// entry of -10000.
        /// </summary>
        public string VersionIds = string.Empty;
        public string TaskId = string.Empty;
        public string DataAreaCode = string.Empty;
        public string MasterKeys = string.Empty;
        public string Domains = string.Empty;
        public string FormId = string.Empty;

        /// <summary>
        /// Runs on every request, postbacks included, so the fields always reflect the current
        /// query string. DataAreaCode and Domains fall back to an empty string when absent.
        /// VersionIds, TaskId and FormId stay null in that case.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = ResolveUrl("~/Modules/Common/DataMultiVer/Script/");
            VersionIds = Request.QueryString["VersionIds"];
            TaskId = Request.QueryString["TaskId"];
            DataAreaCode = Request.QueryString["DataAreaCode"] ?? "";
            // MasterKeys arrives Base64-encoded in the URL and is stored decoded. GetRegionQuery
            // and LoadFormData later parse this decoded text as a name/value set.
            MasterKeys = com.miletra.util.ConvertBase64.DecodeBase64(Request.QueryString["MasterKeys"]);
            Domains = Request.QueryString["Domains"] ?? "";
            FormId = Request.QueryString["FormId"];

            // Domains is escaped for a JavaScript string literal and wrapped as a one-element
            // array literal. For example, a Domains value of abc becomes ['abc'] on both controls.
            string encodedDomains = System.Web.HttpUtility.JavaScriptStringEncode(Domains);
            FieldDataCompareGrid.Domains = "['" + encodedDomains + "']";
            multiWebTab.Domains = "['" + encodedDomains + "']";
        }

        #region 自定义Model

        /// <summary>
        /// 比较参数Provider
        /// </summary>
        [ModelProviderAttribute(typeof(FieldDataCompareProvider))]
        public interface IFieldDataCompareProvider : IWebFormProvider
        { 
            // 比较版本Ids
            string VersionIds { get; set; }

            // 任务ID
            string TaskId { get; set; }

            // 数据域编码
            string DataAreaCode { get; set; }

            // 主数据主键
            string MasterKeys { get; set; }

            // 表单ID
            string FormId { get; set; }
        }

        /// <summary>
        /// 比较参数Provider
        /// </summary>
        public class FieldDataCompareProvider : WebFromProvider, IFieldDataCompareProvider
        {
            // 比较版本Ids
            public string VersionIds { get; set; }

            // 任务ID
            public string TaskId { get; set; }

            // 数据域编码
            public string DataAreaCode { get; set; }

            // 主数据主键
            public string MasterKeys { get; set; }

            // 表单ID
            public string FormId { get; set; }
        }

        /// <summary>
        /// Holds the comparison parameters in its provider. Its own load and command steps are
        /// empty, so it acts only as the source FieldDataCompareGridModel reads on its first
        /// request and updates when the form changes.
        /// </summary>
        [ModelAttribute]
        public class FieldDataCompareModel : WebForm<IFieldDataCompareProvider>
        {
            public FieldDataCompareModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            { }

            /// <summary>
            /// Deliberately does nothing. The provider's values are consumed by the grid model, not
            /// processed here.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            { }

            public override void Command()
            { }
        }

        /// <summary>
        /// Two-item tab that lets the user switch the grid between fixed-region and float-region
        /// comparison.
        /// </summary>
        [ModelAttribute]
        public class WebTabModel : WebTab
        {
            public WebTabModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            { }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // Items and the default selection are set only on the first request. On later
                // postbacks the provider keeps the selection, including one set by the grid model.
                if (!IsPostBack)
                {
                    // The item names FixedRegion and FloatRegion are the exact strings the grid
                    // model stores as CompareType and tests in LoadGridData, LoadFormData and the
                    // data source. Changing them here would make every comparison fall into the
                    // float branch.
                    Provider.Items = new WebTabItem[2] { 
                        new WebTabItem("FixedRegion", "固定区域", true), 
                        new WebTabItem("FloatRegion", "浮动区域", true) 
                    };

                    Provider.SelectedIndex = 0;
                }

                // The click handler is attached on every load, postbacks included, not just the
                // first.
                OnClick += new EventHandler<WebTabEventArgs>(TabItem_OnClick);
            }

            /// <summary>
            /// Forwards the clicked item's name as a FieldDataCompareWebTabMsg. The grid model's
            /// OnWebTabClick turns that name into the new CompareType.
            /// </summary>
            private void TabItem_OnClick(object sender, WebTabEventArgs e)
            {
                SendMessage(new FieldDataCompareWebTabMsg(e.Item.Name));
            }
        }

        /// <summary>
        /// 明细Provider
        /// </summary>
        [ModelProviderAttribute(typeof(FieldDataCompareGridProvider))]
        public interface IFieldDataCompareGridProvider : IGridProvider
        {
            // 比较版本Ids
            string VersionIds { get; set; }

            // 任务ID
            string TaskId { get; set; }

            // 数据域编码
            string DataAreaCode { get; set; }

            // 主数据主键
            string MasterKeys { get; set; }

            // 表单ID
            string FormId { get; set; }

            // 当前数据版本Id
            string CurrentVersionId { get; set; }

            // 比较方式 固定区域还是浮动区域
            string CompareType { get; set; }

            // 比较表单类型 固定、浮动、固定+浮动
            string RegionKind { get; set; }
        }

        /// <summary>
        /// 明细Provider
        /// </summary>
        public class FieldDataCompareGridProvider : GridProvider, IFieldDataCompareGridProvider
        {
            // 比较版本Ids
            public string VersionIds { get; set; }

            // 任务ID
            public string TaskId { get; set; }

            // 数据域编码
            public string DataAreaCode { get; set; }

            // 主数据主键
            public string MasterKeys { get; set; }

            // 表单ID
            public string FormId { get; set; }

            // 当前数据版本Id
            public string CurrentVersionId { get; set; }

            // 比较方式 固定区域还是浮动区域
            public string CompareType { get; set; }

            // 比较表单类型 固定、浮动、固定+浮动
            public string RegionKind { get; set; }
        }

        /// <summary>
        /// Comparison grid. Its provider keeps the parameters, the chosen CompareType and
        /// RegionKind across postbacks. Each reload replaces GridDataSource, which must happen
        /// before LoadForm or LoadData, so the attribute adapter matches the version count,
        /// current-version flag and mode.
        /// </summary>
        [ModelAttribute]
        public class FieldDataCompareGridModel : GridForm<IFieldDataCompareGridProvider>, IFormEditor
        {
            // 是否换单位
            private bool _unitChange = false;

            /// <summary>
            /// First request: copy parameters, detect the current-version marker, choose the mode
            /// from the form's regions, then build layout and data. Every request: register the
            /// message handlers.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                // The base load runs first, presumably restoring the provider state that the
                // IsPostBack branch and the handlers depend on.
                base.OnLoad(context);

                if (!IsPostBack)
                {
                    // Parameters come from the sibling FieldDataCompareModel found by name in the
                    // shared domain. The cast fails if that model is missing or of another type.
                    IFieldDataCompareProvider fdcProvider = ((WebForm<IFieldDataCompareProvider>)this.Domain["FieldDataCompareModel"]).Provider;

                    Provider.VersionIds = fdcProvider.VersionIds;
                    Provider.TaskId = fdcProvider.TaskId;
                    Provider.DataAreaCode = fdcProvider.DataAreaCode;
                    Provider.MasterKeys = fdcProvider.MasterKeys;
                    Provider.FormId = fdcProvider.FormId;

                    // When the first version id is -10000, that entry marks inclusion of the
                    // current data. CurrentVersionId is set to -10000, and every later check of
                    // containCurrentVersion and CurrentVersionId depends on it being non-empty.
                    // When VersionIds is null this split throws.
                    if (Provider.VersionIds.Split(new char[] { ',' })[0] == "-10000")
                    {
                        Provider.CurrentVersionId = Provider.VersionIds.Split(new char[] { ',' })[0];
                    }

                    IRunTimeViewController runTimeViewController = 
                        ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                    // Provider.FormId must be an integer string here, or int.Parse throws.
                    IList<DataRegionDefine> regionDefines = runTimeViewController.GetAllRegionsInForm(int.Parse(Provider.FormId));

                    int fixCount = 0;
                    int floatCount = 0;

                    foreach (DataRegionDefine regionDefine in regionDefines)
                    {
                        // Regions of kind DATA_REGION_SIMPLE_GRID count as fixed, and every other
                        // kind counts as float.
                        if (regionDefine.RegionKind == DataRegionKind.DATA_REGION_SIMPLE_GRID)
                        {
                            fixCount = ++fixCount;
                        }
                        else
                        {
                            floatCount = ++floatCount;
                        }
                    }

                    // Only fixed regions select the fixed tab (index 0) and fixed comparison. Only
                    // float regions, or both kinds, select the float tab (index 1) and float
                    // comparison. RegionKind also records BothRegion for the mixed case. If the
                    // form has no regions, none of the three branches runs, and CompareType stays
                    // unset.
                    if (fixCount > 0 && floatCount == 0)
                    {
                        Provider.RegionKind = "FixedRegion";
                        this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 0;
                        Provider.CompareType = "FixedRegion";
                    }
                    else if (fixCount == 0 && floatCount > 0)
                    {
                        Provider.RegionKind = "FloatRegion";
                        this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 1;
                        Provider.CompareType = "FloatRegion";
                    }
                    else if (fixCount > 0 && floatCount > 0)
                    {
                        Provider.RegionKind = "BothRegion";
                        this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 1;
                        Provider.CompareType = "FloatRegion";
                    }

                    // The version count includes the -10000 marker. For example, "-10000,12,15"
                    // gives 3 with containCurrentVersion true, while "12,15" gives 2 with it
                    // false. If CompareType stayed unset, the data source and both loaders take
                    // their float branches, because they test only for FixedRegion.
                    int compareCount = Provider.VersionIds.Split(new char[] { ',' }).Length;
                    
                    bool containCurrentVersion = !string.IsNullOrEmpty(Provider.CurrentVersionId);

                    // The data source must be replaced before loading so its attribute answers
                    // match the column layout that LoadGridData is about to produce.
                    GridDataSource = new FieldDataCompareGridDataSource(compareCount, containCurrentVersion, Provider.CompareType);

                    // LoadForm builds the layout through LoadGridData and LoadData fills rows
                    // through LoadFormData. Layout comes first because row keys target the columns
                    // it defines.
                    LoadForm();
                    LoadData();
                }
                   

                // Handlers are registered on every request, not only the first, so messages raised
                // during a postback reach this model.
                Register<FieldDataCompareWebTabMsg>(OnWebTabClick);
                Register<FormSelectChangeMsg>(OnFormSelectChange);
                Register<ReloadFieldDataMsg>(OnReloadFieldData);
                Register<UnitChangeMsg>(OnUnitChange);
            }

            /// <summary>
            /// A unit change keeps the layout and mode. It rebuilds the data source and reloads
            /// rows, so LoadFormData picks up the user's current amount-conversion profile.
            /// </summary>
            private void OnUnitChange(object sender, UnitChangeMsg msg)
            {
                this._unitChange = true;

                int compareCount = Provider.VersionIds.Split(new char[] { ',' }).Length;
                bool containCurrentVersion = !string.IsNullOrEmpty(Provider.CurrentVersionId);

                GridDataSource = new FieldDataCompareGridDataSource(compareCount, containCurrentVersion, Provider.CompareType);
                    
                LoadData();
            }

            /// <summary>
            /// Reloads only the data, with the same mode and layout, after a fresh data source is
            /// built from the provider.
            /// </summary>
            private void OnReloadFieldData(object sender, ReloadFieldDataMsg msg)
            {
                int compareCount = Provider.VersionIds.Split(new char[] { ',' }).Length;
                bool containCurrentVersion = !string.IsNullOrEmpty(Provider.CurrentVersionId);

                GridDataSource = new FieldDataCompareGridDataSource(compareCount, containCurrentVersion, Provider.CompareType);

                LoadData();
            }

            /// <summary>
            /// Switches the comparison to another form. It recounts that form's regions with the
            /// same rules as OnLoad, updates RegionKind and the tab selection, and rebuilds the
            /// layout only when the chosen mode differs from the previous one.
            /// </summary>
            private void OnFormSelectChange(object sender, FormSelectChangeMsg msg)
            {
                IRunTimeViewController runTimeViewController =
                    ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                IList<DataRegionDefine> regionDefines = runTimeViewController.GetAllRegionsInForm(msg.FormId);

                int fixCount = 0;
                int floatCount = 0;

                foreach (DataRegionDefine regionDefine in regionDefines)
                {
                    if (regionDefine.RegionKind == DataRegionKind.DATA_REGION_SIMPLE_GRID)
                    {
                        fixCount = ++fixCount;
                    }
                    else
                    {
                        floatCount = ++floatCount;
                    }
                }

                bool loadForm = false;

                string compareType = string.Empty;

                // Unlike OnLoad, a form with no regions leaves compareType as the empty string.
                // That differs from any prior mode, so CompareType becomes empty and the layout is
                // rebuilt in its float shape.
                if (fixCount > 0 && floatCount == 0)
                {
                    Provider.RegionKind = "FixedRegion";
                    this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 0;
                    compareType = "FixedRegion";
                }
                else if (fixCount == 0 && floatCount > 0)
                {
                    Provider.RegionKind = "FloatRegion";
                    this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 1;
                    compareType = "FloatRegion";
                }
                else if (fixCount > 0 && floatCount > 0)
                {
                    Provider.RegionKind = "BothRegion";
                    this.Domain.FindModel<WebTab>().Provider.SelectedIndex = 1;
                    compareType = "FloatRegion";
                }

                // For example, moving from a fixed-only form to a mixed form changes CompareType
                // from FixedRegion to FloatRegion and forces LoadForm. Moving between two float
                // forms reloads data only.
                if (compareType != Provider.CompareType)
                {
                    Provider.CompareType = compareType;
                    loadForm = true;
                }

                // The new form id is written to both providers. Later handlers and LoadFormData
                // read Provider.FormId, and the parameter model keeps the same value.
                IFieldDataCompareProvider fdcProvider = ((WebForm<IFieldDataCompareProvider>)this.Domain["FieldDataCompareModel"]).Provider;
                fdcProvider.FormId = msg.FormId.ToString();
                Provider.FormId = msg.FormId.ToString();

                int compareCount = Provider.VersionIds.Split(new char[] { ',' }).Length;
                bool containCurrentVersion = !string.IsNullOrEmpty(Provider.CurrentVersionId);

                GridDataSource = new FieldDataCompareGridDataSource(compareCount, containCurrentVersion, Provider.CompareType);

                // LoadForm runs before LoadData because the new mode changes the column count and
                // headers that the rows fill.
                if (loadForm)
                    LoadForm();

                LoadData();
            }

            /// <summary>
            /// Applies the tab the user clicked. The mode always changes the column set, so the
            /// layout is always rebuilt before the data.
            /// </summary>
            private void OnWebTabClick(object sender, FieldDataCompareWebTabMsg msg)
            {
                Provider.CompareType = msg.TabItemName;
                int compareCount = Provider.VersionIds.Split(new char[] { ',' }).Length;
                bool containCurrentVersion = !string.IsNullOrEmpty(Provider.CurrentVersionId);

                GridDataSource = new FieldDataCompareGridDataSource(compareCount, containCurrentVersion, msg.TabItemName);
                
                LoadForm();
                LoadData();
            }

            public void LoadFloatRegIncrmt()
            { }

            #region LoadForm

            /// <summary>
            /// Loads the layout under the generated FormId below, not under the provider's form id.
            /// </summary>
            public void LoadForm()
            {
                LoadForm(FormId); 
            }

            /// <summary>
            /// A generated id used for this grid's layout. It is created lazily from a new GUID's
            /// hash, made non-negative, and then reused while the stored value is non-zero. It is
            /// unrelated to Provider.FormId, which identifies the form definition being compared.
            /// </summary>
            public override int FormId
            {
                get
                {
                    if (_formId == 0)
                    {
                        _formId = Math.Abs(Guid.NewGuid().GetHashCode());
                    }

                    return _formId;
                }
            }

            /// <summary>
            /// Looks up a stored version's definition through the multi-version service. Callers
            /// use its VersionTitle for column headers and summary lines, so an unknown id that
            /// yields null would throw there.
            /// </summary>
            private DataVersionDefine GetDataVersionById(int dataVersionId)
            {
                IDataMultiVerServices dmvServices = DataMultiVerFactory.GetDataMultiVerServiceInstance();
                return dmvServices.GetDataVersionDefine(dataVersionId);
            }

            /// <summary>
            /// Builds the amount conversion for the current user. It returns null when the form's
            /// measure unit is not allowed for conversion or the user has no profile. Callers then
            /// skip conversion.
            /// </summary>
            private AmountConversionInfo GetAmountConversionInfo(FormDefine formDefine)
            {   
                MeasureConvertProfileDefine measureConvertProfileDefine = 
                    MeasureConvertProfileManager.QueryProfile(GetUserId(Context));

                if (!AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit) || measureConvertProfileDefine == null)
                {
                    return null;
                }

                // The divisor is either the profile's explicit Divisor, when ConvertByDivisor is
                // set, or one derived from the profile's unit title relative to the form's measure
                // unit.
                double divisor = measureConvertProfileDefine.ConvertByDivisor
                    ? measureConvertProfileDefine.Divisor
                    : AmountUnitManager.GetDivisorByTitle(measureConvertProfileDefine.UnitTitle, formDefine.MeasureUnit);

                // Results are rounded to the profile's FractionDigits and labelled with its
                // UnitTitle.
                return AmountConversionInfo.NewForRound(
                    divisor, measureConvertProfileDefine.FractionDigits, measureConvertProfileDefine.UnitTitle);
            }

            /// <summary>
            /// Reads the user id from the ROL context attached to the request context.
            /// </summary>
            private static int GetUserId(CaltaFen.Nep.IContext context)
            {
                CaltaFen.Framework.ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
                return rolContext.UserID;
            }

            /// <summary>
            /// Builds a data query for the whole region that contains dataLinkDefine, against the
            /// requested data area, task and master keys. It fills the caller's dictionaries with
            /// each link's column index and caption-lookup index. The dictionaries are not cleared,
            /// and Dictionary.Add throws on a repeated link id.
            /// </summary>
            private IDataQuery GetRegionQuery(IRunTimeViewController runTimeViewController, FormDefine formDefine,
                DataLinkDefine dataLinkDefine, ref Dictionary<int, int> dataLinkIndex, ref Dictionary<int, int> captionLookupColumn,
                ref AmountConversionInfo amountConversionInfo)
            {
                IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(this.Context);
                dataQuery.DataAreaCode = this.Provider.DataAreaCode;
                // TaskId must parse as an integer, or the query is never built.
                dataQuery.DefaultTaskId = int.Parse(this.Provider.TaskId);

                NameValueSet setKeyValues = new NameValueSet();
                // The decoded master-key text is parsed into a name/value set, which is the key of
                // the record being compared.
                setKeyValues.ParseString(Provider.MasterKeys);

                dataQuery.MasterKeys = setKeyValues;

                // The conversion is returned through ref, so the caller holds the conversion of
                // the last region queried.
                amountConversionInfo = GetAmountConversionInfo(formDefine);

                if (amountConversionInfo != null)
                {
                    dataQuery.AddAmountConversionInfo(amountConversionInfo);
                }

                // 增加到query
                foreach (DataLinkDefine _dataLinkDefine in runTimeViewController.GetAllLinksInRegion(dataLinkDefine.DataRegionID))
                {
                    // Every link of the region becomes a query column, so the row returned later
                    // carries field-level information, such as write permission, for each of them.
                    int columnIndex = dataQuery.AddColumn(_dataLinkDefine);
                    dataLinkIndex.Add(_dataLinkDefine.ID, columnIndex);

                    // Links backed by a selector view also get a caption column, so key values can
                    // be shown with their captions.
                    if (_dataLinkDefine.SelectorViewID > 0)
                    {
                        int queryIndex = dataQuery.AddCaptionLookupColumn(_dataLinkDefine, _dataLinkDefine.SelectorViewID);
                        captionLookupColumn.Add(_dataLinkDefine.ID, queryIndex);
                    }
                }

                return dataQuery;
            }

            /// <summary>
            /// Converts one stored value with the amount conversion and returns it in the display
            /// form the data row produces. It works by writing into dataRow and reading back, so it
            /// overwrites that row's value for the link.
            /// </summary>
            private string AmountConvert(IDataRow dataRow, DataLinkDefine dataLinkDefine, AmountConversionInfo amountConversionInfo, FieldType fieldType, string originalData)
            {
                // Empty or null input is returned unchanged, so blanks never reach the numeric
                // parsers.
                if (string.IsNullOrEmpty(originalData))
                    return originalData;

                string str = originalData;
                IDataVisitor<AbstractData, AmountConversionInfo> amountConversionVisitor = AmountConversionDataVisitor.Instance();
                AbstractData abstractData;
                // Integers, floats and currency are parsed with the current culture and passed
                // through the conversion visitor. For example, with a divisor of 10000 a currency
                // value of 1250000 would be converted before formatting.
                switch (fieldType)
                {
                    case FieldType.FIELD_TYPE_INTEGER:
                        abstractData = amountConversionVisitor.OnInt(int.Parse(originalData), amountConversionInfo);
                        dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                        str = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                        break;
                    case FieldType.FIELD_TYPE_FLOAT:
                        abstractData = amountConversionVisitor.OnFloat(double.Parse(originalData), amountConversionInfo);
                        dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                        str = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                        break;
                    case FieldType.FIELD_TYPE_CURRENCY:
                        abstractData = amountConversionVisitor.OnCurrency(decimal.Parse(originalData), amountConversionInfo);
                        dataRow.SetAsString(dataLinkDefine, abstractData.AsString);
                        str = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                        break;
                    // Non-numeric types are not converted but still go through the row for its
                    // formatting.
                    default:
                        dataRow.SetAsString(dataLinkDefine, str);
                        str = dataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                        break;
                }

                return str;
            }
            #endregion

            #region 被继承方法实现
            /// <summary>
            /// Builds the column layout only. Row 1 holds the headers, row 2 is the template row
            /// for float region 00 that LoadFormData's rows expand, and the top two rows are
            /// locked. Column 0 is left as default.
            /// </summary>
            public override GridData LoadGridData()
            {
                com.miletra.grid.GridData gridData = new com.miletra.grid.GridData();

                // Fixed comparison: column 1 is the sequence number, 2 the form, 3 the field code,
                // 4 the field title, and columns from 5 hold one value per compared version.
                if (this.Provider.CompareType == "FixedRegion")
                {
                    int compareCount = this.Provider.VersionIds.Split(new char[] { ',' }).Length;

                    string[] versionIds = this.Provider.VersionIds.Split(new char[] { ',' });

                    string[] firstRowValues = { "", "", "表单", "指标", "指称名称" };

                    // RowCount 3 covers header row 1, template row 2 and row 3, which the data
                    // source maps to region 01.
                    gridData.RowCount = 3;

                    // Two versions get an extra difference column. For example, 2 versions give 8
                    // columns (5 and 6 for versions, 7 for the difference), while 3 versions also
                    // give 8 (5 to 7 for versions, no difference).
                    if (compareCount == 2)
                    {
                        gridData.ColCount = 8;
                    }
                    else
                    {
                        gridData.ColCount = 5 + compareCount;
                    }

                    // Row heights and column widths are set for the header row and the descriptive
                    // columns. Version columns keep the default width.
                    gridData.LockTopRow = 2;
                    gridData.setRowHeights(0, 20);
                    gridData.setColWidths(1, 20);
                    gridData.setColWidths(2, 200);
                    gridData.setColWidths(4, 300);

                    // Columns 1 to 4 get a read-only header cell and a template data cell. Every
                    // column from 5 is handled inside the else branch, which itself loops over all
                    // version columns.
                    for (int i = 1; i < gridData.ColCount; i++)
                    {
                        if (i < 5)
                        {
                            com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(i, 1);

                            firstRowCell.FontColor = HtmlColor.Parse("#000000");
                            firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                            firstRowCell.HorzAlign = 3;
                            firstRowCell.CanInput = false;
                            firstRowCell.CanRead = true;
                            firstRowCell.CanModify = false;
                            firstRowCell.CanWrite = false;

                            // Only indexes 2 to 4 of firstRowValues are shown. Index 1, the
                            // sequence column, has no header text.
                            if (i > 1)
                                firstRowCell.ShowText = firstRowValues[i];

                            gridData.setCell(i, 1, firstRowCell);

                            com.miletra.grid.GridCell cell = gridData.getCellEx(i, 2);

                            cell.FontColor = HtmlColor.Parse("#000000");
                            cell.HorzAlign = 1;
                            cell.CanInput = true;
                            cell.CanRead = true;
                            cell.CanModify = false;
                            cell.CanWrite = false;
                            cell.DataType = 1;

                            // The sequence column uses a different alignment from the other
                            // descriptive columns.
                            if (i == 1)
                            {
                                cell.HorzAlign = 3;
                            }

                            if (i != 4)
                            {
                                cell.FitFontSize = true;
                            }

                            // The field-title column wraps instead of shrinking its font, since
                            // titles can be long.
                            if (i == 4)
                            {
                                cell.WrapLine = true;
                            }

                            gridData.setCell(i, 2, cell);
                        }
                        else
                        {
                            // 比较两个版本
                            if (compareCount == 2)
                            {
                                // Column 5 is labelled as current data when the current version is
                                // included. Column 7 is labelled as the difference. The other
                                // version columns take their titles from the stored versions.
                                for (int m = 5; m < 8; m++)
                                {
                                    // 当前版本作为对比版
                                    if (m == 5 && !string.IsNullOrEmpty(this.Provider.CurrentVersionId))
                                    {
                                        com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(m, 1);

                                        firstRowCell.FontColor = HtmlColor.Parse("#000000");
                                        firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                                        firstRowCell.HorzAlign = 3;
                                        firstRowCell.CanInput = false;
                                        firstRowCell.CanRead = true;
                                        firstRowCell.CanModify = false;
                                        firstRowCell.CanWrite = false;
                                        firstRowCell.ShowText = "当前数据";

                                        gridData.setCell(m, 1, firstRowCell);

                                        com.miletra.grid.GridCell cell = gridData.getCellEx(m, 2);

                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.HorzAlign = 2;
                                        cell.CanInput = true;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.DataType = 1;
                                        cell.FitFontSize = true;

                                        gridData.setCell(m, 2, cell);
                                    }
                                    else
                                    {
                                        com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(m, 1);

                                        firstRowCell.FontColor = HtmlColor.Parse("#000000");
                                        firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                                        firstRowCell.HorzAlign = 3;
                                        firstRowCell.CanInput = false;
                                        firstRowCell.CanRead = true;
                                        firstRowCell.CanModify = false;
                                        firstRowCell.CanWrite = false;

                                        if (m == 7)
                                        {
                                            firstRowCell.ShowText = "差额";
                                        }
                                        else
                                        {
                                            // versionIds still includes -10000 at index 0 when
                                            // current data is compared, so column m maps to
                                            // versionIds[m - 5] in both cases. For example, with
                                            // "-10000,12,15", column 6 shows version 12's title.
                                            // Column 5 never reaches this line in that case.
                                            firstRowCell.ShowText = GetDataVersionById(int.Parse(versionIds[m - 5])).VersionTitle;
                                        }
                                        
                                        gridData.setCell(m, 1, firstRowCell);


                                        com.miletra.grid.GridCell cell = gridData.getCellEx(m, 2);

                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.HorzAlign = 2;
                                        cell.CanInput = true;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.DataType = 1;
                                        cell.FitFontSize = true;

                                        gridData.setCell(m, 2, cell);
                                    }
                                }
                            }
                            // 比较多个版本
                            else
                            {
                                // Three or more versions: one column per entry of VersionIds from
                                // column 5 on, without a difference column.
                                for (int m = 5; m < gridData.ColCount; m++)
                                {
                                    // 当前版本作为对比版
                                    if (m == 5 && !string.IsNullOrEmpty(this.Provider.CurrentVersionId))
                                    {
                                        com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(m, 1);

                                        firstRowCell.FontColor = HtmlColor.Parse("#000000");
                                        firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                                        firstRowCell.HorzAlign = 3;
                                        firstRowCell.CanInput = false;
                                        firstRowCell.CanRead = true;
                                        firstRowCell.CanModify = false;
                                        firstRowCell.CanWrite = false;
                                        firstRowCell.ShowText = "当前数据";

                                        gridData.setCell(m, 1, firstRowCell);

                                        com.miletra.grid.GridCell cell = gridData.getCellEx(m, 2);

                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.HorzAlign = 2;
                                        cell.CanInput = true;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.DataType = 1;
                                        cell.FitFontSize = true;

                                        gridData.setCell(m, 2, cell);
                                    }
                                    else
                                    {
                                        com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(m, 1);

                                        firstRowCell.FontColor = HtmlColor.Parse("#000000");
                                        firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                                        firstRowCell.HorzAlign = 3;
                                        firstRowCell.CanInput = false;
                                        firstRowCell.CanRead = true;
                                        firstRowCell.CanModify = false;
                                        firstRowCell.CanWrite = false;
                                        // The same mapping as the two-version case: column m shows
                                        // the title of versionIds[m - 5].
                                        firstRowCell.ShowText = GetDataVersionById(int.Parse(versionIds[m - 5])).VersionTitle;
                                        gridData.setCell(m, 1, firstRowCell);


                                        com.miletra.grid.GridCell cell = gridData.getCellEx(m, 2);

                                        cell.FontColor = HtmlColor.Parse("#000000");
                                        cell.HorzAlign = 2;
                                        cell.CanInput = true;
                                        cell.CanRead = true;
                                        cell.CanModify = false;
                                        cell.CanWrite = false;
                                        cell.DataType = 1;
                                        cell.FitFontSize = true;

                                        gridData.setCell(m, 2, cell);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Float comparison: a fixed five-column layout with sequence, form,
                    // float-region title and a wide, wrapping result column that holds the HTML
                    // summary built in LoadFormData.
                    string[] firstRowValues = { "", "", "表单", "浮动区域名称", "比较结果" };

                    gridData.RowCount = 3;
                    gridData.ColCount = 5;

                    gridData.LockTopRow = 2;
                    gridData.setRowHeights(0, 20);
                    gridData.setColWidths(1, 20);
                    gridData.setColWidths(2, 200);
                    gridData.setColWidths(3, 200);
                    gridData.setColWidths(4, 600);

                    // Every column gets the same header and template styling as the descriptive
                    // columns of the fixed layout.
                    for (int i = 1; i < gridData.ColCount; i++)
                    {
                        com.miletra.grid.GridCell firstRowCell = gridData.getCellEx(i, 1);

                        firstRowCell.FontColor = HtmlColor.Parse("#000000");
                        firstRowCell.BackColor = HtmlColor.Parse("buttonface");
                        firstRowCell.HorzAlign = 3;
                        firstRowCell.CanInput = false;
                        firstRowCell.CanRead = true;
                        firstRowCell.CanModify = false;
                        firstRowCell.CanWrite = false;

                        if (i > 1)
                            firstRowCell.ShowText = firstRowValues[i];

                        gridData.setCell(i, 1, firstRowCell);

                        com.miletra.grid.GridCell cell = gridData.getCellEx(i, 2);

                        cell.FontColor = HtmlColor.Parse("#000000");
                        cell.HorzAlign = 1;
                        cell.CanInput = true;
                        cell.CanRead = true;
                        cell.CanModify = false;
                        cell.CanWrite = false;
                        cell.DataType = 1;

                        if (i == 1)
                        {
                            cell.HorzAlign = 3;
                        }

                        if (i != 4)
                        {
                            cell.FitFontSize = true;
                        }

                        if (i == 4)
                        {
                            cell.WrapLine = true;
                        }

                        gridData.setCell(i, 2, cell);
                    }
                }

                return gridData;
            }

            /// <summary>
            /// Produces the grid rows as entries of float region 00. Fixed mode adds one row per
            /// differing field with its value in each version. Float mode adds one row per float
            /// region with per-version counts of inserted, deleted and modified rows.
            /// </summary>
            protected override FormData LoadFormData()
            {
                FormData returnForm = new FormData();
                // Region key 00 matches the id that FieldDataCompareGridDataSource returns for
                // template row 2.
                FormDataFload formDataFload = (FormDataFload)returnForm.Fload;

                FormDataFloadRegion floatRegion = (FormDataFloadRegion)formDataFload["00"];

                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                IDataDefinitionsRuntimeController dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                IQueryParaController queryParaController = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
                IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

                // 鉴权访问器
                IRunTimeViewCtlWithAuthority fmlViewRuntimeController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);

                // 获取表单定义
                FormDefine formDefine = fmlViewRuntimeController.QueryFormById(int.Parse(this.Provider.FormId));

                // 辅助表字典 key为数据链接ID
                Dictionary<int, IEntityTable> dicEntityTables = new Dictionary<int, IEntityTable>();
                // Loads, once per form, the entity table behind every selector-backed link, keyed
                // by link id. Authority row filtering and the entity view's own filter are both
                // turned off, so stored keys can be matched to captions.
                IList<DataLinkDefine> allDataLinkDefine = runTimeViewController.GetAllLinksInForm(int.Parse(Provider.FormId));

                foreach (DataLinkDefine dataLinkDefine in allDataLinkDefine)
                {
                    if (dataLinkDefine.SelectorViewID > 0)
                    {
                        IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(this.Context);
                        entityQuery.EntityView = entityViewRuntimeController.QueryEntityView(dataLinkDefine.SelectorViewID);
                        entityQuery.FilterRowByAuthority = false;
                        entityQuery.DataAreaCode = Provider.DataAreaCode;
                        entityQuery.LoadMode = EntityLoadMode.EL_WITHOUT_USE_ENTITY_VIEW_FILTER;

                        IEntityTable entityTable = entityQuery.ExecuteReader(this.Context);

                        dicEntityTables.Add(dataLinkDefine.ID, entityTable);
                    }
                }

                // 浮动列数据
                string strAsVersionIds = this.Provider.VersionIds;

                // 比较版本数
                int compareCount = strAsVersionIds.Split(new char[] { ',' }).Length;

                // 比较版本
                string strVersionIds = Provider.VersionIds;

                // The -10000 marker and its comma are stripped to get the real version ids.
                // "-10000," is 7 characters, so "-10000,12,15" becomes "12,15". A lone "-10000"
                // becomes empty, and asVerIds then has no entries.
                if (Provider.VersionIds.Split(new char[] { ',' })[0] == "-10000")
                {
                    strVersionIds = this.Provider.VersionIds.Length > 7 ? this.Provider.VersionIds.Substring(7) : string.Empty;
                }

                // Empty entries are dropped, and every remaining entry must be an integer, or
                // int.Parse throws.
                string[] strVerIds = strVersionIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                int[] asVerIds = new int[strVerIds.Length];

                for (int i = 0; i < strVerIds.Length; i++)
                {
                    asVerIds[i] = int.Parse(strVerIds[i]);
                }

                // From here compareCount still counts the marker, while asVerIds lists only stored
                // versions. The branches below offset their indexes by that difference.
                IDataMultiVerServices dataMultiVerServices = DataMultiVerFactory.GetDataMultiVerServiceInstance();

                // Any exception while building fixed rows is caught below. Rows added before the
                // failure stay in the result.
                if (this.Provider.CompareType == "FixedRegion")
                {
                    try
                    {
                        IDataTable dataTable = null;

                        int dataRegionId = 0;

                        Dictionary<int, int> dataLinkIndex = new Dictionary<int, int>();
                        Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();

                        // 格式化输出
                        AmountConversionInfo amountConversionInfo = null;

                        // 每个指列的差异(差异相对于当前数据)
                        List<FixedDataDiffDefine> diffList = dataMultiVerServices.GetFixedDiffFromCurrDataVersion(
                            this.Context, asVerIds, int.Parse(this.Provider.FormId), !string.IsNullOrEmpty(this.Provider.CurrentVersionId));

                        // diffList holds the differing fields of the form. Each entry carries a
                        // link id and a map from version id to that version's stored value.
                        for (int i = 0; i < diffList.Count; i++)
                        {
                            DataLinkDefine dataLinkDefine = runTimeViewController.QueryDataLinkDefine(diffList[i].DataLinkId);
                            // The link's LinkExpression is parsed as the id of its field
                            // definition, which supplies code, title, type and nullability.
                            FieldDefine fieldDefine = dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(dataLinkDefine.LinkExpression));
                            
                            // A new query runs only when the region changes between consecutive
                            // entries. Entries of one region share the same table and current row,
                            // and the dictionaries filled by GetRegionQuery accumulate across
                            // regions.
                            if (dataRegionId != dataLinkDefine.DataRegionID)
                            {
                                dataRegionId = dataLinkDefine.DataRegionID;
                                IDataQuery dataQuery = GetRegionQuery(runTimeViewController, formDefine, dataLinkDefine, ref dataLinkIndex, ref captionLookupColumn, ref amountConversionInfo);//重新加载一个新的DataQuery
                                
                                dataTable = dataQuery.ExecuteQuery(this.Context);

                                // A null table skips only this entry. dataRegionId has already
                                // been updated.
                                if (dataTable == null)
                                {
                                    continue;
                                }

                                // 没有数据
                                if (dataTable.Count < 1)
                                {
                                    // With no stored row for the master keys, an empty row keyed
                                    // by them is appended, so dataTable[0] exists as the current
                                    // row and as a formatter.
                                    NameValueSet setKeyValues = new NameValueSet();
                                    setKeyValues.ParseString(Provider.MasterKeys);

                                    // 需要添加主数据行
                                    dataTable.AppendRow(setKeyValues.ToDimValueSet());
                                }
                            }

                            // 当前数据
                            IDataRow currDataRow = dataTable[0];
                            // The current value is read before any formatting call writes into
                            // currDataRow, so the later SetAsString calls do not change it.
                            string strCurrDataValue = currDataRow.GetAsString(dataLinkDefine);
                            bool isHasEntity = dicEntityTables.ContainsKey(dataLinkDefine.ID);

                            // 是否可编辑
                            bool canWrite = currDataRow.FieldsInfo.GetCanWrite(dataLinkIndex[dataLinkDefine.ID], true);

                            // The row key is the data link id. Columns 1 to 4 are the sequence
                            // number (starting at 1), [code]title of the form, field code and
                            // field title.
                            FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData();
                            floadRegionData.Key = diffList[i].DataLinkId.ToString();
                            floadRegionData["1"].Value = (i + 1).ToString();
                            floadRegionData["2"].Value = "[" + formDefine.Code + "]" + formDefine.Title;
                            floadRegionData["3"].Value = fieldDefine.Code;
                            floadRegionData["4"].Value = fieldDefine.Title;

                            // 考虑只比较两个版本
                            if (compareCount == 2)
                            {
                                // With two entries in VersionIds, column 5 is the first side and
                                // column 6 the second. Without the current marker these are
                                // asVerIds[0] and asVerIds[1]. With it, the first side is the
                                // current row's value and the second is asVerIds[0]. Versions
                                // missing from DiffData leave the value null.
                                string originalFirstValue = string.Empty;
                                string originalSecondValue = string.Empty;

                                if (string.IsNullOrEmpty(this.Provider.CurrentVersionId))
                                {
                                    diffList[i].DiffData.TryGetValue(asVerIds[0], out originalFirstValue);
                                    diffList[i].DiffData.TryGetValue(asVerIds[1], out originalSecondValue);
                                }
                                else
                                {
                                    originalFirstValue = strCurrDataValue;

                                    diffList[i].DiffData.TryGetValue(asVerIds[0], out originalSecondValue);
                                }

                                // Selector-backed values are shown as captions. An empty key is
                                // shown as is, and a key not found in the entity table leaves the
                                // column unset.
                                if (isHasEntity)
                                {
                                    if (!string.IsNullOrEmpty(originalFirstValue))
                                    {
                                        IDataRow entityRow = dicEntityTables[dataLinkDefine.ID].FindByEntityKey(originalFirstValue);

                                        if (entityRow != null)
                                        {
                                            floadRegionData["5"].Value = entityRow.RowCaption;
                                        }
                                    }
                                    else
                                    {
                                        floadRegionData["5"].Value = originalFirstValue;
                                    }

                                    if (!string.IsNullOrEmpty(originalSecondValue))
                                    {
                                        IDataRow entityRow = dicEntityTables[dataLinkDefine.ID].FindByEntityKey(originalSecondValue);

                                        if (entityRow != null)
                                        {
                                            floadRegionData["6"].Value = entityRow.RowCaption;
                                        }
                                    }
                                    else
                                    {
                                        floadRegionData["6"].Value = originalSecondValue;
                                    }
                                }
                                else if (canWrite) // 形成可编辑格式
                                {
                                    // Writable fields are formatted through the current row. A
                                    // non-nullable field with no value stays blank instead of
                                    // being formatted.
                                    if (!fieldDefine.Nullable && string.IsNullOrEmpty(originalFirstValue))
                                    {
                                        floadRegionData["5"].Value = originalFirstValue;
                                    }
                                    else if (amountConversionInfo != null && string.IsNullOrEmpty(this.Provider.CurrentVersionId))
                                    {
                                        // The first side is amount-converted only when it comes
                                        // from a stored version. With current data compared, it
                                        // takes the plain formatting path below.
                                        floadRegionData["5"].Value = AmountConvert(currDataRow, dataLinkDefine, amountConversionInfo, fieldDefine.Type, originalFirstValue);
                                    }
                                    else
                                    {
                                        currDataRow.SetAsString(dataLinkDefine, originalFirstValue);
                                        floadRegionData["5"].Value = currDataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                                    }

                                    if (!fieldDefine.Nullable && string.IsNullOrEmpty(originalSecondValue))
                                    {
                                        floadRegionData["6"].Value = originalSecondValue;
                                    }
                                    else if (amountConversionInfo != null)
                                    {
                                        // The second side always comes from a stored version, so
                                        // it is converted whenever a conversion exists.
                                        floadRegionData["6"].Value = AmountConvert(currDataRow, dataLinkDefine, amountConversionInfo, fieldDefine.Type, originalSecondValue);
                                    }
                                    else
                                    {
                                        currDataRow.SetAsString(dataLinkDefine, originalSecondValue);
                                        floadRegionData["6"].Value = currDataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                                    }
                                }
                                else
                                {
                                    // Read-only fields show the stored strings without formatting.
                                    floadRegionData["5"].Value = originalFirstValue;
                                    floadRegionData["6"].Value = originalSecondValue;
                                }

                                // The difference column is filled for numeric field types only.
                                // Blank sides count as 0.
                                if (fieldDefine.Type == FieldType.FIELD_TYPE_CURRENCY || fieldDefine.Type == FieldType.FIELD_TYPE_FLOAT ||
                                   fieldDefine.Type == FieldType.FIELD_TYPE_INTEGER)
                                {
                                    string v1 = string.IsNullOrEmpty(floadRegionData["5"].Value) ? "0" : floadRegionData["5"].Value;
                                    string v2 = string.IsNullOrEmpty(floadRegionData["6"].Value) ? "0" : floadRegionData["6"].Value;

                                    // The difference is taken from the displayed strings and is an
                                    // absolute value. For example, 1200.50 and 1000 give 200.50,
                                    // and swapping the sides gives the same result, so the sign of
                                    // the change is not shown.
                                    string result = Math.Abs(decimal.Parse(v1) - decimal.Parse(v2)).ToString();

                                    // For writable fields the difference is passed through the
                                    // current row for the same display formatting as the values.
                                    if (canWrite)
                                    {
                                        if (!fieldDefine.Nullable && string.IsNullOrEmpty(result))
                                        {
                                            floadRegionData["7"].Value = result;
                                        }
                                        else
                                        {
                                            currDataRow.SetAsString(dataLinkDefine, result);
                                            floadRegionData["7"].Value = currDataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        floadRegionData["7"].Value = result;
                                    }
                                }
                            }
                            // 考虑比较多个版本
                            else if (compareCount > 2)
                            {
                                // More than two versions without current data: version j fills
                                // column j + 5. For example, "12,15,18" puts 12 in column 5, 15 in
                                // 6 and 18 in 7.
                                if (string.IsNullOrEmpty(this.Provider.CurrentVersionId))
                                {
                                    for (int j = 0; j < compareCount; j++)
                                    {
                                        string originalValue = string.Empty;
                                        diffList[i].DiffData.TryGetValue(asVerIds[j], out originalValue);

                                        if (isHasEntity)
                                        {
                                            IDataRow entityRow = dicEntityTables[dataLinkDefine.ID].FindByEntityKey(originalValue);

                                            if (entityRow != null)
                                            {
                                                // A caption is written only when the key is found.
                                                // Otherwise the column stays unset.
                                                floadRegionData[(j + 5).ToString()].Value = entityRow.RowCaption;
                                            }
                                        }
                                        else if (canWrite)
                                        {
                                            if (!fieldDefine.Nullable && string.IsNullOrEmpty(originalValue))
                                            {
                                                floadRegionData[(j + 5).ToString()].Value = originalValue;
                                            }
                                            else if (amountConversionInfo != null)
                                            {
                                                floadRegionData[(j + 5).ToString()].Value = AmountConvert(currDataRow, dataLinkDefine, amountConversionInfo, fieldDefine.Type, originalValue);
                                            }
                                            else
                                            {
                                                currDataRow.SetAsString(dataLinkDefine, originalValue);
                                                floadRegionData[(j + 5).ToString()].Value = currDataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            floadRegionData[(j + 5).ToString()].Value = originalValue;
                                        }
                                    }
                                }
                                else
                                {
                                    // More than two versions with current data: column 5 shows the
                                    // current value, as a caption for selector-backed fields and
                                    // otherwise unformatted.
                                    if (isHasEntity)
                                    {
                                        string originalCurrValue = strCurrDataValue;
                                        IDataRow entityRow = dicEntityTables[dataLinkDefine.ID].FindByEntityKey(originalCurrValue);

                                        if (entityRow != null)
                                        {
                                            floadRegionData["5"].Value = entityRow.RowCaption;
                                        }
                                    }
                                    else
                                    {
                                        floadRegionData["5"].Value = strCurrDataValue;
                                    }

                                    // The loop runs compareCount - 1 times because compareCount
                                    // counts the marker while asVerIds does not. For example,
                                    // "-10000,12,15" fills column 6 from 12 and column 7 from 15.
                                    // With a single entry in VersionIds, neither branch runs and
                                    // the row has only its descriptive columns.
                                    for (int j = 0; j < compareCount - 1; j++)
                                    {
                                        string originalValue = string.Empty;
                                        diffList[i].DiffData.TryGetValue(asVerIds[j], out originalValue);

                                        if (isHasEntity)
                                        {
                                            IDataRow entityRow = dicEntityTables[dataLinkDefine.ID].FindByEntityKey(originalValue);

                                            if (entityRow != null)
                                            {
                                                floadRegionData[(j + 6).ToString()].Value = entityRow.RowCaption;
                                            }
                                        }
                                        else if (canWrite)
                                        {
                                            if (!fieldDefine.Nullable && string.IsNullOrEmpty(originalValue))
                                            {
                                                floadRegionData[(j + 6).ToString()].Value = originalValue;
                                            }
                                            else if (amountConversionInfo != null)
                                            {
                                                floadRegionData[(j + 6).ToString()].Value = AmountConvert(currDataRow, dataLinkDefine, amountConversionInfo, fieldDefine.Type, originalValue);
                                            }
                                            else
                                            {
                                                currDataRow.SetAsString(dataLinkDefine, originalValue);
                                                floadRegionData[(j + 6).ToString()].Value = currDataRow.GetAsString(dataLinkDefine) ?? string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            floadRegionData[(j + 6).ToString()].Value = originalValue;
                                        }
                                    }
                                }
                            }

                            // Each field's row is added after all its version columns are set.
                            floatRegion.Add(floadRegionData);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is escaped for a JavaScript string and shown in a
                        // client alert titled as an error message, instead of failing the page.
                        this.Domain.AfterScript = "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '错误信息', null);";
                    }
                }
                else
                {
                    // Float comparison uses only the stored versions in asVerIds. Current data is
                    // not passed to this call.
                    List<FloatDataDiffDefine> fddList = dataMultiVerServices.GetFloatDiffFromCurrDataVersion(
                        asVerIds, int.Parse(this.Provider.FormId));

                    for (int i = 0; i < fddList.Count; i++)
                    {
                        // Column 3 shows the float region's title, looked up by the region id that
                        // also serves as the row key.
                        DataRegionDefine floatRegionDefine = queryParaController.getDataRegionDefineById(fddList[i].DataRegionId);

                        FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData();
                        floadRegionData.Key = fddList[i].DataRegionId.ToString();
                        floadRegionData["1"].Value = (i + 1).ToString();
                        floadRegionData["2"].Value = "[" + formDefine.Code + "]" + formDefine.Title;
                        floadRegionData["3"].Value = floatRegionDefine.Title;

                        // Counts the versions that have a difference entry for this region, to
                        // decide whether the closing note is needed.
                        int count = 0;

                        for (int j = 0; j < asVerIds.Length; j++)
                        {
                            Dictionary<string, int> data = new Dictionary<string, int>();

                            // The placeholder dictionary is replaced by TryGetValue, so a version
                            // absent from DiffData leaves data null and is skipped.
                            fddList[i].DiffData.TryGetValue(asVerIds[j], out data);

                            if (data != null)
                            {
                                count++;

                                int insertdRowCount;
                                int deletedRowCount;
                                int modifiedRowCount;
                                // Missing counters default to 0.
                                data.TryGetValue("InsertedCount", out insertdRowCount);
                                data.TryGetValue("DeletedCount", out deletedRowCount);
                                data.TryGetValue("ModifiedCount", out modifiedRowCount);

                                DataVersionDefine dataVersionDefine = GetDataVersionById(asVerIds[j]);

                                // Column 4 collects one HTML line per differing version, with its
                                // title and the inserted, deleted and modified row counts in bold,
                                // separated by line breaks.
                                floadRegionData["4"].Value += "版本【" + dataVersionDefine.VersionTitle + "】：增加了 <b>" + insertdRowCount + "</b> 条数据,删除了 <b>"
                                    + deletedRowCount + "</b> 条数据,修改了 <b>" + modifiedRowCount + "</b> 条数据。<br />";
                            }
                        }

                        // If some versions had no entry, a note is appended saying the other
                        // versions show no difference. For example, 3 versions with 2 entries give
                        // two lines and the note.
                        if (count != asVerIds.Length)
                        {
                            floadRegionData["4"].Value += "其它版本无差异。";
                        }

                        floatRegion.Add(floadRegionData);
                    }
                }

                return returnForm;
            }

            /// <summary>
            /// Saving is not supported for this view. Every cell in the layout is created with
            /// CanWrite false.
            /// </summary>
            protected override bool SaveFormData(FormData formData)
            {
                return false;
            }
            #endregion
        }

        /// <summary>
        /// Grid data source and attribute adapter created per reload with the version count, the
        /// current-data flag and the mode. It maps grid positions to region and link ids and adds
        /// attributes to cells according to the layout LoadGridData builds.
        /// </summary>
        public class FieldDataCompareGridDataSource : com.miletra.grid.IGridDataSource, com.miletra.grid.ITDAttributeAdapter
        {

            // 比较版本数量
            private readonly int _compareCount;

            // 是否包含当前版本
            private readonly bool _containCurrentVersion;

            // 比较方式
            private readonly string _compareType;

            // 核心数值数据默认不开启万分位处理
            private bool _isPermillage = false;

            public string GetRegionKind(com.miletra.grid.GridData gridData, int rowNum, int colNum)
            {
                return null;
            }

            /// <summary>
            /// The values are fixed for the life of the instance, which is why the grid model
            /// creates a new instance whenever the mode or form changes.
            /// </summary>
            public FieldDataCompareGridDataSource(int compareCount, bool containCurrentVersion, string compareType)
            {
                this._compareCount = compareCount;
                this._containCurrentVersion = containCurrentVersion;
                this._compareType = compareType;
            }

            public bool IsPermillage
            {
                get { return _isPermillage; }
                set { _isPermillage = value; }
            }

            /// <summary>
            /// Row 2 maps to region 00, the region LoadFormData fills. Row 3 maps to 01, and header
            /// row 1 has no region.
            /// </summary>
            public string GetRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
            {
                if (rowNum == 1)
                {
                    return null;
                }
                else if (rowNum == 2)
                {
                    return "00";
                }
                else if (rowNum == 3)
                {
                    return "01";
                }
                return null;
            }

            /// <summary>
            /// Below the header, each column's link id is its column number as text, matching the
            /// keys 1 to 7 used in the rows built by LoadFormData.
            /// </summary>
            public string GetDataLinkId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
            {
                if (rowNum > 1 && colNum > 0)
                {
                    return colNum.ToString();
                }

                return null;
            }

            /// <summary>
            /// Only column 0 of rows 2 and 3 names the float region, 00 and 01 respectively.
            /// </summary>
            public string GetFloadRegionId(com.miletra.grid.GridData gridData, int rowNum, int colNum)
            {
                if (rowNum == 2 && colNum == 0)
                {
                    return "00";
                }
                else if (rowNum == 3 && colNum == 0)
                {
                    return "01";
                }

                return null;
            }

            #region ITDAttributeAdapter 成员

            /// <summary>
            /// The attribute names this adapter answers for. Any other name gets null from
            /// GetAttrValue.
            /// </summary>
            public string[] AttributeNames
            {
                get
                {
                    return new string[] { "VersionFlag", "VersionData", "nE", "title" };
                }
            }

            public GridData LoadGridData()
            {
                return null;
            }

            /// <summary>
            /// Fixed mode tags version columns of data rows with VersionFlag and VersionData. Float
            /// mode marks the result column with nE and a title. All other cells get null.
            /// </summary>
            public string GetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName)
            {
                if (this._compareType == "FixedRegion")
                {
                    // Two versions: column 5 is flagged Current when current data is included and
                    // History otherwise, and column 6 is History. The difference column 7 gets no
                    // attributes.
                    if (this._compareCount == 2)
                    {
                        if (_containCurrentVersion)
                        {
                            if (rowNum > 1 && colNum == 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "Current";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                            else if (rowNum > 1 && colNum == 6)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                        }
                        else
                        {
                            if (rowNum > 1 && colNum == 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                            else if (rowNum > 1 && colNum == 6)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                        }
                    }
                    else if (this._compareCount > 2)
                    {
                        // More than two versions: column 5 follows the same current-data rule, and
                        // every column after it is History.
                        if (_containCurrentVersion)
                        {
                            if (rowNum > 1 && colNum == 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "Current";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                            else if (rowNum > 1 && colNum > 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                        }
                        else
                        {
                            if (rowNum > 1 && colNum == 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                            else if (rowNum > 1 && colNum > 5)
                            {
                                if (attrName == "VersionFlag")
                                {
                                    return "History";
                                }
                                else if (attrName == "VersionData")
                                {
                                    return "True";
                                }
                            }
                        }
                    }
                }

                // In float mode the result column 4 of data rows gets nE set to true and a tooltip
                // asking the user to double-click to see the region's incremental detail.
                if (this._compareType == "FloatRegion")
                {
                    if (rowNum > 1 && colNum == 4)
                    {
                        if (attrName == "nE")
                        {
                            return "true";
                        }
                        else if (attrName == "title")
                        {
                            return "请双击查看区域增量明细！";
                        }
                    }
                }

                return null;
            }

            public void SetAttrValue(com.miletra.grid.GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {
            }

            #endregion
        }
        #endregion
    }
}

/*
 * Turns the stored rows of one form's data regions into FormData for display, and writes edited
 * FormData back, for the run that RunInfo describes. GetRegData prepares a plain query and a
 * grouping query per region, adding multi-dimension options, measure conversion, sorting, totals,
 * paging and filters, and RegionQuery then fills either the fixed cells of a normal region or the
 * rows of a float region. SaveData writes fixed cells into one inserted or modified row and float
 * rows by their state, and DeleteFormData clears every region; both log one change message per
 * state code. Definitions are cached lazily until Reset, and RunInfo must be set before any member
 * reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using com.miletra.authority;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.SubSysAndSubjectManager;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// This class loads, saves and deletes one form's region data for a single run context,
    /// RunInfo. It caches definitions lazily and keeps a per-state change log.
    /// </summary>
    internal class FormEditorBaseHelper
    {
        #region Fields

        /// <summary>
        /// Chooses between the web path and the online path. It decides how titles are indented,
        /// where page settings are written, whether filters come from saved templates or from the
        /// filter box, how attachment cells are filled in fixed regions, and whether float keys are
        /// added as order columns.
        /// </summary>
        private readonly bool _isWebRequest;

        /// <summary>
        /// Both controllers are obtained once, when the helper is constructed, and serve every
        /// definition lookup that follows. The view controller supplies forms, regions and links;
        /// the data controller supplies field and table definitions.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Holds marker keys such as "formDefine" and "haveReadMeasureConvertProfile". The presence
        /// of a key, not the cached value, tells a property that its data was already read, so a
        /// null result is not queried again. Reset clears every marker.
        /// </summary>
        private Dictionary<string, bool> _fieldInitedDic = new Dictionary<string, bool>();

        /// <summary>
        /// Receives the page index and page size that Paging last applied to a query.
        /// </summary>
        private PageSetDef _pageSetInfo = new PageSetDef();
        /// <summary>
        /// Settings of the region being worked on, under the keys "PageSize", "Filter", "Totaling"
        /// and "Sort". GetRegData and GetRegTotalInfo both replace it with a fresh copy from
        /// GetDataInputProfile, and Total can remove its "Totaling" entry, so it reflects the
        /// region most recently read.
        /// </summary>
        private Dictionary<string, object> _datainputProfile = new Dictionary<string, object>();
        /// <summary>
        /// Change messages keyed by the integer value of a state code. LogState adds only the first
        /// message for each code, and GetDataModifyInfo hands out this same dictionary rather than
        /// a copy.
        /// </summary>
        private IDictionary<int, string> _dataModifyInfo = new Dictionary<int, string>();

        /// <summary>
        /// Backing fields of the lazily built properties below; Reset sets them back to null so the
        /// next read asks the controllers again.
        /// </summary>
        private FormDefine _formDefine;
        private IList<DataRegionDefine> _dataRegions;
        private Dictionary<string, FieldDefine> _fieldDefs;
        private Dictionary<int, DataLinkDefine> _fieldToDataLink;
        private FormEditorBaseHelper.SubjectLinkFieldsHelper _subjectLinkFieldsHelper;
        private FormEditorBaseHelper.MeasureConvertHelper _measureConvertHelper;
        /// <summary>
        /// Raw text of the IsLTKYBusiness application setting; IsLTKYBusiness reads it from the
        /// configuration while it is empty and keeps it once it holds text.
        /// </summary>
        private string _isLTKYBusiness;

        private const string FormDataCellDataVer = "dataver";

        #endregion

        #region Constructor:FormEditorBaseHelper
        /// <summary>
        /// The request kind is fixed for the helper's lifetime; the run context arrives later
        /// through RunInfo.
        /// </summary>
        public FormEditorBaseHelper(bool isWebRequest)
        {
            _isWebRequest = isWebRequest;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Supplies the form ID, context, entity keys, user data, load settings and per-region
        /// marks that nearly every member reads. It must be assigned before the first property or
        /// method call, and the cached definitions do not follow a later change of form until Reset
        /// runs.
        /// </summary>
        internal IFormEditRunInfoProvider RunInfo { get; set; }

        /// <summary>
        /// 当前表单定义
        /// </summary>
        public FormDefine FormDefine
        {
            get
            {
                // The form is queried once per RunInfo.FormId until Reset is called.
                if (!_fieldInitedDic.ContainsKey("formDefine"))
                {
                    // A null form is cached as well, because the marker is tested rather than the
                    // field; a later change of RunInfo.FormId keeps returning the earlier form
                    // until Reset clears the marker.
                    _formDefine = _runTimeViewController.QueryFormById(RunInfo.FormId);
                    _fieldInitedDic.Add("formDefine", true);
                }
                return _formDefine;
            }
        }

        /// <summary>
        /// Built on first use and initialized with the current form's ID, so the first read also
        /// loads FormDefine and, when subject control is on, FieldToDataLink. Reset drops it so the
        /// next read starts again.
        /// </summary>
        private FormEditorBaseHelper.SubjectLinkFieldsHelper SubjectLinkFieldsHlp
        {
            get
            {
                if (_subjectLinkFieldsHelper == null)
                {
                    _subjectLinkFieldsHelper = new FormEditorBaseHelper.SubjectLinkFieldsHelper();
                    _subjectLinkFieldsHelper.Init(this, FormDefine.ID);
                }

                return _subjectLinkFieldsHelper;
            }
        }

        /// <summary>
        /// Created once per marker. ResetHaveReadConvertProfile or Reset removes the marker, and
        /// the next read builds a new helper, which reads the user's conversion profile again. The
        /// helper's constructor reads RunInfo, so this must not be read before RunInfo is set.
        /// </summary>
        internal FormEditorBaseHelper.MeasureConvertHelper MeasureConvertHlp
        {
            get
            {
                if (!_fieldInitedDic.ContainsKey("haveReadMeasureConvertProfile"))
                {
                    //计量单位转换
                    _measureConvertHelper = new MeasureConvertHelper(this);
                    //添加标记避免重复读取用户配置项
                    _fieldInitedDic.Add("haveReadMeasureConvertProfile", true);
                }

                return _measureConvertHelper;
            }
        }

        /// <summary>
        /// 当前表单数据区域集
        /// </summary>
        public IList<DataRegionDefine> DataRegions
        {
            // Normal regions are listed first and every other region follows in the controller's
            // order. For example, regions returned as float F1, normal N1, float F2 come out as
            // N1, F1, F2. SaveData and DeleteFormData walk regions in this order, so fixed cells
            // are saved before float rows.
            get
            {
                if (_dataRegions == null)
                {
                    _dataRegions = new List<DataRegionDefine>();
                    IList<DataRegionDefine> regions = _runTimeViewController.GetAllRegionsInForm(RunInfo.FormId);
                    foreach (DataRegionDefine dataRegion in regions)
                    {
                        if (dataRegion.RegionKind == DataRegionKind.TDRK_NORMAL)
                        {
                            _dataRegions.Add(dataRegion);
                        }

                    }
                    foreach (DataRegionDefine dataRegion in regions)
                    {
                        // The second pass appends the regions the first pass skipped; Contains
                        // compares with the list's default equality, so a region object already
                        // added is not added twice.
                        if (!_dataRegions.Contains(dataRegion))
                        {
                            _dataRegions.Add(dataRegion);
                        }
                    }
                }
                return _dataRegions;
            }
        }

        /// <summary>
        /// 当前表单数据区域链接的所有字段信息
        /// </summary>
        public Dictionary<string, FieldDefine> FieldDefs
        {
            // Keys are "{regionId}_{key}", where key is the dictionary key the controller returns
            // for each link in the region. SetCellDecimalLen builds the same key from the region
            // ID and the link ID, for example region 12 and link 305 give "12_305". A repeated key
            // keeps the field written last.
            get
            {
                if (_fieldDefs == null)
                {
                    _fieldDefs = new Dictionary<string, FieldDefine>();

                    foreach (DataRegionDefine dataRegion in DataRegions)
                    {
                        Dictionary<int, FieldDefine> rFields = _runTimeViewController.GetFieldsDictionaryByLinksInRegion(dataRegion.ID); ;

                        foreach (KeyValuePair<int, FieldDefine> kvp in rFields)
                        {
                            _fieldDefs[string.Format("{0}_{1}", dataRegion.ID, kvp.Key)] = kvp.Value;
                        }
                    }
                }
                return _fieldDefs;
            }
        }

        /// <summary>
        /// 当前表单数据区域链接的所有站位符对应的数据链接
        /// </summary>
        public Dictionary<int, DataLinkDefine> FieldToDataLink
        {
            // Maps a field ID to the first link found for it while walking DataRegions in order,
            // so a field linked in several regions keeps the link from the earliest region. The
            // inner dictionary's key is passed to QueryDataLinkDefine as a link ID.
            get
            {
                if (_fieldToDataLink == null)
                {
                    _fieldToDataLink = new Dictionary<int, DataLinkDefine>();
                    foreach (DataRegionDefine dataRegion in DataRegions)
                    {
                        Dictionary<int, FieldDefine> rFields = _runTimeViewController.GetFieldsDictionaryByLinksInRegion(dataRegion.ID); ;
                        foreach (KeyValuePair<int, FieldDefine> kvp in rFields)
                        {
                            if (!_fieldToDataLink.ContainsKey(kvp.Value.ID))
                            {
                                DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(kvp.Key);
                                _fieldToDataLink[kvp.Value.ID] = dataLink;
                            }
                        }
                    }
                }
                return _fieldToDataLink;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// 获得指定区域的表单数据
        /// </summary>
        /// <param name="areaCode">数据域代码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <returns>指定区域的表单数据</returns>
        public FormData GetRegData(string areaCode, int taskId, DataRegionDefine dataRegionDefine)
        {
            //加载计量单位转换配置项
            var measureHelper = MeasureConvertHlp;

            // The returned FormData carries only this region; PrepareDataLinks, Paging and
            // RegionQuery all write into this same object.
            var formData = new FormData();

            // The profile is reloaded for this region before any step reads it; GetRegTotalInfo,
            // called later from Filter and from the totaling block, reloads it once more.
            this._datainputProfile = GetDataInputProfile(dataRegionDefine.ID, RunInfo.Context, RunInfo.FormId);

            // Both queries share the data area, task and entity keys. Only one of them is finally
            // read, the grouping query while totaling and the plain query otherwise, but sort,
            // paging and filter settings may be placed on either one.
            IGroupingQuery totalingQuery = DefaultDataAccessProvider.NewGroupingQuery(RunInfo.Context);
            totalingQuery.DataAreaCode = areaCode;
            totalingQuery.DefaultTaskId = taskId;
            totalingQuery.MasterKeys = RunInfo.EntityKeys;

            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(RunInfo.Context);
            dataQuery.DataAreaCode = areaCode;
            dataQuery.DefaultTaskId = taskId;
            dataQuery.MasterKeys = RunInfo.EntityKeys;

            bool isFormNew = false;
            // The new-record mark is left by an earlier RegionQuery through InitVariablesValue; a
            // region that has never been loaded has no mark and reads as false.
            RunInfo.RegNewRecordMark.TryGetValue(dataRegionDefine.ID, out isFormNew);

            // UpdateDataQuery receives true when the region was empty on its last load or when the
            // user data flag AddMultiDimOption is true. The flag is cast directly to bool, so it
            // must be stored as a bool.
            if (isFormNew || (RunInfo.UserData.ContainsKey("AddMultiDimOption") &&
                              (bool)RunInfo.UserData["AddMultiDimOption"]))
            {
                MultiDimHelper.UpdateDataQuery(dataQuery, RunInfo.Context, dataRegionDefine.ID, RunInfo.MultiDimSet, true);
            }
            else
            {
                MultiDimHelper.UpdateDataQuery(dataQuery, RunInfo.Context, dataRegionDefine.ID, RunInfo.MultiDimSet, false);
            }

            //使用计量单位转换
            if (measureHelper.AllowMeasureConvert)
            {
                // Conversion is attached only when at least one field of the form is a money
                // measure and a usable conversion profile exists. Both queries get it, so totals
                // and details are scaled alike, and it is removed from both again once the rows
                // are read.
                measureHelper.SetAmountConversionInfo(ref dataQuery);
                measureHelper.SetAmountConversionInfo(ref totalingQuery);//合计表设置
            }
            // The region's geometry and kind travel to the client inside FormData; the kind is
            // sent as the integer returned by GetHashCode on the enum value.
            FormDataRegion dataRegion = new FormDataRegion();
            dataRegion.FormID = dataRegionDefine.FormID.ToString();
            dataRegion.RegionKind = dataRegionDefine.RegionKind.GetHashCode();
            dataRegion.RegionBottom = dataRegionDefine.RegionBottom;
            dataRegion.RegionLeft = dataRegionDefine.RegionLeft;
            dataRegion.RegionRight = dataRegionDefine.RegionRight;
            dataRegion.RegionTop = dataRegionDefine.RegionTop;

            // IsFloadRow already returns true for every region that is not TDRK_NORMAL, so
            // needSort holds exactly for the non-normal regions, which are the ones shown as float
            // rows.
            bool needSort = IsFloadRow(dataRegionDefine) || IsFloadColumn(dataRegionDefine);
            Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();
            IList<DataLinkDefine> dataReglinks = _runTimeViewController.GetAllLinksInRegion(dataRegionDefine.ID);
            // With the XSLT form style, link format descriptions are put into the region before it
            // is added, so a region without data still carries them.
            if (DataOptions.UseXsltFormStyle)
            {
                PrepareDataLinks((Dictionary<string, object>)dataRegion.DataLinks, dataReglinks);
            }
            ((Dictionary<string, object>)formData.Regions).Add(dataRegionDefine.ID.ToString(), dataRegion);
            // A region without links returns with only its geometry: no query runs and no
            // new-record mark or row key is recorded for it.
            if (dataReglinks == null || dataReglinks.Count < 1)
            {
                return formData;
            }

            IList<DataLinkDefine> totalDataLinkDefList = new List<DataLinkDefine>();
            bool isTotaling = false;
            IReadonlyTable readonlyTable = null;

            // Only float regions get sorting, totals, paging and filters, in that order. Total
            // sets WantDetail and decides which query Paging targets, and Filter can afterwards
            // override WantDetail from the online filter settings.
            if (needSort)
            {
                // These casts expect LoadDataSetting to hold an outline entry under this region's
                // ID.
                Regions LoadDataSetting_Outline = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.SetingOutline;
                SetingOutline outline = (SetingOutline)(Dictionary<string, object>)LoadDataSetting_Outline[dataRegionDefine.ID.ToString()];
                bool canFilterFlag = RunInfo.CanFilterFlag;
                // When the float-filter check option is off, the filter flag from RunInfo is
                // ignored and the ordinary Filter path below is taken.
                if (!DataOptions.OpenCheckFloatFilterData)
                {
                    canFilterFlag = false;
                }

                Sort(dataRegionDefine, outline, totalingQuery, dataQuery, taskId, dataReglinks);

                string totalGrade;
                TotalingInfo totalInfo;
                // isTotaling becomes true only when Total finds both a total grade and a total
                // code; from here on it selects the grouping query.
                isTotaling = Total(dataRegionDefine, outline, totalingQuery, out totalGrade, out totalInfo);

                // Printing skips paging, so every matching row is read.
                if (!RunInfo.IsForPrint)
                {
                    Paging(formData, isTotaling, dataRegionDefine, outline, totalingQuery, dataQuery);
                }

                if (!canFilterFlag)
                {
                    Filter(dataRegionDefine, outline, totalingQuery, dataQuery);

                    #region 添加合计设置

                    // Total information and grouping fields are added only while totaling.
                    // AddGroupingFields returns the grouping query's table and fills
                    // totalDataLinkDefList and captionLookupColumn, which RegionQuery uses for the
                    // cells of each row.
                    TotalSetDef totalSetDef = GetRegTotalInfo(dataRegionDefine);
                    if (isTotaling && totalSetDef != null)
                    {
                        DataRegTotalInfo dataRegTotalInfo = DataInputCommon.GetDataRegTotalInfo(totalSetDef);
                        if (dataRegTotalInfo != null)
                        {
                            totalingQuery.AddDataRegTotalInfo(dataRegTotalInfo);
                        }

                        readonlyTable = DataInputCommon.AddGroupingFields(FieldDefs, RunInfo.Context, RunInfo.FormId, RunInfo.EntityKeys, totalingQuery, dataReglinks, ref totalDataLinkDefList, ref captionLookupColumn, totalInfo);
                    }
                    // The cancel flag is written only after Filter and the lookup above have read
                    // the total settings. When totaling was not used the flag is true, and later
                    // GetRegTotalInfo calls for this region return null until something sets it
                    // back.
                    RunInfo.UserData[String.Format("CancelTotal_{0}", dataRegionDefine.ID)] = !isTotaling;

                    #endregion
                }
                else
                {
                    //校核数据过滤
                    if (RunInfo.LoadDataSetting.CheckErrorRowKeyData.ContainsKey(RunInfo.FormId))
                    {
                        // Check-error entries have the form "condition|itemKey": "X|17" adds
                        // condition "X" and key 17. Int32.Parse throws when the second part is not
                        // a number.
                        List<int> checkFilterItemKeys = new List<int>();
                        List<string> filterCondition = new List<string>();

                        IList<string> keysTemp = RunInfo.LoadDataSetting.CheckErrorRowKeyData[RunInfo.FormId];
                        foreach (string keys in keysTemp)
                        {
                            string[] splitKeys = keys.Split('|');

                            filterCondition.Add(splitKeys[0]);
                            checkFilterItemKeys.Add(Int32.Parse(splitKeys[1]));
                        }

                        dataQuery.SetCheckErrorFilterList(checkFilterItemKeys, filterCondition);
                    }
                    else if (RunInfo.FilterContent != null && RunInfo.FilterContent.Length > 0)
                    {
                        // Filter-content entries use their second and third parts: "a|cond|5" adds
                        // condition "cond" and key 5, and the first part is ignored.
                        List<int> checkFilterItemKeys = new List<int>();
                        List<string> filterCondition = new List<string>();

                        foreach (string keys in RunInfo.FilterContent)
                        {
                            string[] splitKeys = keys.Split('|');

                            filterCondition.Add(splitKeys[1]);
                            checkFilterItemKeys.Add(Int32.Parse(splitKeys[2]));
                        }

                        dataQuery.SetCheckErrorFilterList(checkFilterItemKeys, filterCondition);
                    }
                }
            }

            // For online requests the float keys are added as order columns on both queries, after
            // the order items Sort placed on them.
            if (needSort && !_isWebRequest)
            {
                DataInputCommon.AddFloatKeysToOrderColumn(dataRegionDefine, dataQuery, RunInfo.Context);
                DataInputCommon.AddFloatKeysToOrderColumn(dataRegionDefine, totalingQuery, RunInfo.Context);
            }

            // When the totaling block produced no table, the plain query is read with enum caption
            // columns, whose indexes go into captionLookupColumn.
            if (readonlyTable == null) //合计列主体设置有合计信息的维度也要加入到查询字段里面，一起加入到查询条件里
            {
                readonlyTable = DataInputCommon.GetDataIncludeEnum(dataQuery, RunInfo.Context, dataReglinks, ref captionLookupColumn, _dataDefineRuntimeController);
            }

            // The flag in user data is rewritten for every region read, so it describes the last
            // region loaded.
            if (readonlyTable != null && readonlyTable.Count > 0)
            {
                RunInfo.UserData["emptyRegionFlag"] = "0";
            }
            else
            {
                RunInfo.UserData["emptyRegionFlag"] = "1";
            }

            // RegionQuery recognizes total mode by the query's type, so passing the grouping query
            // here is what makes its rows be treated as possible total rows.
            if (isTotaling)
            {
                RegionQuery(totalingQuery, readonlyTable, formData, dataRegionDefine, dataReglinks, totalDataLinkDefList, captionLookupColumn);
            }
            else
            {
                RegionQuery(dataQuery, readonlyTable, formData, dataRegionDefine, dataReglinks, totalDataLinkDefList, captionLookupColumn);
            }

            // Order items, conversion and total information are taken off both queries once the
            // rows are in FormData.
            dataQuery.ClearOrderByItems();
            dataQuery.ClearAmountConversionInfos();

            totalingQuery.ClearOrderByItems();
            totalingQuery.ClearAmountConversionInfos();
            totalingQuery.ClearDataRegTotalInfo();

            // The table is disposed only after RegionQuery has copied every value it needs into
            // FormData.
            readonlyTable.Dispose();
            return formData;
        }

        /// <summary>
        /// Copies a region's table into FormData. A normal region takes its cells from the first
        /// row only; a float region gets one FormDataFloadRegionData per row and is padded with
        /// blank rows up to RowsInFloatRegion.
        /// </summary>
        private void RegionQuery(ICommonQuery query, IReadonlyTable rTable, FormData formData, DataRegionDefine dataReg, IList<DataLinkDefine> dataLinkDefList, IList<DataLinkDefine> totalDataLinkDefList, Dictionary<int, int> captionLookupColumn)
        {
            if (dataReg == null)
            {
                return;
            }
            if (dataReg.RegionKind == DataRegionKind.TDRK_NORMAL)
            {
                // A normal region counts as new when no row came back or there are no entity keys;
                // SaveData then inserts a row for it instead of modifying one.
                bool isFormNew = rTable == null || rTable.Count < 1 || RunInfo.EntityKeys.Count == 0;
                IDataRow dataRow = isFormNew ? null : rTable[0];
                // The new mark and the row key are recorded before the cells are filled; SaveData
                // reads both to choose between AddInsertedRow and AddModifiedRow.
                InitVariablesValue(dataReg.ID, dataRow, isFormNew);

                FormDataFixed fixedReg = (FormDataFixed)(Dictionary<string, object>)formData.Fixed;
                FormDataFixedRegion regionData = (FormDataFixedRegion)(Dictionary<string, object>)fixedReg[dataReg.ID.ToString()];
                foreach (DataLinkDefine dataLink in dataLinkDefList)
                {
                    FormDataCell cell = regionData[dataLink.ID.ToString()];

                    int fieldId;
                    // A LinkExpression that is not a number leaves fieldId at 0, and the field
                    // lookup is then made with 0.
                    int.TryParse(dataLink.LinkExpression, out fieldId);
                    FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                    // Computed-field styling and decimal digits are set before the value, for new
                    // and existing records alike.
                    SetCalcFieldCellColor(rTable, dataLink, cell);
                    SetCellDecimalLen(dataReg, dataLink, cell);

                    // On a new record a link bound to a multi-dimension item takes its option
                    // value and skips the rest of the loop; every other cell gets an empty title.
                    if (isFormNew)
                    {
                        bool dealWithMultiDim = DealMultiDimLink(dataLink, cell);
                        if (dealWithMultiDim)
                        {
                            continue;
                        }

                        cell.Title = string.Empty;
                    }
                    else
                    {
                        // Image and attachment fields are filled by DealBlobFieldCell and skip the
                        // value, enum and color handling below.
                        bool dealWithBlobField = DealBlobFieldCell(fieldDefine, dataLink, cell, dataRow, dataReg);
                        if (dealWithBlobField)
                        {
                            continue;
                        }

                        // OrigValue comes from the raw value's AsString and Value from GetAsString
                        // for the link. When GetAsString returns null, Value is left as it was and
                        // only Title is blanked.
                        string originalValue = dataRow.GetAsString(dataLink);
                        cell.OrigValue = dataRow.GetValue(dataLink).AsString;
                        if (originalValue == null)
                        {
                            cell.Title = string.Empty;
                        }
                        else
                        {
                            cell.Value = originalValue;
                        }

                        // A fixed cell's color-reset key is its link ID, while float cells use
                        // "linkId_rowKey".
                        SetEnumValue(cell, dataRow, dataLink, captionLookupColumn);
                        ResetColorChangedCells(cell, dataLink.ID.ToString());
                    }

                    // Subject control runs last, so it can blank a value set above and mark the
                    // link read-only when the subject field of the row is empty.
                    SubjectLinkFieldsHlp.SetFixedRegionCell(cell, dataLink.ID, fieldId, rTable);
                }
            }
            else
            {
                // Page counts go to the page tag in FormData.Tags and to LoadDataSetting for
                // online requests, or to the PagingSetting entry that Paging created for web
                // requests that are not printing.
                if (!_isWebRequest)
                {
                    UpdateClientPageItem(dataReg.ID, (FormDataFixed)(Dictionary<string, object>)formData.Tags, rTable.PageCount, rTable.TotalCount);
                }
                else if (!RunInfo.IsForPrint)
                {
                    UpdateWebPageItem(dataReg.ID, rTable.PageCount);
                }
                #region Fload区域

                FormDataFload floatReg = (FormDataFload)(Dictionary<string, object>)formData.Fload;
                FormDataFloadRegion floatRegion = (FormDataFloadRegion)floatReg[dataReg.ID.ToString()];

                // A grouping query arrives here only while totaling, so a successful cast puts
                // every row below into total mode.
                IGroupingQuery dataGroupQuery = query as IGroupingQuery;
                bool isQueryResultTotaling = dataGroupQuery == null ? false : true;
                int currIdx = 0;

                //判断筛选范围中是否有数据，如果查询所有建层下都没数据则添加一条空行，并返回不予执行下面代码块
                if (rTable.Count < 1 || rTable.Count > 0 && currIdx == rTable.Count || RunInfo.EntityKeys.Count == 0)
                {
                    // With currIdx at 0, blank rows are added when the table is empty or there are
                    // no entity keys: RowsInFloatRegion rows when that is positive, otherwise one.
                    // The region's subject-linked links are then made read-only and the method
                    // returns.
                    int addRows = 1;
                    if (dataReg.RowsInFloatRegion > 0)
                        addRows = dataReg.RowsInFloatRegion;

                    for (int i = 0; i < addRows; i++)
                        AddEmptyFloadRow(floatRegion, dataLinkDefList);

                    SubjectLinkFieldsHlp.SetFloatRegion(dataReg.ID);
                    return;
                }

                // Total information starts as an empty object and is replaced by DealGradeTotal
                // only in total mode, together with the auto-executed formulas.
                var autoCalcFormulas = new List<Expression>();
                DataRegTotalInfo dataRegTotalInfo = new DataRegTotalInfo();
                if (isQueryResultTotaling)
                {
                    DealGradeTotal(dataReg, dataGroupQuery, ref autoCalcFormulas, out dataRegTotalInfo);
                }

                DataInputCommon dataInputCommon = new DataInputCommon();
                //循序序号
                int totalSerialNumber = 1;
                for (int i = currIdx; i < rTable.Count; i++)
                {
                    IDataRow dataRow = rTable[i];
                    FormDataFloadRegionData regDataItem = new FormDataFloadRegionData();
                    bool isTitleCodeExist = dataInputCommon.IsEnumCodeExist(RunInfo.Context, dataRow, FieldToDataLink, dataRegTotalInfo);//合并主体中的合计信息中定义的枚举维度与数据中不一致标记,要放在总体赋值之前作用而且标记运算单位是否明细单行还是总合单行
                    bool regDataItemIsTotalRow;
                    // InitRegDataItem sets the row key and state and reports whether the row is a
                    // total row; that flag drives the formulas, the total style and the choice
                    // between DealTotalRowCell and IntentCellTitle.
                    InitRegDataItem(regDataItem, dataRow, dataGroupQuery, dataRegTotalInfo, out regDataItemIsTotalRow);
                    //注意顺序：先初始化regDataItemIsTotalRow值，再执行合并报表公式，最后设置合计列样式
                    if (regDataItemIsTotalRow && autoCalcFormulas != null)
                    {
                        // The formulas change the row itself before any cell value is read from
                        // it, so total rows show the computed results.
                        dataRow.RunFormulas(autoCalcFormulas);
                    }
                    // Collects title links already filled for this row, so a later link whose cell
                    // is such a title target is skipped and the row-level indent step is not
                    // applied.
                    IList<DataLinkDefine> titleExpLinks = new List<DataLinkDefine>();
                    // In total mode the cells follow the link list built by AddGroupingFields
                    // instead of the region's own links.
                    IList<DataLinkDefine> linkDefList = isQueryResultTotaling == false ? dataLinkDefList : totalDataLinkDefList;
                    foreach (DataLinkDefine dataLink in linkDefList)
                    {
                        FormDataCell cell = regDataItem[dataLink.ID.ToString()];
                        int fieldId;
                        int.TryParse(dataLink.LinkExpression, out fieldId);
                        FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                        SetCalcFieldCellColor(rTable, dataLink, cell);
                        // A cell is marked as missing its code only when the row's enum code is
                        // absent and the link's field is a total field.
                        bool isCodeNotExistCell = !isTitleCodeExist && IsTotalFieldCell(dataLink, dataRegTotalInfo);
                        SetCodeNotExistColor(cell, isCodeNotExistCell);
                        // Styles are applied in this order, so a total-row style replaces the
                        // missing-code style, which replaces the computed-field grey, whenever the
                        // later one applies.
                        SetTotalCellColor(cell, dataRow.GroupingFlag, regDataItemIsTotalRow);

                        #region set cell data

                        // A cell already written as another cell's title keeps that title and is
                        // not read from the row.
                        if (!titleExpLinks.Contains(dataLink))
                        {
                            bool dealWithBlobField = DealBlobFieldCell(fieldDefine, dataLink, cell, dataRow, dataReg);
                            if (!dealWithBlobField)
                            {
                                cell.OrigValue = dataRow.GetValue(dataLink).AsString;
                                string originalValue = dataRow.GetAsString(dataLink);
                                if (originalValue == null)
                                {
                                    cell.Value = cell.Title = string.Empty;
                                }
                                else
                                {
                                    cell.Value = originalValue;
                                }

                                SetCellDecimalLen(dataReg, dataLink, cell);

                                // Enum titles are set before the total or indent handling, which
                                // reads the cell's Value and Title.
                                SetEnumValue(cell, dataRow, dataLink, captionLookupColumn);
                                if (regDataItemIsTotalRow)
                                {
                                    DealTotalRowCell(dataRow, regDataItem, cell, dataLink, linkDefList, dataInputCommon, dataRegTotalInfo, titleExpLinks, isCodeNotExistCell);
                                }
                                else
                                {
                                    IntentCellTitle(regDataItem, cell, dataGroupQuery, dataLink, linkDefList, dataInputCommon, titleExpLinks);
                                }

                                if (dataGroupQuery != null && DataInputCommon.IsOrderDataLink(dataLink))
                                {
                                    // Placed after the value handling so that, in total mode, the
                                    // order column shows the running number rather than the stored
                                    // value.
                                    cell.Value = cell.Title = dataRow.GroupingFlag == -1 ? (totalSerialNumber++).ToString() : null;
                                }

                                ResetColorChangedCells(cell, dataLink.ID + "_" + regDataItem.Key);
                                // Float cells use the subject value cached when the fixed region
                                // was loaded; without it they are blanked and made read-only.
                                SubjectLinkFieldsHlp.SetFloatRegionCell(cell, dataLink.ID, fieldId);
                            }

                        }

                        #endregion
                    }

                    //当缩进单元格未赋值时,则加上缩进特殊标记
                    IntentCellTitle(dataReg, linkDefList, regDataItem, dataGroupQuery, regDataItemIsTotalRow, titleExpLinks);

                    floatRegion.Add(regDataItem);
                }

                // Short tables are padded: with RowsInFloatRegion 5 and 3 rows read, two blank
                // rows are appended.
                if (dataReg.RowsInFloatRegion > 0 && rTable.Count < dataReg.RowsInFloatRegion)
                {
                    for (int i = 0; i < dataReg.RowsInFloatRegion - rTable.Count; i++)
                        AddEmptyFloadRow(floatRegion, dataLinkDefList);
                }
                #endregion
            }
        }

        /// <summary>
        /// Stores, per region, whether the region loaded as new and the row key of its single row;
        /// the key is null for a new region or for a row without keys. Existing entries are
        /// overwritten, so both describe the last load, and SaveData indexes DataRegRowKeys
        /// directly when modifying a region.
        /// </summary>
        private void InitVariablesValue(int dataRegId, IDataRow dataRow, bool isNew)
        {
            if (RunInfo.RegNewRecordMark.ContainsKey(dataRegId))
            {
                RunInfo.RegNewRecordMark[dataRegId] = isNew;
            }
            else
            {
                RunInfo.RegNewRecordMark.Add(dataRegId, isNew);
            }

            string newRowKeyData = isNew || dataRow == null || dataRow.RowKeys.Count < 1
                 ? null : dataRow.RowKeyData;

            if (RunInfo.DataRegRowKeys.ContainsKey(dataRegId))
            {
                RunInfo.DataRegRowKeys[dataRegId] = newRowKeyData;
            }
            else
            {
                RunInfo.DataRegRowKeys.Add(dataRegId, newRowKeyData);
            }
        }

        /// <summary>
        /// 处理附件字段或图片字段
        /// </summary>
        /// <param name="fieldDefine">字段定义</param>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataCell">单元格数据</param>
        /// <param name="dataRow">行数据</param>
        /// <param name="dataReg">数据区域定义</param>
        /// <returns>是否已处理该附件字段或图片字段</returns>
        private bool DealBlobFieldCell(FieldDefine fieldDefine, DataLinkDefine dataLink, FormDataCell dataCell, IDataRow dataRow, DataRegionDefine dataReg)
        {
            // A missing field or link returns false, so the caller handles the cell as an ordinary
            // value.
            if (fieldDefine == default(FieldDefine) || dataLink == default(DataLinkDefine))
            {
                return false;
            }

            // In a normal region image cells are sent empty; attachment cells have the row's
            // BlobFiles serialized into Value by FileItemHelper on the web and are sent empty
            // online.
            if (dataReg.RegionKind == DataRegionKind.TDRK_NORMAL)
            {
                switch (fieldDefine.Type)
                {
                    case FieldType.FIELD_TYPE_IMAGE://图片
                        {
                            dataCell.Value = string.Empty;
                            dataCell.Title = string.Empty;
                            dataCell.OrigValue = string.Empty;
                            return true;
                        }
                    case FieldType.FIELD_TYPE_FILE://附件
                        {
                            if (_isWebRequest)
                            {

                                BlobFiles files = (BlobFiles)dataRow.GetValue(dataLink).AsObject;
                                dataCell.Value = (string)FileItemHelper.SetFilesData(FileItemType.FT_FILE, files, true);
                                dataCell.Title = string.Empty;
                            }
                            else
                            {
                                dataCell.Value = string.Empty;
                                dataCell.Title = string.Empty;
                                dataCell.OrigValue = string.Empty;
                            }

                            return true;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // In float regions image and attachment cells are both sent empty, and true tells
                // the caller to skip the cell.
                switch (fieldDefine.Type)
                {
                    case FieldType.FIELD_TYPE_IMAGE: //图片
                        {
                            dataCell.Value = string.Empty;
                            dataCell.Title = string.Empty;
                            dataCell.OrigValue = string.Empty;
                            return true;
                        }
                    case FieldType.FIELD_TYPE_FILE: //附件
                        {
                            dataCell.Value = string.Empty;
                            dataCell.Title = string.Empty;
                            dataCell.OrigValue = string.Empty;
                            return true;
                        }
                    default:
                        break;
                }
            }

            // Every other field type returns false and is handled as an ordinary value.
            return false;
        }

        /// <summary>
        /// 处理合计
        /// </summary>
        /// <param name="dataReg">数据区域定义</param>
        /// <param name="grpQuery">分层级错位合计的查询对象</param>
        /// <param name="autoCalcFormulas">合计公式对象</param>
        /// <param name="dataRegTotalInfo">数据区域中合并报表合计信息</param>
        private void DealGradeTotal(DataRegionDefine dataReg, IGroupingQuery grpQuery, ref List<Expression> autoCalcFormulas, out DataRegTotalInfo dataRegTotalInfo)
        {
            // The region's total settings, obtained through GetRegTotalInfo, become the
            // DataRegTotalInfo that drives row flags, total cells and missing-code checks.
            TotalSetDef regTotalInfo = GetRegTotalInfo(dataReg);
            dataRegTotalInfo = DataInputCommon.GetDataRegTotalInfo(regTotalInfo);

            #region 合计公式

            // Formulas come from the first formula scheme of the working task that is marked
            // AutoExecute. With schemes 4 (not auto) and 9 (auto), scheme 9's formulas for this
            // form are loaded; with no auto scheme FirstOrDefault yields 0 and the list passed in
            // is kept.
            var allFormulaSchemeDefine = DefaultDataAccessProvider.
                NewRunTimeViewCtlWithAuthority(RunInfo.Context).GetAllFormulaSchemeDefines(RunInfo.WorkingTask.ID);

            var formulaSchemeDefineId = allFormulaSchemeDefine.Where(scheme => scheme.AutoExecute == true).Select(scheme => scheme.ID).FirstOrDefault();

            if (formulaSchemeDefineId > 0)
            {
                autoCalcFormulas = grpQuery.GetIncludingAutoCalcFormulas(RunInfo.Context, RunInfo.WorkingTask.ID, formulaSchemeDefineId, RunInfo.FormId);
            }

            #endregion
        }

        /// <summary>
        /// 初始化带下级链接表格区域中一行的数据信息
        /// </summary>
        /// <param name="regDataItem">带下级链接表格区域中一行数据</param>
        /// <param name="dataRow">原始行数据</param>
        /// <param name="grpQuery">分层级错位合计的查询对象</param>
        /// <param name="dataRegTotalInfo">数据区域中合并报表合计信息</param>
        /// <param name="isTatolRow">是否合计行</param>
        private void InitRegDataItem(FormDataFloadRegionData regDataItem, IDataRow dataRow, IGroupingQuery grpQuery, DataRegTotalInfo dataRegTotalInfo, out bool isTatolRow)
        {
            isTatolRow = false;

            // Without a grouping query every row is normal. With one, a row is a total row when
            // details are wanted and its GroupingFlag is 0 or more, or when only totals are
            // wanted, whatever its flag.
            if (grpQuery != null)
            {
                if (grpQuery.WantDetail && dataRow.GroupingFlag >= 0)
                {
                    //要求明细且存在分组层级，即为合计行
                    //注意：GroupingFlag小于0表示是明细数据行
                    isTatolRow = true;
                }
                else if (!grpQuery.WantDetail)
                {
                    //要求合计且不存在分组层级
                    isTatolRow = true;
                }

                // Total rows get the TotalGrade appended to their key, so a total row never shares
                // a key with a detail row: key "K" at grade "2" becomes "K2". ExtentInfo carries
                // the grade, total link ID and grade fields to the client.
                regDataItem.Key = dataRow.RowKeyData;

                Dictionary<string, object> rowTotalFlag = GetRowTotalFlag(dataRow.GroupingFlag, FieldToDataLink, dataRegTotalInfo);
                if (rowTotalFlag != null && rowTotalFlag.Count > 0)
                {
                    if (isTatolRow)
                    {
                        regDataItem.Key += rowTotalFlag["TotalGrade"];
                    }
                    regDataItem.ExtentInfo = rowTotalFlag;
                }
            }
            else
            {
                regDataItem.Key = dataRow.RowKeyData;
            }

            // SaveData writes nothing for SC_TOTAL rows, as its state switch has no case for them.
            if (isTatolRow)
            {
                regDataItem.State = (int)FormDataFloadRegionData.StateCode.SC_TOTAL;
            }
            else
            {
                regDataItem.State = (int)FormDataFloadRegionData.StateCode.SC_NORMAL;
            }
        }

        /// <summary>
        /// 是否是合计单元格
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataRegTotalInfo">数据区域中合并报表合计信息</param>
        /// <returns>true，是；false，否</returns>
        private bool IsTotalFieldCell(DataLinkDefine dataLink, DataRegTotalInfo dataRegTotalInfo)
        {
            // A link is a total cell when the field named by its numeric LinkExpression appears in
            // TotalFieldsUpVal of the region's total information.
            int fieldId;
            int.TryParse(dataLink.LinkExpression, out fieldId);
            FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
            if (fieldDefine != null && dataRegTotalInfo.TotalFieldsUpVal.ContainsKey(fieldDefine.ID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 处理合计行中的单元格值
        /// </summary>
        /// <param name="dataRow">行数据</param>
        /// <param name="regDataItem">带下级链接表格区域中一行数据</param>
        /// <param name="dataCell">单元格数据</param>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="dataInputCommon">录入公共类</param>
        /// <param name="dataRegTotalInfo">数据区域中合并报表合计信息</param>
        /// <param name="titleExpLinks">缩进数据链接集合</param>
        /// <param name="isCodeNotExistCell">是否合计列维度缺失(层级合计、合并合计、缺省合计)</param>
        private void DealTotalRowCell(IDataRow dataRow, FormDataFloadRegionData regDataItem, FormDataCell dataCell, DataLinkDefine dataLink, IList<DataLinkDefine> dataLinks, DataInputCommon dataInputCommon, DataRegTotalInfo dataRegTotalInfo, IList<DataLinkDefine> titleExpLinks, bool isCodeNotExistCell)
        {
            // On a total row, a total field's value and title are rewritten by SetTotalCellData;
            // when the link has a title link, that title cell receives the enum title and is
            // remembered in titleExpLinks.
            int fieldId;
            int.TryParse(dataLink.LinkExpression, out fieldId);
            FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
            string cellValue = dataCell.Value;
            // The title falls back to the value, so SetTotalCellData receives the value as title
            // when the cell had none.
            string cellTitle = dataCell.Title ?? dataCell.Value;
            bool isTotalCell = IsTotalFieldCell(dataLink, dataRegTotalInfo);
            if (isTotalCell)
            {
                DataInputCommon.SetTotalCellData(dataRow, ref cellValue, ref cellTitle, dataRow.GroupingFlag, dataLink, fieldDefine, dataRegTotalInfo);
                dataCell.Value = cellValue;
                dataCell.Title = cellTitle;
                DataLinkDefine titleExpLinkDef = DataInputCommon.GetTitleExpLink(RunInfo.FormId, dataLink, dataLinks);

                if (titleExpLinkDef != null)
                {
                    FormDataCell titleCell = regDataItem[titleExpLinkDef.ID.ToString()];
                    titleCell.Value = titleCell.Title = dataInputCommon.GetEnumTitle(RunInfo.Context, dataLink, cellValue, cellTitle);
                    titleExpLinks.Add(titleExpLinkDef);
                }
            }

            // The missing-code check runs last, so such a cell ends blank even after the total
            // text was written above.
            if (isCodeNotExistCell)
            {
                dataCell.Value = string.Empty;
                dataCell.Title = string.Empty;
            }
        }

        /// <summary>
        /// 当带下级链接表行的标题单元格为空时，添加缩进式显示
        /// </summary>
        /// <param name="regDataItem">带下级链接表格区域中一行数据</param>
        /// <param name="dataCell">数据单元格</param>
        /// <param name="grpQuery">分层级错位合计的查询对象</param>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="dataInputCommon">录入公共类</param>
        /// <param name="titleExpLinks">缩进数据链接集合</param>
        private void IntentCellTitle(FormDataFloadRegionData regDataItem, FormDataCell dataCell, IGroupingQuery grpQuery, DataLinkDefine dataLink, IList<DataLinkDefine> dataLinks, DataInputCommon dataInputCommon, IList<DataLinkDefine> titleExpLinks)
        {
            // The title target is the link GetTitleExpLink returns; its text is the enum title
            // built from the current cell's value and title.
            DataLinkDefine titleExpLinkDef = DataInputCommon.GetTitleExpLink(RunInfo.FormId, dataLink, dataLinks);
            if (titleExpLinkDef != null)
            {
                FormDataCell titleCell = regDataItem[titleExpLinkDef.ID.ToString()];
                string tmpTitle = dataInputCommon.GetEnumTitle(RunInfo.Context, dataLink, dataCell.Value, dataCell.Title);
                if (_isWebRequest) // _isWebRequest 用Title来显示带下级链接
                {
                    // Web output indents total-mode titles with two spaces. Print uses real spaces
                    // and HTML uses "&nbsp;", because plain spaces collapse in a browser.
                    if (grpQuery == null)//非合计行不加空格，合计状态下加2个空格
                    {
                        titleCell.Title = tmpTitle;
                    }
                    else
                    {
                        // For example, title "North" becomes "  North" when printing and
                        // "&nbsp;&nbsp;North" on screen; without grouping it stays "North".
                        titleCell.Title = RunInfo.IsForPrint == true ? "  " + tmpTitle : "&nbsp;&nbsp;" + tmpTitle;
                    }

                }
                else//online端使用缩进tag。
                {
                    // Online title cells get both value and title, and in total mode an "intent"
                    // attribute of "2", added only if not present yet.
                    titleCell.Value = titleCell.Title = tmpTitle;
                    if (grpQuery != null && (!titleCell.Attributes.ContainsKey("intent")))
                    {
                        titleCell.Attributes.Add("intent", "2");
                    }
                }

                // Recording the title link stops the row loop from overwriting it and stops the
                // row-level indent step.
                titleExpLinks.Add(titleExpLinkDef);
            }
        }

        /// <summary>
        /// 当带下级链接表行的标题单元格为空时，添加缩进式显示
        /// </summary>
        /// <param name="dataReg">数据区域定义</param>
        /// <param name="dataLinks">数据链接集合</param>
        /// <param name="regDataItem">带下级链接表格区域中一行数据</param>
        /// <param name="grpQuery">分层级错位合计的查询对象</param>
        /// <param name="isTotalRow">是否合计行</param>
        /// <param name="titleExpLinks">缩进数据链接集合</param>
        private void IntentCellTitle(DataRegionDefine dataReg, IList<DataLinkDefine> dataLinks, FormDataFloadRegionData regDataItem, IGroupingQuery grpQuery, bool isTotalRow, IList<DataLinkDefine> titleExpLinks)
        {
            //当grpQuery不为null有合计菜单时做缩进处理,为空时不是通过合计菜单进来根本没有键层合计的情况
            if (grpQuery == null || isTotalRow || titleExpLinks.Count > 0)
            {
                return;
            }

            // Row-level indent applies only to detail rows in total mode where no title link was
            // filled; the indented link is the one GetIndentDataLink returns for the region.
            DataLinkDefine indentDataLink = DataInputCommon.GetIndentDataLink(dataReg.ID, dataLinks);
            if (indentDataLink == null)
            {
                return;
            }

            FormDataCell cell = regDataItem[indentDataLink.ID.ToString()];
            // An empty title takes the value, and only a non-empty title is indented: web output
            // prefixes two spaces or "&nbsp;&nbsp;", online output adds an "intent" attribute
            // once.
            if (string.IsNullOrEmpty(cell.Title))
            {
                cell.Title = cell.Value;
            }
            if (!string.IsNullOrEmpty(cell.Title))
            {
                if (_isWebRequest)
                {
                    cell.Title = RunInfo.IsForPrint == true ? "  " + cell.Title : "&nbsp;&nbsp;" + cell.Title;
                }

                else if (!cell.Attributes.ContainsKey("intent"))
                {
                    cell.Attributes.Add("intent", "2");
                }
            }
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="formData">表单数据对象</param>
        /// <param name="isTotaling">是否合计</param>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="dataQuery">数据查询对象</param>
        private void Paging(FormData formData, bool isTotaling, DataRegionDefine item, SetingOutline outline, IGroupingQuery dataGroupQuery, IDataQuery dataQuery)
        {
            // Page size is chosen in this order: the region's ListPageSize, then a PageSize string
            // from LoadDataSetting, then the profile's PageSize while still not positive, then
            // RowsInPage or MaxRowsInPage, and finally a cap at MaxRowsInPage. For example,
            // ListPageSize 0, no setting, profile 50 and cap 100 give 50; a setting of "500" gives
            // 100.
            int pageSize = item.ListPageSize;
            int pageIndex = 0;
            // The LoadDataSetting and profile steps run only when paging settings exist; without
            // them the region's own size and the global options decide.
            Regions regions = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.Paging;
            if (regions != null)
            {
                PagingInfo pagingInfo = (PagingInfo)(Dictionary<string, object>)regions[item.ID.ToString()];
                if (!string.IsNullOrEmpty(pagingInfo.PageSize))
                {
                    // Int32.Parse throws when the stored PageSize or CurrentPage text is not a
                    // number.
                    pageSize = Int32.Parse(pagingInfo.PageSize);
                }

                if (pageSize <= 0)
                {
                    // A profile value that cannot be converted is ignored, and the global
                    // fallbacks below apply.
                    try
                    {
                        object tempObject;
                        this._datainputProfile.TryGetValue("PageSize", out tempObject);
                        if (tempObject != null)
                        {
                            pageSize = Convert.ToInt32(tempObject);
                        }
                    }
                    catch
                    {
                    }
                }

                if (!string.IsNullOrEmpty(pagingInfo.CurrentPage))
                {
                    pageIndex = Int32.Parse(pagingInfo.CurrentPage);
                }
            }

            int rowsInPage;
            if (pageSize <= 0)
            {
                rowsInPage = DataOptions.RowsInPage;
                pageSize = rowsInPage > 0 ? rowsInPage : DataOptions.MaxRowsInPage;
            }

            if (pageSize > DataOptions.MaxRowsInPage)
            {
                pageSize = DataOptions.MaxRowsInPage;
            }

            //设置分页条中的pageSize值
            if (pageSize > 0 && pageIndex >= 0)
            {
                // Online requests write the size onto the page tag in FormData; web requests store
                // a PageCountTag per region in the user data dictionary PagingSetting, replacing
                // any earlier tag, which UpdateWebPageItem later fills with the page count.
                if (!_isWebRequest)
                {
                    FormDataFixed fixedReg = (FormDataFixed)(Dictionary<string, object>)formData.Tags;
                    PageCountTag pageTag = (PageCountTag)(Dictionary<string, object>)fixedReg[item.ID.ToString()];
                    pageTag.PageSize = pageSize.ToString();
                }
                else
                {
                    PageCountTag webPageTag = new PageCountTag();
                    webPageTag.PageSize = pageSize.ToString();
                    webPageTag.PageIndex = pageIndex.ToString();
                    if (RunInfo.UserData.ContainsKey("PagingSetting"))
                    {
                        IDictionary<string, object> keyToPagingSetting = (IDictionary<string, object>)RunInfo.UserData["PagingSetting"];
                        if (keyToPagingSetting.ContainsKey(item.ID.ToString()))
                        {
                            keyToPagingSetting[item.ID.ToString()] = webPageTag;
                        }
                        else
                        {
                            keyToPagingSetting.Add(item.ID.ToString(), webPageTag);
                        }
                    }
                    else
                    {
                        Dictionary<string, object> keyToPagingSetting = new Dictionary<string, object>();
                        keyToPagingSetting.Add(item.ID.ToString(), webPageTag);
                        RunInfo.UserData.Add("PagingSetting", keyToPagingSetting);
                    }
                }

                // Page information goes to whichever query RegionQuery will read. When the size
                // ends up not positive, this block is skipped and all rows are read.
                if (isTotaling)
                {
                    dataGroupQuery.SetPagingInfo(pageSize, pageIndex);
                }
                else
                {
                    dataQuery.SetPagingInfo(pageSize, pageIndex);
                }
                this._pageSetInfo.PageIndex = pageIndex;
                this._pageSetInfo.PageSize = pageSize;
            }
        }

        /// <summary>
        /// 格式化排序串 注：与FormEditorBase中重复
        /// </summary>
        /// <param name="sortExpr">自定义排序表达式</param>
        /// <param name="sortDefineList">排序规则对象集</param>
        private void OnFormatToSortExpr(string sortExpr, ref IList<SortDefine> sortDefineList)
        {
            // Empty text returns at once and leaves the list untouched, so the caller's default
            // sort can still apply.
            if (string.IsNullOrEmpty(sortExpr))
            {
                return;
            }

            //表示为空即匹配用户设置的排序规则
            if (sortDefineList == null)
            {
                sortDefineList = new List<SortDefine>();
            }
            // Each ';'-separated item must end in '+' for ascending or '-' for descending:
            // "T[A]+;T[B]-" gives T[A] ascending then T[B] descending, and an item ending in any
            // other character is dropped.
            string[] str = sortExpr.Split(';');
            for (int i = 0; i < str.Length; i++)
            {
                //正序还是倒序标志
                string c = str[i].Substring(str[i].Length - 1, 1);
                if (c.Equals("+") || c.Equals("-"))
                {
                    SortDefine sort = new SortDefine();
                    sort.SortExpression = str[i].Substring(0, str[i].Length - 1);
                    sort.IsDescending = c.Equals("-");
                    sortDefineList.Add(sort);
                }
            }
        }

        /// <summary>
        /// 获得排序字段的Field0123.......(第一优先级，表名[编码]（区分正序倒序）;第二优先级，表2名[编码]（）;...第N优先级表N名[编码])
        /// </summary>
        /// <param name="sortItemDefs">排序字段信息集合</param>
        /// <returns>排序字段表达式</returns>
        private string OnGetItemSortExpr(Dictionary<string, SortItemDef> sortItemDefs)
        {
            if (sortItemDefs == null || sortItemDefs.Count == 0)
            {
                return string.Empty;
            }

            string sortExpr = string.Empty;
            // The items are emitted in the order of their Sequence.
            foreach (KeyValuePair<string, SortItemDef> sortItemDef in sortItemDefs.OrderBy(p => p.Value.Sequence))
            {
                // Sequence 2 with "B-" and Sequence 1 with "A+" give "A+;B-;", and the trailing
                // ';' is then trimmed, leaving the form OnFormatToSortExpr parses.
                sortExpr += sortItemDef.Value.SortExpr + ";";
            }

            if (!string.IsNullOrEmpty(sortExpr))
            {
                sortExpr = sortExpr.TrimEnd(';');
            }

            return sortExpr;//格式：时间[IdTime]+;地点[IdPlace]-;之类
        }

        /// <summary>
        /// 是否有排序设置临时配置参数集合
        /// </summary>
        /// <param name="filterTempSetDef">当前条件模板临时配置参数</param>
        /// <param name="itemSortExpr">排序设置子项表达式</param>
        /// <returns>true ，存在</returns>
        private bool HasSortItemTempProfile(FilterTempSetDef filterTempSetDef, out string itemSortExpr)
        {
            itemSortExpr = string.Empty;
            // True whenever the template holds sort items; the expression is built from them by
            // OnGetItemSortExpr.
            if (filterTempSetDef == null || filterTempSetDef.SortItemDefs == null || filterTempSetDef.SortItemDefs.Count == 0)
            {
                return false;
            }
            itemSortExpr = OnGetItemSortExpr(filterTempSetDef.SortItemDefs);
            return true;
        }

        /// <summary>
        /// 是否有筛选子项临时配置参数集合
        /// </summary>
        /// <param name="filterTempSetDef">当前条件模板临时配置参数</param>
        /// <param name="itemFilterExpr">筛选设置项明细子项</param>
        /// <returns>true ，存在</returns>
        private bool HasFilterItemTempProfile(FilterTempSetDef filterTempSetDef, out string itemFilterExpr)
        {
            itemFilterExpr = string.Empty;
            if (filterTempSetDef == null || filterTempSetDef.FilterItemDefs == null || filterTempSetDef.FilterItemDefs.Count == 0)
            {
                return false;
            }

            // Conditions are joined with " and " in dictionary order: "A>1" and "B<2" give "A>1
            // and B<2". An empty condition at the start leaves the text empty, so the next one is
            // added without " and ".
            foreach (var item in filterTempSetDef.FilterItemDefs)
            {
                if (string.IsNullOrEmpty(itemFilterExpr))
                {
                    itemFilterExpr += item.Value.CurrentCondition;
                }
                else
                {
                    itemFilterExpr += " and " + item.Value.CurrentCondition;
                }
            }

            return true;
        }

        /// <summary>
        /// 处理方案筛选子项配置参数集合
        /// </summary>
        /// <remarks>用于方案子项筛选条件表达式注入表达式引擎，及下游引用</remarks>
        /// <param name="regionId">终端区域ID</param>
        private void HandleFilterPlanItemProfile(int regionId)
        {
            // The key combines form and region, for example form 7 and region 12 give
            // "DataInputRegFilterPlanFilterItemDefs_7_12". The old entry is removed first, so a
            // region whose profile has no plans leaves nothing behind in user data.
            var dictionaryKey = "DataInputRegFilterPlanFilterItemDefs_" + Convert.ToString(RunInfo.FormId) +
                             "_" + Convert.ToString(regionId);

            if (RunInfo.UserData.ContainsKey(dictionaryKey))
            {
                RunInfo.UserData.Remove(dictionaryKey);
            }

            object tempObject;
            this._datainputProfile.TryGetValue("Filter", out tempObject);
            var filterSetDef = tempObject as FilterSetDef;
            if (filterSetDef == null || filterSetDef.PlanFilterItemDefs == null || filterSetDef.PlanFilterItemDefs.Count == 0)
            {
                return;
            }

            RunInfo.UserData[dictionaryKey] = filterSetDef.PlanFilterItemDefs;
        }

        /// <summary>
        /// 是否有筛选方案临时配置参数集合
        /// </summary>
        /// <param name="filterTempSetDef">当前条件模板临时配置参数</param>
        /// <param name="usedPlan">使用的方案</param>
        /// <returns>true ，存在</returns>
        private bool HasFilterPlanTempProfile(FilterTempSetDef filterTempSetDef, out PlanFilterItemDef usedPlan)
        {
            usedPlan = null;
            // True only when the template names a plan and that plan ID exists among the profile's
            // plan items; usedPlan then holds the matching plan.
            if (filterTempSetDef == null || string.IsNullOrEmpty(filterTempSetDef.UsedPlanId))
            {
                return false;
            }

            object tempObject;
            this._datainputProfile.TryGetValue("Filter", out tempObject);
            var filterSetDef = tempObject as FilterSetDef;
            if (filterSetDef == null || filterSetDef.PlanFilterItemDefs == null || filterSetDef.PlanFilterItemDefs.Count == 0)
            {
                return false;
            }

            return filterSetDef.PlanFilterItemDefs.TryGetValue(filterTempSetDef.UsedPlanId, out usedPlan);
        }

        /// <summary>
        /// 获取当前条件模板临时配置参数
        /// </summary>
        /// <param name="regionId">区域id</param>
        /// <returns>条件模板临时配置参数</returns>
        private FilterTempSetDef GetFilterTempSetDef(int regionId)
        {
            object tempTempSetDefsObject;
            // The cache may be stored as a typed dictionary or as Dictionary<string, object>; the
            // second form is copied into a typed one, and values of another type become null
            // entries.
            if (!RunInfo.UserData.TryGetValue("DataInputRegFilterTempSetDefCache", out tempTempSetDefsObject))
            {
                return null;
            }

            if (tempTempSetDefsObject == null)
            {
                return null;
            }

            var tempTempSetDefs = tempTempSetDefsObject as Dictionary<string, FilterTempSetDef>;
            if (tempTempSetDefs == null)
            {
                var tempDict = tempTempSetDefsObject as Dictionary<string, object>;
                if (tempDict == null || tempDict.Count == 0)
                {
                    return null;
                }

                tempTempSetDefs = new Dictionary<string, FilterTempSetDef>();
                FilterTempSetDef def;
                foreach (var pair in tempDict)
                {
                    def = pair.Value as FilterTempSetDef;
                    tempTempSetDefs.Add(pair.Key ,def);
                }
            }

            if (tempTempSetDefs.Count == 0)
            {
                return null;
            }

            // Templates are keyed "{formId}_{regionId}", for example "7_12".
            var filterTempSetKey = Convert.ToString(RunInfo.FormId) + "_" + Convert.ToString(regionId);

            FilterTempSetDef resultTemp;
            if (tempTempSetDefs.TryGetValue(filterTempSetKey, out resultTemp))
            {
                return resultTemp;
            }

            return null;
        }

        /// <summary>
        /// 处理当前数据的排序参数条件
        /// </summary>
        /// <param name="regionId">区域id</param>
        /// <param name="sortExpr">输出兼容的排序条件</param>
        private void HandleSortTempSetDef(int regionId, out string sortExpr)
        {
            sortExpr = String.Empty;
            FilterTempSetDef filterTempSetDef = GetFilterTempSetDef(regionId);
            //------------------处理方案---------------------
            PlanFilterItemDef usedPlan;
            //保存到profile时要把方案的排序跟条件一起保存；保存及用方案方式生成都保存到FilterTempSetDef的PlanSortExpr，PlanFilterExpr
            bool hasFilterPlanTemp = HasFilterPlanTempProfile(filterTempSetDef, out usedPlan);
            // A selected plan's sort expression wins over item-level sort settings; with neither,
            // sortExpr stays empty and GetSortDefine falls back further.
            if (hasFilterPlanTemp)
            {
                sortExpr = usedPlan.PlanSortExpr;
            }
            else//--------------处理子项----------------
            {
                string itemSortExpr;
                bool hasSortItemTemp = HasSortItemTempProfile(filterTempSetDef, out itemSortExpr);
                if (hasSortItemTemp)
                {
                    sortExpr = itemSortExpr;
                }
            }
        }

        /// <summary>
        /// 处理当前数据的筛选参数条件
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="filterCondition">输出兼容的筛选条件</param>
        private void HandleFilterTempSetDef(DataRegionDefine item, out string filterCondition)
        {
            filterCondition = string.Empty;

            // Plan items are republished to user data on every call, before the template is read.
            HandleFilterPlanItemProfile(item.ID);

            FilterTempSetDef filterTempSetDef = GetFilterTempSetDef(item.ID);
            PlanFilterItemDef usedPlan;
            bool hasFilterPlanTemp = HasFilterPlanTempProfile(filterTempSetDef, out usedPlan);
            // A selected plan's filter wins; item-level filters are used only when no plan is
            // selected.
            if (hasFilterPlanTemp)
            {
                filterCondition = usedPlan.PlanFilterExpr;
                return;
            }

            string itemFilterExpr;
            bool hasFilterItemTemp = HasFilterItemTempProfile(filterTempSetDef, out itemFilterExpr);
            if (hasFilterItemTemp)
            {
                filterCondition = itemFilterExpr;
            }
        }

        /// <summary>
        /// 筛选过滤
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="dataQuery">数据查询对象</param>
        private void Filter(DataRegionDefine item, SetingOutline outline, IGroupingQuery dataGroupQuery, IDataQuery dataQuery)
        {
            // Reading the total settings here also reloads the region's profile.
            TotalSetDef totalSetDef = GetRegTotalInfo(item);

            if (_isWebRequest)
            {
                string filterCondition = string.Empty;

                #region 旧方法和条件模板筛选项已一起并在filterCondition中，下面的会继续扩充

                // The web filter joins the region's own condition and the template filter with "
                // and ": "A>1" and "B<2" give "A>1 and B<2".
                if (!string.IsNullOrEmpty(item.FilterCondition))
                {
                    filterCondition += item.FilterCondition;
                }

                #endregion

                string tmpFilterCond;
                HandleFilterTempSetDef(item, out tmpFilterCond);

                if (!string.IsNullOrEmpty(tmpFilterCond))
                {
                    if (string.IsNullOrEmpty(filterCondition))
                    {
                        filterCondition += tmpFilterCond;
                    }
                    else
                    {
                        filterCondition += (" and " + tmpFilterCond);
                    }
                }

                // The filter goes to the grouping query when total settings exist and to the plain
                // query otherwise, and the merger-report filter is then appended to that same
                // query.
                bool isTotalState = totalSetDef != null;
                if (!string.IsNullOrEmpty(filterCondition))
                {
                    if (isTotalState)
                    {
                        dataGroupQuery.RowFilter = filterCondition;
                    }
                    else
                    {
                        dataQuery.RowFilter = filterCondition;
                    }
                }

                ExpandRowFilterByMergerReport(item, dataGroupQuery, dataQuery, isTotalState);
            }
            else
            {
                FilterOnline(item, outline, dataGroupQuery, dataQuery, totalSetDef);
            }
        }

        /// <summary>
        /// 筛选过滤(Online页面)
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="dataQuery">数据查询对象</param>
        /// <param name="totalSetDef">总体合计参数设置</param>
        private void FilterOnline(DataRegionDefine item, SetingOutline outline, IGroupingQuery dataGroupQuery, IDataQuery dataQuery, TotalSetDef totalSetDef)
        {
            object tempObject;
            this._datainputProfile.TryGetValue("Filter", out tempObject);
            FilterSetDef filterSetDef = tempObject as FilterSetDef;
            Regions LoadDataSetting_Filter = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.Filter;
            FilterInfo filterInfo = (FilterInfo)(Dictionary<string, object>)LoadDataSetting_Filter[item.ID.ToString()];
            string tempCondition = string.Empty;
            // The condition starts with the region's FilterCondition and appends the profile's
            // CurrentKey with " and " when the profile has conditions and a current key; the
            // filter box condition is used only when both are empty and the outline's IsFilter is
            // "true".
            if (!string.IsNullOrEmpty(item.FilterCondition))
            {
                tempCondition += item.FilterCondition;
            }
            // 添加筛选设置
            if (filterSetDef != null && filterSetDef.FilterCondition.Count > 0 && !string.IsNullOrEmpty(filterSetDef.CurrentKey))
            {
                string str = string.IsNullOrEmpty(tempCondition) ? filterSetDef.CurrentKey : " and " + filterSetDef.CurrentKey;
                tempCondition += str;
            }
            if (string.IsNullOrEmpty(tempCondition) && !string.IsNullOrEmpty(filterInfo.Condition) && outline.IsFilter == "true")
            {
                tempCondition = filterInfo.Condition;
            }

            // Total state here needs both a saved filter profile and total settings, while the web
            // path needs only total settings.
            bool isTotalState = filterSetDef != null && totalSetDef != null;
            if (isTotalState)
            {
                if (!string.IsNullOrEmpty(tempCondition))
                {
                    dataGroupQuery.RowFilter = tempCondition;
                }

                // Filter runs after Total in GetRegData, so the OlnyTotal setting replaces the
                // WantDetail that Total chose: "true" shows totals only, anything else shows
                // details as well.
                bool olnyTotal = false;
                if (((Dictionary<string, object>)RunInfo.LoadDataSetting.Filter).ContainsKey(item.ID.ToString()))
                {
                    Dictionary<string, object> temp = (Dictionary<string, object>)((Dictionary<string, object>)RunInfo.LoadDataSetting.Filter)[item.ID.ToString()];
                    if (temp.ContainsKey("OlnyTotal"))
                    {
                        olnyTotal = temp["OlnyTotal"].Equals("true");
                    }
                }

                dataGroupQuery.WantDetail = !olnyTotal;
            }
            else if (!string.IsNullOrEmpty(tempCondition))
            {
                dataQuery.RowFilter = tempCondition;
            }

            ExpandRowFilterByMergerReport(item, dataGroupQuery, dataQuery, isTotalState);
        }

        /// <summary>
        /// 根据筛选的合并报表操作筛选条件
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="dataQuery">数据查询对象</param>
        /// <param name="isTotalState">是否合计状态</param>
        private void ExpandRowFilterByMergerReport(DataRegionDefine item, IGroupingQuery dataGroupQuery, IDataQuery dataQuery, bool isTotalState)
        {
            // The merger-report filter for this region is appended with " and ", or becomes the
            // whole filter when none is set: "A>1" plus "B=2" gives "A>1 and B=2". isTotalState
            // picks the same query the caller filtered.
            if (RunInfo.RowFilter != null && RunInfo.RowFilter.ContainsKey(item.ID) && !string.IsNullOrEmpty(RunInfo.RowFilter[item.ID]))
            {
                if (isTotalState)
                {
                    if (string.IsNullOrEmpty(dataGroupQuery.RowFilter))
                    {
                        dataGroupQuery.RowFilter = RunInfo.RowFilter[item.ID];
                    }
                    else
                    {
                        dataGroupQuery.RowFilter += " and " + RunInfo.RowFilter[item.ID];
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(dataQuery.RowFilter))
                    {
                        dataQuery.RowFilter = RunInfo.RowFilter[item.ID];
                    }
                    else
                    {
                        dataQuery.RowFilter += " and " + RunInfo.RowFilter[item.ID];
                    }

                }
            }
        }


        /// <summary>
        /// 总计
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="totalGrade">合计级次</param>
        /// <param name="totalingInfo">按设置，未登录合计菜单也要计算的合计信息</param>
        /// <returns>是否需要合计</returns>
        private bool Total(DataRegionDefine item, SetingOutline outline, IGroupingQuery dataGroupQuery, out string totalGrade, out TotalingInfo totalingInfo)
        {
            // Returns true only when both a total grade and a total code are found; on false the
            // caller reads the plain query.
            totalGrade = null;
            Regions LoadDataSetting_Totaling = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.Totaling;
            // A region without totaling info gets a new TotalingInfo here, which is returned
            // through the out parameter but not written back into LoadDataSetting.
            totalingInfo = (TotalingInfo)(Dictionary<string, object>)LoadDataSetting_Totaling[item.ID.ToString()];

            if (totalingInfo == null)
            {
                totalingInfo = new TotalingInfo();
            }

            string illegalCode;

            // An illegal total code turns totaling off without any message from this method.
            EnumLevelProvider.IsDataRegTotalCodeLegal(RunInfo.WorkingTask.ID, item, out illegalCode);

            if (!string.IsNullOrEmpty(illegalCode))
            {
                return false;
            }

            TotalSetDef totalSetDef = GetRegTotalInfo(item);

            if (totalSetDef == null || string.IsNullOrEmpty(totalSetDef.FloadTotalCode))
            {
                return false;
            }

            // Changed region total settings invalidate the saved profile: it is removed from the
            // current profile, deleted for the user, and totaling is off for this load.
            bool changeFlag = DataInputCommon.IsRegTotalInfoChange(item, totalSetDef);
            if (changeFlag)
            {
                _datainputProfile.Remove("Totaling");
                TotalSetProfileProvider.DeleteProfile(Nep.Context.GetRolContext(RunInfo.Context).UserID, RunInfo.FormId, item.ID);
                return false;
            }

            // Totaling runs when either the saved settings or the outline ask for it; only-sum
            // from either source hides detail rows.
            if (totalSetDef.IsTotal || outline.IsTotal == "true")
            {
                if (totalSetDef.IsOnlySum || totalingInfo.OnlySum == "true")
                {
                    dataGroupQuery.WantDetail = false;
                    totalingInfo.OnlySum = "true";
                }
                else
                {
                    dataGroupQuery.WantDetail = true;
                    totalingInfo.OnlySum = "false";
                }

                // The grade comes from FloadGrade, else from totalingInfo.Total, else from the
                // region's GetherSetting, and whichever is found is copied to totalingInfo.Level.
                if (!string.IsNullOrEmpty(totalSetDef.FloadGrade))
                {
                    totalGrade = totalSetDef.FloadGrade;
                }

                if (string.IsNullOrEmpty(totalGrade) && !string.IsNullOrEmpty(totalingInfo.Total))
                {
                    totalGrade = totalingInfo.Total;
                }

                if (string.IsNullOrEmpty(totalGrade) && !string.IsNullOrEmpty(item.GetherSetting))
                {
                    totalGrade = item.GetherSetting;
                }

                if (!string.IsNullOrEmpty(totalGrade))
                {
                    totalingInfo.Level = totalGrade;
                }

                // FloadTotalCode was already checked as non-empty, so Total is set from it here
                // and the GatherFields fallback below leaves it unchanged.
                if (!string.IsNullOrEmpty(totalSetDef.FloadTotalCode))
                {
                    totalingInfo.Total = totalSetDef.FloadTotalCode;
                }

                if (string.IsNullOrEmpty(totalingInfo.Total) && !string.IsNullOrEmpty(item.GatherFields))
                {
                    totalingInfo.Total = item.GatherFields;
                }

                if (string.IsNullOrEmpty(totalGrade) || string.IsNullOrEmpty(totalingInfo.Total))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="dataGroupQuery">分层级错位合计的查询对象</param>
        /// <param name="dataQuery">数据查询对象</param>
        /// <param name="taskId">任务编号</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        private void Sort(DataRegionDefine item, SetingOutline outline, IGroupingQuery dataGroupQuery, IDataQuery dataQuery, int taskId, IList<DataLinkDefine> dataLinkDefList)
        {
            // Sort items from the user or the defaults go to the plain query; the grouping query
            // is ordered by each ';'-separated GatherFields entry ascending, so "A;B" orders by A
            // then B.
            IList<SortDefine> sortDefineList = GetSortDefine(item, outline, taskId, dataLinkDefList);
            if (sortDefineList.Count > 0)
            {
                foreach (SortDefine sortDefine in sortDefineList)
                {
                    if (!string.IsNullOrEmpty(sortDefine.SortExpression))
                    {
                        dataQuery.AddOrderByItem(sortDefine.SortExpression, sortDefine.IsDescending);
                    }
                }
            }

            if (string.IsNullOrEmpty(item.GatherFields))
            {
                return;
            }
            string[] gatherFields = item.GatherFields.Split(';');
            foreach (string field in gatherFields)
            {
                dataGroupQuery.AddOrderByItem(field, false);
            }
        }

        /// <summary>
        /// 取链接定义的字段信息
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <returns>链接定义的字段信息</returns>
        private IList<FieldDefine> GetFloadCodeFieldList(int taskId, IList<DataLinkDefine> dataLinkDefList)
        {
            // The first link with a numeric expression whose table has business key fields decides
            // the table; null is returned when no such table is found or the task is unknown.
            TableDefine table = null;
            foreach (DataLinkDefine dataLink in dataLinkDefList)
            {
                int fieldId;
                if (int.TryParse(dataLink.LinkExpression, out fieldId))
                {
                    FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                    // A numeric LinkExpression must name an existing field here, as its TableName
                    // is read directly.
                    table = _dataDefineRuntimeController.QueryTableDefineByCode(fieldDefine.TableName);
                    if (table != null && table.BizKeyFieldCount > 0)
                    {
                        break;
                    }
                }
            }

            if (table == null || table.BizKeyFieldCount <= 0)
            {
                return null;
            }

            TaskDefine taskDefine = _runTimeViewController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                return null;
            }

            IList<FieldDefine> fieldDefineList = new List<FieldDefine>();
            // Business key fields are kept in table order, skipping blob fields, shielded values
            // and keys that refer to a master entity of the task.
            for (int i = 0; i < table.BizKeyFieldCount; i++)
            {
                int bizKeyFieldId = table.BizKeyFieldsID[i];
                FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(bizKeyFieldId);
                if (fieldDefine == null || fieldDefine.Type == FieldType.FIELD_TYPE_BLOB || fieldDefine.ValueType == FieldValueType.FIELD_VALUE_SHIELD)
                {
                    continue;
                }
                FieldDefine fieldDefine2 = _dataDefineRuntimeController.QueryFieldDefine(fieldDefine.ReferField);//特别处理：日常编报中排除外部单位
                if (fieldDefine2 != null && taskDefine.MasterEntitiesID.Contains(fieldDefine2.OwnerTableID))
                {
                    continue;
                }
                fieldDefineList.Add(fieldDefine);
            }
            return fieldDefineList;
        }

        /// <summary>
        /// 获取默认的排序规则
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <param name="sortDefineList">排序规则对象集</param>
        private void GetDefaultSortDefineList(int taskId, IList<DataLinkDefine> dataLinkDefList, ref IList<SortDefine> sortDefineList)
        {
            IList<FieldDefine> fieldDefineList = GetFloadCodeFieldList(taskId, dataLinkDefList);

            // Without key fields the list is left as it was. Each key becomes "Table[Code]"
            // ascending, so table T with key CODE gives "T[CODE]".
            if (fieldDefineList == null || fieldDefineList.Count == 0)
            {
                return;
            }
            if (sortDefineList == null)
            {
                sortDefineList = new List<SortDefine>();
            }

            SortDefine sortDefine;
            foreach (FieldDefine fieldDefine in fieldDefineList)
            {

                sortDefine = new SortDefine();
                sortDefine.SortExpression = fieldDefine.TableName + "[" + fieldDefine.Code + "]";
                sortDefine.IsDescending = false;
                sortDefineList.Add(sortDefine);
            }
        }

        /// <summary>
        /// 获取数据区域内的排序规则
        /// </summary>
        /// <param name="item">数据区域定义</param>
        /// <param name="outline">过滤框条件对象</param>
        /// <param name="taskId">任务编号</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        /// <returns>排序规则对象集</returns>
        private IList<SortDefine> GetSortDefine(DataRegionDefine item, SetingOutline outline, int taskId, IList<DataLinkDefine> dataLinkDefList)
        {
            string sortExpr;
            object tempObject;
            // Online requests use the profile's Sort first and the outline's sorting when that is
            // empty and IsSort is "true"; web requests use the template's plan or items. An empty
            // result then falls to the region's SortFieldsList and finally to the business-key
            // default.
            if (!_isWebRequest)
            {
                this._datainputProfile.TryGetValue("Sort", out tempObject);
                sortExpr = tempObject as string;
                if (string.IsNullOrEmpty(sortExpr) && outline.IsSort == "true")
                {
                    //新增Online排序功能
                    Regions LoadDataSetting_Sorting = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.Sorting;
                    SortingInfo sortInfo = (SortingInfo)(Dictionary<string, object>)LoadDataSetting_Sorting[item.ID.ToString()];
                    sortExpr = sortInfo.Sort;
                }
            }
            else
            {
                HandleSortTempSetDef(item.ID, out sortExpr);
            }
            if (string.IsNullOrEmpty(sortExpr) && !string.IsNullOrEmpty(item.SortFieldsList))
            {
                sortExpr = item.SortFieldsList;
            }
            IList<SortDefine> sortDefineList = new List<SortDefine>();
            OnFormatToSortExpr(sortExpr, ref sortDefineList);
            if (sortDefineList == null || sortDefineList.Count == 0)
            {
                GetDefaultSortDefineList(taskId, dataLinkDefList, ref sortDefineList);
            }

            return sortDefineList;
        }

        /// <summary>
        /// 获取区域内数据链接的相关信息
        /// </summary>
        /// <param name="dataLinks">数据链接信息字典</param>
        /// <param name="dataLinkDefList">数据链接定义</param>
        private void PrepareDataLinks(Dictionary<string, object> dataLinks, IList<DataLinkDefine> dataLinkDefList)
        {
            int fieldId;
            FieldDefine fieldDefine;

            foreach (DataLinkDefine item in dataLinkDefList)
            {
                // fieldDefine starts as a blank object, so a link without a positive field ID
                // still gets a description with an empty code and title; it is null only when the
                // lookup itself returns null.
                fieldDefine = new FieldDefine();
                int.TryParse(item.LinkExpression, out fieldId);
                if (fieldId > 0)
                {
                    fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                }
                DataLinkFormat dataFormat = new DataLinkFormat();
                dataFormat.Lid = item.ID.ToString();
                dataFormat.LinkX = item.PosX.ToString();
                dataFormat.LinkY = item.PosY.ToString();
                if (fieldDefine != null)
                {
                    dataFormat.dCM = (int)fieldDefine.FractionDigits;
                }

                if (fieldDefine != null)
                {
                    // For example, row 3, column 4 and a field with code AMT titled Amount give
                    // "[3,4] [AMT] Amount".
                    dataFormat.cD = string.Format("[{0},{1}] [{2}] {3}", item.RowNum, item.ColNum, fieldDefine.Code, fieldDefine.Title);
                }
                else
                {
                    dataFormat.cD = string.Format("[{0},{1}]", item.RowNum, item.ColNum);
                }

                // Enum styles map to "1", "2" and "3", and any style not listed is sent like the
                // none style.
                switch (item.EnumStyle)
                {
                    case DataLinkEnumStyle.DLES_NONE:
                        {
                            dataFormat.vM = "1";
                            break;
                        }
                    case DataLinkEnumStyle.DLES_CODE_AND_TITLE:
                        {
                            dataFormat.vM = "2";
                            break;
                        }
                    case DataLinkEnumStyle.DLES_TITLE:
                        {
                            dataFormat.vM = "3";
                            break;
                        }
                    default:
                        {
                            dataFormat.vM = "1";
                            break;
                        }
                }
                if (fieldDefine != null)
                {
                    // Field types without a case here leave dt unset.
                    switch (fieldDefine.Type)
                    {
                        case FieldType.FIELD_TYPE_DATE:
                            dataFormat.dt = "5";
                            break;
                        case FieldType.FIELD_TYPE_DATETIME:
                            dataFormat.dt = "5";
                            break;
                        case FieldType.FIELD_TYPE_CURRENCY:
                            dataFormat.dt = "2";
                            break;
                        case FieldType.FIELD_TYPE_FLOAT:
                            dataFormat.dt = "2";
                            break;
                        case FieldType.FIELD_TYPE_INTEGER:
                            dataFormat.dt = "3";
                            break;
                        case FieldType.FIELD_TYPE_BOOLEAN:
                            dataFormat.dt = "4";
                            break;
                        case FieldType.FIELD_TYPE_INTEGER64:
                            dataFormat.dt = "1";
                            break;
                        case FieldType.FIELD_TYPE_IMAGE:
                            dataFormat.dt = "6";
                            break;
                        case FieldType.FIELD_TYPE_STRING:
                            dataFormat.dt = "1";
                            break;
                        case FieldType.FIELD_TYPE_TEXT:
                            dataFormat.dt = "1";
                            break;
                    }

                    EntityViewDefine entityView = EntityUtil.GetDefaultViewByFieldDefine(fieldDefine.ReferField);
                    if (entityView != null)
                    {
                        dataFormat.dF = ((BaseDefine)(entityView)).ID.ToString();
                    }
                }

                // An edit mode of none is sent as editable.
                EditMode editMode = EditModeConvert.GetEditMode(item, fieldDefine);
                if (editMode == EditMode.EM_NONE)
                {
                    editMode = EditMode.EM_EDIT;
                }

                dataFormat.iM = ((int)editMode).ToString();

                // Add throws when two links in the list share an ID.
                dataLinks.Add(dataFormat.Lid, dataFormat);
            }
        }

        /// <summary>
        /// 是否浮动行
        /// </summary>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <returns>true,浮动行</returns>
        private bool IsFloadRow(DataRegionDefine dataRegionDefine)
        {
            // True for every region kind other than normal, TDRK_FLOAT included; a null region
            // gives false.
            if (dataRegionDefine != null && dataRegionDefine.RegionKind != DataRegionKind.TDRK_NORMAL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否浮动列
        /// </summary>
        /// <param name="dataRegionDefine">数据区域定义</param>
        /// <returns></returns>
        private bool IsFloadColumn(DataRegionDefine dataRegionDefine)
        {
            // True only for TDRK_FLOAT regions; a null region gives false.
            if (dataRegionDefine != null && dataRegionDefine.RegionKind == DataRegionKind.TDRK_FLOAT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取数据录入页面中的存放交换数据的容器DataInputProfile
        /// </summary>
        /// <param name="dataRegId">数据区域编号</param>
        /// <param name="rolContext">环境对象</param>
        /// <param name="formId">表单编号</param>
        /// <returns>数据录入页面中的存放交换数据的容器DataInputProfile</returns>
        public Dictionary<string, object> GetDataInputProfile(int dataRegId, IContext rolContext, int formId)
        {
            // Reads the region's saved settings into a new dictionary. PageSet is kept only when
            // it parses to a positive number, and Int32.Parse throws on other text; FilterSet and
            // TotalSet are kept whenever present.
            Dictionary<string, object> dataInputProfile = new Dictionary<string, object>();
            object tempObject;
            //读取PageSize数据配置.
            RunInfo.GetDataInputProfile("PageSet", formId, dataRegId, out tempObject);
            if (tempObject != null && Int32.Parse(tempObject.ToString()) > 0)
            {
                if (dataInputProfile.ContainsKey("PageSize"))
                {
                    dataInputProfile["PageSize"] = tempObject;
                }
                else
                {
                    dataInputProfile.Add("PageSize", tempObject);
                }
            }
            //读取筛选配置项.
            RunInfo.GetDataInputProfile("FilterSet", formId, dataRegId, out tempObject);
            if (tempObject != null)
            {
                if (dataInputProfile.ContainsKey("Filter"))
                {
                    dataInputProfile["Filter"] = tempObject;
                }
                else
                {
                    dataInputProfile.Add("Filter", tempObject);
                }
            }
            //读取合计配置项.
            RunInfo.GetDataInputProfile("TotalSet", formId, dataRegId, out tempObject);
            if (tempObject != null)
            {
                if (dataInputProfile.ContainsKey("Totaling"))
                {
                    dataInputProfile["Totaling"] = tempObject;
                }
                else
                {
                    dataInputProfile.Add("Totaling", tempObject);
                }
            }
            //读取排序配置项.
            if (tempObject == null || !((TotalSetDef)tempObject).IsTotal)
            {
                // Reached only when no total set was saved or its IsTotal is false, the check
                // above casting the TotalSet result to TotalSetDef; a saved sort whose text is
                // empty is skipped.
                RunInfo.GetDataInputProfile("SortSet", formId, dataRegId, out tempObject);
                if (tempObject != null && !string.IsNullOrEmpty(tempObject.ToString()))
                {
                    if (dataInputProfile.ContainsKey("Sort"))
                    {
                        dataInputProfile["Sort"] = tempObject;
                    }
                    else
                    {
                        dataInputProfile.Add("Sort", tempObject);
                    }
                }
            }

            return dataInputProfile;
        }

        /// <summary>
        /// 添加空行
        /// </summary>
        /// <param name="floatRegion">网页Online页面数据显示后台接收数据对象</param>
        /// <param name="dataLinks">数据链接定义</param>
        private void AddEmptyFloadRow(FormDataFloadRegion floatRegion, IEnumerable<DataLinkDefine> dataLinks)
        {
            // Blank rows carry an empty key and SC_NORMAL state, so SaveData skips them unless the
            // client changes their state.
            FormDataFloadRegionData regDataItem = new FormDataFloadRegionData();

            regDataItem.Key = string.Empty;
            regDataItem.State = (int)FormDataFloadRegionData.StateCode.SC_NORMAL;

            foreach (var dataLink in dataLinks)
            {
                FormDataCell cell = regDataItem[dataLink.ID.ToString()];
                // Multi-dimension links get their option value; other cells get an empty value,
                // and an empty title only when they have a selector view.
                bool dealWithMultiDim = DealMultiDimLink(dataLink, cell);
                if (dealWithMultiDim)
                {
                    continue;
                }

                cell.Value = string.Empty;
                if (dataLink.SelectorViewID > 0)
                {
                    cell.Title = string.Empty;
                }
            }

            floatRegion.Add(regDataItem);
        }

        /// <summary>
        /// 重置变化的单元格
        /// </summary>
        /// <param name="dataCell">数据单元格</param>
        /// <param name="cellKey">单元格key</param>
        private void ResetColorChangedCells(FormDataCell dataCell, string cellKey)
        {
            // Cells listed in ColorChangedCells under this key get the attribute named by
            // DelAttrName set to "1"; an empty name adds nothing.
            if (!RunInfo.ColorChangedCells.ContainsKey(cellKey))
            {
                return;
            }

            CellColorAttr cellColorAttr = RunInfo.ColorChangedCells[cellKey];
            if (!string.IsNullOrEmpty(cellColorAttr.DelAttrName))
            {
                if (dataCell.Attributes == null)
                {
                    dataCell.Attributes = new CaltaFen.ROL.UI.Model.Types.JsonObject();
                }
                dataCell.Attributes.Add(cellColorAttr.DelAttrName, "1");
            }
        }

        /// <summary>
        /// 设置枚举值
        /// </summary>
        /// <param name="dataCell">数据单元格</param>
        /// <param name="dataRow">数据行</param>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="captionLookupColumn">包含枚举显示标题的列集合</param>
        private void SetEnumValue(FormDataCell dataCell, IDataRow dataRow, DataLinkDefine dataLink, Dictionary<int, int> captionLookupColumn)
        {
            // Only links with a selector view and a non-empty value get a title. The caption
            // column index stored for the link must be positive; the title is then shaped by
            // GetEnumCellShowTitle, and an empty title falls back to the value.
            if (dataLink.SelectorViewID <= 0)
            {
                return;
            }
            string cellValue = dataRow.GetAsString(dataLink);
            if (string.IsNullOrEmpty(cellValue))
            {
                return;
            }
            int captionLookupIndex;
            captionLookupColumn.TryGetValue(dataLink.ID, out captionLookupIndex);
            if (captionLookupColumn.TryGetValue(dataLink.ID, out captionLookupIndex) && captionLookupIndex > 0)
            {
                string cellTitle = dataRow.GetAsString(captionLookupIndex);
                dataCell.Title = GetEnumCellShowTitle(dataLink, dataCell.Value, cellTitle);
            }
            if (string.IsNullOrEmpty(dataCell.Title))
            {
                dataCell.Title = dataCell.Value;
            }

            if (_isWebRequest && !RunInfo.IsForPrint)
            {
                // For web display, inner spaces become "&nbsp;" so that aligned code/title text
                // does not collapse. Trailing spaces are trimmed first.
                if (dataCell.Title.TrimEnd(' ').Contains(" "))
                {
                    // For example, "01 North  " becomes "01&nbsp;North".
                    dataCell.Title = dataCell.Title.TrimEnd(' ').Replace(" ", "&nbsp;");
                }
            }
        }

        /// <summary>
        /// 多维附加信息
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataCell">数据单元格</param>
        /// <returns></returns>
        private bool DealMultiDimLink(DataLinkDefine dataLink, FormDataCell dataCell)
        {
            // Without a dimension item the cell value is cleared, and false lets the caller
            // continue with normal handling.
            MultiDimItem multiDimItem = MultiDimHelper.GetDimItemByLink(dataLink.ID, RunInfo.MultiDimSet);
            if (multiDimItem == null)
            {
                dataCell.Value = string.Empty;

                return false;
            }

            // Items with a reference view set the value and display title only when a value
            // exists; true stops the caller either way.
            if (multiDimItem.ReferViewId > 0)
            {
                if (string.IsNullOrEmpty(multiDimItem.DimValue))
                {
                    return true;
                }
                dataCell.Value = multiDimItem.DimValue;
                dataCell.Title = GetEnumCellShowTitle(dataLink, multiDimItem.DimValue, multiDimItem.DimTitle);
                return true;
            }

            // Other items copy their value and title unless AddMultiDimOption is true, which
            // leaves the cell as it was.
            bool clearOption = RunInfo.UserData.ContainsKey("AddMultiDimOption") &&
                             (bool)RunInfo.UserData["AddMultiDimOption"];

            if (!clearOption && !string.IsNullOrEmpty(multiDimItem.DimValue))
            {
                dataCell.Value = multiDimItem.DimValue;
                dataCell.Title = multiDimItem.DimTitle;
            }

            return true;
        }

        /// <summary>
        /// 获取枚举显示标题
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="cellValue">枚举代码</param>
        /// <param name="cellTitle">枚举名称</param>
        /// <returns>枚举显示标题</returns>
        private string GetEnumCellShowTitle(DataLinkDefine dataLink, string cellValue, string cellTitle)
        {
            // The none style shows the code alone; the code-and-title style joins code, the
            // EnumSplit separator and title with single spaces, e.g. "01" and "North" give "01 " +
            // EnumSplit + " North"; other styles keep the title.
            switch (dataLink.EnumStyle)
            {
                case DataLinkEnumStyle.DLES_NONE:
                    {
                        cellTitle = cellValue;
                        break;
                    }
                case DataLinkEnumStyle.DLES_CODE_AND_TITLE:
                    {
                        cellTitle = cellValue + " " + DataInputCommon.EnumSplit + " " + cellTitle;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return cellTitle;
        }

        /// <summary>
        /// 计算字段返回null时，置灰
        /// </summary>
        /// <param name="rTable">只读数据表</param>
        /// <param name="dataLink">数据链接定义</param>
        /// <param name="dataCell">单元格数据</param>
        private void SetCalcFieldCellColor(IReadonlyTable rTable, DataLinkDefine dataLink, FormDataCell dataCell)
        {
            // Link information without a field definition marks a computed link: its cell is
            // greyed with the row-number color and the link is made read-only. The table must also
            // implement IDataAssist for this cast.
            DataLinkInfo dataLinkInfo = ((CaltaFen.ROL.DataAccess.IDataAssist)rTable).GetDataLinkInfo(dataLink.ID);
            if (dataLinkInfo != null && dataLinkInfo.FieldDefine == null)
            {
                string cellStyle = "{'background-color' : '" + SystemOptionConst.Color_RowNumber + "'}";
                dataCell.Style = cellStyle;
                RunInfo.SetDataLinkReadOnly(dataLink.ID, true);
            }
        }

        /// <summary>
        /// 获取合计设置信息
        /// </summary>
        /// <param name="dataReg">数据区域定义</param>
        /// <returns>合计设置信息</returns>
        public TotalSetDef GetRegTotalInfo(DataRegionDefine dataReg)
        {
            // The region's CancelTotal flag returns null first. Otherwise the profile is reloaded,
            // replacing _datainputProfile, and its saved total set is returned, else the region's
            // default total set, else null. Any exception also yields null.
            try
            {
                bool isCancelTotalInfo = false;
                if (RunInfo.UserData.ContainsKey(String.Format("CancelTotal_{0}", dataReg.ID)))
                {
                    isCancelTotalInfo = (bool)RunInfo.UserData[String.Format("CancelTotal_{0}", dataReg.ID)];
                }
                if (isCancelTotalInfo)
                {
                    return null;
                }

                this._datainputProfile = this.GetDataInputProfile(dataReg.ID, RunInfo.Context, RunInfo.FormId);

                object tempObject;
                this._datainputProfile.TryGetValue("Totaling", out tempObject);

                TotalSetDef totalSetDef = tempObject as TotalSetDef;
                if (totalSetDef != null)
                {
                    return totalSetDef;
                }
                TotalSetDef regDefaultTotalInfo;
                bool flag = DataInputCommon.GetRegDefaultTotalInfo(dataReg, out regDefaultTotalInfo);
                if (flag && regDefaultTotalInfo != null)
                {
                    return regDefaultTotalInfo;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置合计行单元格颜色
        /// </summary>
        /// <param name="dataCell">数据列</param>
        /// <param name="gradeLevel">合计级次</param>
        /// <param name="isTotalRow">是否合计行</param>
        private static void SetTotalCellColor(FormDataCell dataCell, int gradeLevel, bool isTotalRow)
        {
            if (!isTotalRow)
            {
                return;
            }
            string styleColor;
            // The style is picked by grouping level from NormalStyle_TotalRow; a level with no
            // entry leaves the cell's style unchanged.
            DataInputConst.NormalStyle_TotalRow.TryGetValue(gradeLevel, out styleColor);
            if (!string.IsNullOrEmpty(styleColor))
            {
                dataCell.Style = styleColor;
            }
        }

        /// <summary>
        /// 设置合计行单元格颜色
        /// </summary>
        /// <param name="dataCell">数据列</param>
        /// <param name="isCodeNotExistCell">是否合计列维度缺失(层级合计、合并合计、缺省合计)</param>
        private static void SetCodeNotExistColor(FormDataCell dataCell, bool isCodeNotExistCell)
        {
            if (!isCodeNotExistCell)
            {
                return;
            }
            string styleColor = DataInputConst.Style_CodeNotExistRow;
            if (!string.IsNullOrEmpty(styleColor))
            {
                dataCell.Style = styleColor;
            }
        }

        /// <summary>
        /// Builds a row's extent info: TotalGrade from the grouping level, TotalLinkId of the link
        /// that shows that level's total field, and GradeFields listing the grade field names. Null
        /// is returned when any of that information is missing.
        /// </summary>
        private static Dictionary<string, object> GetRowTotalFlag(int grpFlag, Dictionary<int, CaltaFen.ROL.Definitions.DataLinkDefine> fieldToDataLink, CaltaFen.ROL.DataAccess.DataRegTotalInfo dataRegTotalInfo)
        {
            if (dataRegTotalInfo == null)
            {
                return null;
            }

            Dictionary<int, int> grpTotalLevels = dataRegTotalInfo.GradeFlags;
            Dictionary<int, int> grpTotalFields = dataRegTotalInfo.GrpFlagTotalFields;
            if (grpTotalLevels == null || grpTotalFields == null)
            {
                return null;
            }

            Dictionary<string, object> extentInfo = new Dictionary<string, object>();
            extentInfo["TotalGrade"] = dataRegTotalInfo.GetGradeLevel(grpFlag).ToString();

            int totalFieldId;
            // A detail row's flag of -1 is looked up under 0: flag -1 reads the field of level 0,
            // while flag 2 reads level 2.
            if (!grpTotalFields.TryGetValue(grpFlag == -1 ? 0 : grpFlag, out totalFieldId))//有一些合计行数据在合计级次以下层没有指定合计维度信息
            {
                return null;
            }

            DataLinkDefine dataLink;
            if (!fieldToDataLink.TryGetValue(totalFieldId, out dataLink))
            {
                return null;
            }

            extentInfo["TotalLinkId"] = dataLink.ID;

            List<string> grpFieldsLen = new List<string>();
            foreach (KeyValuePair<string, int> pair in dataRegTotalInfo.GradeFieldsLen)
            {
                // Only the key names are listed, joined with commas; the lengths stored with them
                // are not sent.
                grpFieldsLen.Add(pair.Key.ToString(CultureInfo.InvariantCulture));
            }
            if (grpFieldsLen.Count > 0)
            {
                extentInfo["GradeFields"] = string.Join(",", grpFieldsLen.ToArray());
            }

            return extentInfo;
        }

        /// <summary>
        /// Writes the page and record counts of the read table to the region's page tag in
        /// FormData, and the page count to LoadDataSetting's paging info when settings exist.
        /// </summary>
        private void UpdateClientPageItem(int regId, FormDataFixed pageReg, int pageCount, int dataCount)
        {
            PageCountTag pageTag = (PageCountTag)(Dictionary<string, object>)pageReg[regId.ToString()];
            pageTag.PageCount = pageCount.ToString();
            pageTag.RecCount = dataCount.ToString();

            if (RunInfo.LoadDataSetting != null)
            {
                Regions LoadDataSetting_Paging = (Regions)(Dictionary<string, object>)RunInfo.LoadDataSetting.Paging;
                PagingInfo pagingInfo = (PagingInfo)(Dictionary<string, object>)LoadDataSetting_Paging[regId.ToString()];
                pagingInfo.PageCount = pageCount.ToString();
            }
        }

        /// <summary>
        /// Updates only a tag that Paging stored earlier; when there is none, nothing changes.
        /// </summary>
        private void UpdateWebPageItem(int regId, int pageCount)
        {
            if (!RunInfo.UserData.ContainsKey("PagingSetting"))
            {
                return;
            }
            {
                IDictionary<string, object> pagingSetting = (IDictionary<string, object>)RunInfo.UserData["PagingSetting"];
                if (pagingSetting.ContainsKey(regId.ToString()))
                {
                    ((PageCountTag)pagingSetting[regId.ToString()]).PageCount = pageCount.ToString();
                }
            }
        }

        /// <summary>
        /// 设置单元格的长度
        /// </summary>
        /// <param name="region">数据区域定义</param>
        /// <param name="dataLinkitem">数据链接定义</param>
        /// <param name="cell">表格结果集</param>
        private void SetCellDecimalLen(DataRegionDefine region, DataLinkDefine dataLinkitem, FormDataCell cell)
        {
            // Reads the backing field, so FieldDefs must already be built; GetRegData does this
            // when it reads AllowMeasureConvert. Only money-measure fields get a "dCM" attribute:
            // the conversion profile's digits when a profile exists, else the field's own digits.
            string fieldKey = string.Format("{0}_{1}", region.ID, dataLinkitem.ID);
            FieldDefine fieldDefine;
            if (!_fieldDefs.TryGetValue(fieldKey, out fieldDefine))
            {
                return;
            }

            if (fieldDefine == null || !fieldDefine.IsMoneyMeasure)
            {
                return;
            }

            if (MeasureConvertHlp.MeasureConvert != null)
            {
                cell.Attributes["dCM"] = MeasureConvertHlp.MeasureConvert.FractionDigits.ToString();
                return;
            }

            cell.Attributes["dCM"] = fieldDefine.FractionDigits.ToString();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 是否1.5表单编辑
        /// </summary>
        /// <returns>true，是</returns>
        private bool IsLTKYBusiness()
        {
            // The setting is read again while empty; the comparison ignores case and surrounding
            // spaces, so " TRUE " counts as true and a missing setting as false.
            if (string.IsNullOrEmpty(_isLTKYBusiness))
            {
                _isLTKYBusiness = ConfigurationManager.AppSettings["IsLTKYBusiness"];
            }

            if (_isLTKYBusiness != null)
            {
                _isLTKYBusiness = _isLTKYBusiness.Trim().ToLower();
            }

            return "true".Equals(_isLTKYBusiness);
        }
        /// <summary>
        /// 保存表单数据
        /// </summary>
        /// <param name="formData">表单数据</param>
        /// <param name="resultMsg">信息</param>
        /// <returns>是否成功</returns>
        public bool SaveData(FormData formData, out string resultMsg)
        {
            // Holds the cell being written last, so the format, value and key-conflict handlers
            // can mark it as the error cell.
            FormEditorBase<IFormEditorProvider>.CellAttr cellAttr = null;

            try
            {
                var isLTKY = IsLTKYBusiness();

                // With FilterReadOnlyLink on, read-only links are skipped everywhere below.
                bool dataReadOnly = DataOptions.FilterReadOnlyLink;
                // Unless the form is read-only, every written row gets ModifyAuthority(true, true)
                // before its values are set.
                bool formReadOnly = RunInfo.IsFormReadOnly(RunInfo.FormId);

                foreach (var dataRegionDefine in DataRegions)
                {
                    // Each region starts with fresh link lists and indexes, which GetDataQuery
                    // fills.
                    IList<DataLinkDefine> dataLinkDefList = new List<DataLinkDefine>();
                    Dictionary<int, int> dataLinkIndex = new Dictionary<int, int>();
                    Dictionary<int, IList<DataLinkDefine>> fieldDataLinksIndex = new Dictionary<int, IList<DataLinkDefine>>();
                    Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();                            //不使用的时候清空掉

                    IDictionary<int, string> formDataBaseData = null;

                    if (dataRegionDefine.RegionKind == DataRegionKind.TDRK_NORMAL)
                    {
                        if (formData.HasFixed)
                        {
                            // A null query means the region has no usable links, and it is
                            // skipped.
                            IDataQuery dataQuery = GetDataQuery(dataRegionDefine, ref dataLinkDefList, ref dataLinkIndex, ref fieldDataLinksIndex, ref captionLookupColumn);
                            if (dataQuery != null)
                            {
                                using (IDataUpdator dataTable = dataQuery.OpenForUpdate(RunInfo.Context))
                                {
                                    FormDataFixed fixedReg = (FormDataFixed)(Dictionary<string, object>)formData.Fixed;
                                    FormDataFixedRegion regionData = (FormDataFixedRegion)(Dictionary<string, object>)fixedReg[dataRegionDefine.ID.ToString()];
                                    // A null updator skips the region; continue inside using still
                                    // disposes the updator.
                                    if (dataTable == null)
                                    {
                                        continue;
                                    }
                                    bool isNew;
                                    // The new mark left by the last load decides between insert
                                    // and modify; a modified row is located through the row key
                                    // InitVariablesValue recorded.
                                    RunInfo.RegNewRecordMark.TryGetValue(dataRegionDefine.ID, out isNew);
                                    IDataRow insertedRow;
                                    if (isNew)
                                    {
                                        insertedRow = dataTable.AddInsertedRow();

                                        // Defaults are read from a scratch inserted row of a
                                        // separate updator, only for a new record.
                                        formDataBaseData = GetformDataDefaultValue(dataQuery, dataRegionDefine, dataLinkDefList, null);
                                    }
                                    else
                                    {
                                        var rowKeys = MultiDimHelper.GetDataRowKeys(RunInfo.Context, dataTable.RowDimensions,
                                                 RunInfo.DataRegRowKeys[dataRegionDefine.ID], dataRegionDefine.ID, RunInfo.MultiDimSet);
                                        insertedRow = dataTable.AddModifiedRow(rowKeys);
                                    }

                                    bool haveModified = false;
                                    DataInputCommon dataInputCommon = new DataInputCommon();

                                    // For survey tasks the FRDM field is checked for duplicates
                                    // before it is written.
                                    bool isSurveyModel = SurveyFormHelper.IsSurveyTaskDefine(RunInfo.WorkingTask.ID);
                                    if (!formReadOnly)
                                    {
                                        insertedRow.ModifyAuthority(true, true);
                                    }

                                    // Only links present in the submitted region data are written.
                                    foreach (string dataLinkIdString in regionData.DataLinks)
                                    {
                                        int dataLinkId = Int32.Parse(dataLinkIdString);

                                        DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                                        if (dataReadOnly && dataLink.EditMode == DataLinkEditMode.DLEM_READONLY)
                                        {
                                            continue;
                                        }

                                        //SurveyForm调查表贡献值 批量填报 数据校核
                                        FieldDefine fixedRegField = insertedRow.FieldsInfo.GetFieldDefine(dataLinkIndex[dataLinkId]);
                                        // When the new FRDM differs from the stored one, ignoring
                                        // case and spaces, or none is stored, CheckSameFrdm
                                        // searches every entity; a duplicate returns false with
                                        // its message before this region is committed.
                                        if (isSurveyModel && fixedRegField != null && fixedRegField.Code.ToUpper() == "FRDM")
                                        {
                                            string newFrdm = (string)regionData[dataLinkIdString];
                                            if (!string.IsNullOrEmpty(newFrdm))
                                            {
                                                dataQuery.AddColumn(fixedRegField);
                                                using (IDataTable table = dataQuery.ExecuteQuery(RunInfo.Context))
                                                {
                                                    if (table.Count > 0)
                                                    {
                                                        string dbFrdm = table[0].GetAsString(fixedRegField);
                                                        if (string.IsNullOrEmpty(dbFrdm) || newFrdm.Trim().ToUpper() != dbFrdm.Trim().ToUpper())
                                                        {
                                                            resultMsg = CheckSameFrdm(newFrdm, fixedRegField);
                                                            if (!string.IsNullOrEmpty(resultMsg))
                                                            {
                                                                return false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }

                                        // Links the row cannot write are skipped without recording
                                        // a cellAttr.
                                        if (!insertedRow.FieldsInfo.GetCanWrite(dataLinkIndex[dataLinkId], true))
                                        {
                                            continue;
                                        }

                                        #region 填充数据

                                        FormDataCell cell = regionData[dataLinkIdString];
                                        if (fixedRegField != null)
                                        {
                                            // Attachment and image fields merge the submitted JSON
                                            // into the stored BlobFiles, which a new record does
                                            // not have, through FileItemHelper.GetFilesData, and
                                            // always count as a change.
                                            if (fixedRegField.Type == FieldType.FIELD_TYPE_FILE || fixedRegField.Type == FieldType.FIELD_TYPE_IMAGE)
                                            {
                                                var rowKeys = MultiDimHelper.GetDataRowKeys(RunInfo.Context,
                                                     dataTable.RowDimensions, (string)null, dataRegionDefine.ID, RunInfo.MultiDimSet);
                                                var rowData = DataInputCommon.QueryRowDataByKey(rowKeys, RunInfo.Context, dataQuery, fixedRegField.TableName);

                                                BlobFiles files = null;
                                                if (rowData != null && !isNew)
                                                {
                                                    files = (BlobFiles)rowData.GetValue(dataLink).AsObject;
                                                }

                                                JsonArray jsonFromWeb = null;
                                                if (!string.IsNullOrEmpty((string)cell))
                                                {
                                                    jsonFromWeb = (JsonArray)cell.Value;
                                                }

                                                if (files == null && jsonFromWeb != null)
                                                {
                                                    files = new BlobFiles();
                                                }
                                                if (fixedRegField.Type == FieldType.FIELD_TYPE_FILE)
                                                {
                                                    FileItemHelper.GetFilesData(FileItemType.FT_FILE, files, jsonFromWeb,
                                                        _isWebRequest);
                                                }
                                                else if (fixedRegField.Type == FieldType.FIELD_TYPE_IMAGE)
                                                {
                                                    FileItemHelper.GetFilesData(FileItemType.FT_IMAGE, files, jsonFromWeb,
                                                        _isWebRequest);
                                                }

                                                insertedRow.SetValue(dataLink, files);
                                                haveModified = true;
                                                continue;
                                            }
                                        }

                                        // cellAttr names this cell before its value is written, so
                                        // a failure in SetAsString is reported against it.
                                        cellAttr = new FormEditorBase<IFormEditorProvider>.CellAttr();
                                        cellAttr.Lid = dataLinkId;
                                        cellAttr.Rid = dataRegionDefine.ID;
                                        cellAttr.Error = "1";
                                        // An empty cell on a new record that the user did not
                                        // touch takes its field's default value, and that counts
                                        // as a change.
                                        if (string.IsNullOrEmpty(cell.Value))
                                        {
                                            if (isNew)
                                            {
                                                if (cell != null && !cell.Modified && formDataBaseData != null)
                                                {
                                                    string defaultValue;
                                                    formDataBaseData.TryGetValue(dataLinkId, out defaultValue);
                                                    if (!string.IsNullOrEmpty(defaultValue))
                                                    {
                                                        cell = (FormDataCell)defaultValue;
                                                        haveModified = true;
                                                    }

                                                }
                                            }
                                        }

                                        string optionValue;
                                        // An empty selector cell takes the value of its
                                        // multi-dimension option when one exists, which also
                                        // counts as a change.
                                        bool getEnumValueFromOption = MultiDimHelper.TryGetDimValueByLink(dataLinkId, RunInfo.MultiDimSet, cell.Value, out optionValue);

                                        if (getEnumValueFromOption && dataLink.SelectorViewID > 0 && string.IsNullOrEmpty(cell.Value))
                                        {
                                            cell.Value = optionValue;
                                            haveModified = true;
                                        }

                                        // Pasted selector text is converted to its enum value
                                        // before it is written.
                                        string rowSetValue = cell == null ? string.Empty : cell.Value;
                                        if (cell != null && dataLink.SelectorViewID > 0 && formData.IsPaste)
                                        {
                                            rowSetValue = dataInputCommon.GetEnumValue(RunInfo.Context, dataLink, cell.Value);
                                        }

                                        // The enum title is cached together with the stored value
                                        // by CacheDimItemOption below.
                                        string enumTitle = dataInputCommon.GetEnumTitle(RunInfo.Context, dataLink, cell.Value, cell.Title);
                                        if (cell != null && cell.Modified && !haveModified)
                                        {
                                            haveModified = true;
                                        }
                                        // Every writable link is set, but the row is committed
                                        // only when some cell changed.
                                        insertedRow.SetAsString(dataLink, rowSetValue);

                                        string rowLinkValue = insertedRow.GetAsString(dataLink);
                                        MultiDimHelper.CacheDimItemOption(RunInfo.MultiDimSet, dataLinkId, rowLinkValue, enumTitle, isNew);

                                        #endregion
                                    }

                                    // Commit and log happen once per region, after all its cells
                                    // are set.
                                    if (haveModified)
                                    {
                                        dataTable.CommitChanges(true);
                                    }
                                    if (haveModified)
                                    {
                                        this.LogState(FormDataFloadRegionData.StateCode.SC_MODIFIED, false, dataRegionDefine);
                                    }
                                }
                            }

                        }
                    }
                    #region 浮动区域解析
                    else
                    {
                        // Float regions are saved row by row according to each row's state code.
                        if (formData.HasFload)
                        {
                            IDataQuery dataQuery = GetDataQuery(dataRegionDefine, ref dataLinkDefList, ref dataLinkIndex, ref fieldDataLinksIndex, ref captionLookupColumn);
                            if (dataQuery != null)
                            {
                                FormDataFload floatReg = (FormDataFload)(Dictionary<string, object>)formData.Fload;

                                // Two updators share the query: one collects deletions, the other
                                // inserts and modifications, and the deletions are committed
                                // first.
                                using (IDataUpdator updator = dataQuery.OpenForUpdate(RunInfo.Context))
                                using (IDataUpdator delUpdator = dataQuery.OpenForUpdate(RunInfo.Context))
                                {
                                    if (updator != null && (floatReg.HasRegion(dataRegionDefine.ID.ToString())))
                                    {
                                        bool modFlag = false;
                                        bool delFlag = false;
                                        FormDataFloadRegion floatRegion = (FormDataFloadRegion)floatReg[dataRegionDefine.ID.ToString()];
                                        // A region without rows moves on to the next region.
                                        if (floatRegion.Count < 1)
                                        {
                                            continue;
                                        }

                                        DataInputCommon dataInputCommon = new DataInputCommon();
                                        for (int idx = 0; idx < floatRegion.Count; idx++)
                                        {
                                            FormDataFloadRegionData regDataItem = (FormDataFloadRegionData)(Dictionary<string, object>)floatRegion[idx];
                                            FormDataFloadRegionData.StateCode stateCode = (FormDataFloadRegionData.StateCode)regDataItem.State;

                                            // Unchanged rows are skipped; the row key sent by the
                                            // client locates the stored row for the others.
                                            if (stateCode == FormDataFloadRegionData.StateCode.SC_NORMAL)
                                            {
                                                continue;
                                            }

                                            DimValueSet rowKeys = MultiDimHelper.GetDataRowKeys(RunInfo.Context, updator.RowDimensions, regDataItem.Key,
                                                dataRegionDefine.ID, RunInfo.MultiDimSet);

                                            switch (stateCode)
                                            {
                                                // Deleted rows go only to the delete updator.
                                                case FormDataFloadRegionData.StateCode.SC_DELETED:
                                                    {
                                                        delFlag = true;
                                                        delUpdator.AddDeletedRow(rowKeys);
                                                        LogState(FormDataFloadRegionData.StateCode.SC_DELETED, false, dataRegionDefine);
                                                        continue;
                                                    }
                                                case FormDataFloadRegionData.StateCode.SC_MODIFIED:
                                                    {
                                                        // A row is modified in place when its dimensions
                                                        // include 序号 or the IsLTKYBusiness setting is on;
                                                        // otherwise it is deleted and inserted again with
                                                        // all its cells.
                                                        if (rowKeys.Dimensions.Contains("序号") || isLTKY)
                                                        {
                                                            modFlag = true;
                                                            IDataRow modifiedRow = updator.AddModifiedRow(rowKeys);

                                                            if (!formReadOnly)
                                                            {
                                                                modifiedRow.ModifyAuthority(true, true);
                                                            }

                                                            foreach (string dataLinkIdString in regDataItem.DataLinks)
                                                            {
                                                                int dataLinkId = Int32.Parse(dataLinkIdString);

                                                                DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                                                                if (dataReadOnly && dataLink.EditMode == DataLinkEditMode.DLEM_READONLY)
                                                                {
                                                                    continue;
                                                                }
                                                                int columnIndex = updator.FieldsInfo.IndexOf(dataLink);
                                                                // Modifications ask GetCanWrite with false, while
                                                                // both insert paths ask with true.
                                                                bool canWrite = updator.FieldsInfo.GetCanWrite(columnIndex, false);
                                                                if (canWrite)
                                                                {
                                                                    int fieldId;
                                                                    FieldDefine fieldDefine = null;
                                                                    if (int.TryParse(dataLink.LinkExpression, out fieldId))
                                                                        fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                                                                    // Image fields merge the submitted JSON into the
                                                                    // stored images of this row.
                                                                    if (fieldDefine != null && fieldDefine.Type == FieldType.FIELD_TYPE_IMAGE)
                                                                    {
                                                                        var rowData = DataInputCommon.QueryRowDataByKey(rowKeys, RunInfo.Context, dataQuery, fieldDefine.TableName);
                                                                        BlobFiles files = null;
                                                                        if (rowData != null)
                                                                        {
                                                                            files = (BlobFiles)rowData.GetValue(dataLink).AsObject;
                                                                        }

                                                                        JsonArray jsonFromWeb = null;
                                                                        if (!string.IsNullOrEmpty((string)regDataItem[dataLinkIdString]))
                                                                        {
                                                                            jsonFromWeb = (JsonArray)regDataItem[dataLinkIdString].Value;
                                                                        }

                                                                        if (files == null && jsonFromWeb != null)
                                                                        {
                                                                            files = new BlobFiles();
                                                                        }
                                                                        FileItemHelper.GetFilesData(FileItemType.FT_IMAGE, files, jsonFromWeb, _isWebRequest);
                                                                        modifiedRow.SetValue(dataLink, files);
                                                                        continue;
                                                                    }

                                                                    // cellAttr records the row index as well, so an
                                                                    // error can be placed in the right float row.
                                                                    cellAttr = new FormEditorBase<IFormEditorProvider>.CellAttr();
                                                                    cellAttr.Lid = dataLinkId;
                                                                    cellAttr.Index = regDataItem.Index;
                                                                    cellAttr.Rid = dataRegionDefine.ID;
                                                                    cellAttr.Error = "1";
                                                                    var cell = regDataItem[dataLinkIdString];
                                                                    string modifyedValue = cell == null ? string.Empty : cell.Value;

                                                                    // Pasted selector text is converted to its enum
                                                                    // value before it is written.
                                                                    if (cell != null && dataLink.SelectorViewID > 0 && formData.IsPaste)
                                                                    {
                                                                        modifyedValue = dataInputCommon.GetEnumValue(RunInfo.Context, dataLink, cell.Value);
                                                                    }
                                                                    modifiedRow.SetAsString(dataLink, modifyedValue);
                                                                }
                                                            }

                                                            LogState(FormDataFloadRegionData.StateCode.SC_MODIFIED, false, dataRegionDefine);
                                                        }
                                                        else
                                                        {
                                                            // Delete-and-insert path: the row key goes to the
                                                            // delete updator and a fresh row with defaults is
                                                            // built, logged as both deleted and inserted.
                                                            modFlag = true;
                                                            delFlag = true;
                                                            delUpdator.AddDeletedRow(rowKeys);
                                                            LogState(FormDataFloadRegionData.StateCode.SC_DELETED, false, dataRegionDefine);

                                                            // Defaults are read once per region and shared by
                                                            // every inserted row.
                                                            if (formDataBaseData == null)
                                                            {
                                                                formDataBaseData = GetformDataDefaultValue(dataQuery, dataRegionDefine, dataLinkDefList, null);
                                                            }
                                                            IDataRow insertedRow = updator.AddInsertedRow();
                                                            if (!formReadOnly)
                                                            {
                                                                insertedRow.ModifyAuthority(true, true);
                                                            }
                                                            foreach (string dataLinkIdString in regDataItem.DataLinks)
                                                            {
                                                                int dataLinkId = Int32.Parse(dataLinkIdString);

                                                                DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                                                                if (dataReadOnly && dataLink.EditMode == DataLinkEditMode.DLEM_READONLY)
                                                                {
                                                                    continue;
                                                                }
                                                                int columnIndex = updator.FieldsInfo.IndexOf(dataLink);
                                                                bool canWrite = updator.FieldsInfo.GetCanWrite(columnIndex, true);
                                                                if (canWrite)
                                                                {
                                                                    int fieldId;
                                                                    FieldDefine fieldDefine = null;
                                                                    if (int.TryParse(dataLink.LinkExpression, out fieldId))
                                                                        fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                                                                    if (fieldDefine != null && fieldDefine.Type == FieldType.FIELD_TYPE_IMAGE)
                                                                    {
                                                                        var rowData = DataInputCommon.QueryRowDataByKey(rowKeys, RunInfo.Context, dataQuery, fieldDefine.TableName);
                                                                        BlobFiles files = null;
                                                                        if (rowData != null)
                                                                        {
                                                                            files = (BlobFiles)rowData.GetValue(dataLink).AsObject;
                                                                        }

                                                                        JsonArray jsonFromWeb = null;
                                                                        if (!string.IsNullOrEmpty((string)regDataItem[dataLinkIdString]))
                                                                        {
                                                                            jsonFromWeb = (JsonArray)regDataItem[dataLinkIdString].Value;
                                                                        }

                                                                        if (files == null && jsonFromWeb != null)
                                                                        {
                                                                            files = new BlobFiles();
                                                                        }
                                                                        FileItemHelper.GetFilesData(FileItemType.FT_IMAGE, files, jsonFromWeb, _isWebRequest);
                                                                        insertedRow.SetValue(dataLink, files);
                                                                    }
                                                                    else
                                                                    {
                                                                        cellAttr = new FormEditorBase<IFormEditorProvider>.CellAttr();
                                                                        cellAttr.Lid = dataLinkId;
                                                                        cellAttr.Index = regDataItem.Index;
                                                                        cellAttr.Rid = dataRegionDefine.ID;
                                                                        cellAttr.Error = "1";
                                                                        string modifyedValue = regDataItem[dataLinkIdString].Value;
                                                                        // An empty, untouched cell takes its default, then
                                                                        // the multi-dimension option value when still empty,
                                                                        // and pasted selector text is finally converted to
                                                                        // its enum value.
                                                                        if (string.IsNullOrEmpty(modifyedValue))
                                                                        {
                                                                            var cell = regDataItem[dataLinkIdString];
                                                                            if (cell != null && !cell.Modified && formDataBaseData != null)
                                                                            {
                                                                                string defaultValue;
                                                                                formDataBaseData.TryGetValue(dataLinkId, out defaultValue);
                                                                                if (!string.IsNullOrEmpty(defaultValue))
                                                                                {
                                                                                    modifyedValue = defaultValue;
                                                                                }
                                                                            }
                                                                        }

                                                                        string optionValue;
                                                                        bool getEnumValueFromOption = MultiDimHelper.TryGetDimValueByLink(dataLinkId, RunInfo.MultiDimSet, modifyedValue, out optionValue);
                                                                        if (getEnumValueFromOption && string.IsNullOrEmpty(modifyedValue))
                                                                        {
                                                                            modifyedValue = optionValue;
                                                                        }

                                                                        if (dataLink.SelectorViewID > 0 && formData.IsPaste)
                                                                        {
                                                                            modifyedValue = dataInputCommon.GetEnumValue(RunInfo.Context, dataLink, modifyedValue);
                                                                        }
                                                                        insertedRow.SetAsString(dataLink, modifyedValue);
                                                                    }
                                                                }
                                                            }
                                                            // ValidateAll runs on the complete inserted row
                                                            // before anything is committed.
                                                            insertedRow.ValidateAll();

                                                            LogState(FormDataFloadRegionData.StateCode.SC_INSERTED, false, dataRegionDefine);
                                                        }
                                                        break;
                                                    }
                                                case FormDataFloadRegionData.StateCode.SC_INSERTED:
                                                    {
                                                        modFlag = true;

                                                        if (formDataBaseData == null)
                                                        {
                                                            formDataBaseData = GetformDataDefaultValue(dataQuery, dataRegionDefine, dataLinkDefList, null);
                                                        }

                                                        IDataRow insertedRow = updator.AddInsertedRow();
                                                        if (!formReadOnly)
                                                        {
                                                            insertedRow.ModifyAuthority(true, true);
                                                        }
                                                        foreach (string dataLinkIdString in regDataItem.DataLinks)
                                                        {
                                                            int dataLinkId = Int32.Parse(dataLinkIdString);

                                                            DataLinkDefine dataLink = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
                                                            if (dataReadOnly && dataLink.EditMode == DataLinkEditMode.DLEM_READONLY)
                                                            {
                                                                continue;
                                                            }
                                                            int columnIndex = updator.FieldsInfo.IndexOf(dataLink);
                                                            bool canWrite = updator.FieldsInfo.GetCanWrite(columnIndex, true);
                                                            if (canWrite)
                                                            {
                                                                int fieldId;
                                                                FieldDefine fieldDefine = null;
                                                                if (int.TryParse(dataLink.LinkExpression, out fieldId))
                                                                    fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);

                                                                if (fieldDefine != null && fieldDefine.Type == FieldType.FIELD_TYPE_IMAGE)
                                                                {
                                                                    // Inserted rows have no stored images, so image
                                                                    // fields start only from the submitted JSON.
                                                                    BlobFiles files = null;

                                                                    JsonArray jsonFromWeb = null;
                                                                    if (!string.IsNullOrEmpty((string)regDataItem[dataLinkIdString]))
                                                                    {
                                                                        jsonFromWeb = (JsonArray)regDataItem[dataLinkIdString].Value;
                                                                    }

                                                                    if (files == null && jsonFromWeb != null)
                                                                    {
                                                                        files = new BlobFiles();
                                                                    }
                                                                    FileItemHelper.GetFilesData(FileItemType.FT_IMAGE, files, jsonFromWeb, _isWebRequest);
                                                                    insertedRow.SetValue(dataLink, files);
                                                                }
                                                                else
                                                                {
                                                                    cellAttr = new FormEditorBase<IFormEditorProvider>.CellAttr();
                                                                    cellAttr.Lid = dataLinkId;
                                                                    cellAttr.Index = regDataItem.Index;
                                                                    cellAttr.Rid = dataRegionDefine.ID;
                                                                    cellAttr.Error = "1";
                                                                    string modifyedValue = regDataItem[dataLinkIdString].Value;
                                                                    if (string.IsNullOrEmpty(modifyedValue))
                                                                    {
                                                                        var cell = regDataItem[dataLinkIdString];
                                                                        if (cell != null && !cell.Modified && formDataBaseData != null)
                                                                        {
                                                                            string defaultValue;
                                                                            formDataBaseData.TryGetValue(dataLinkId, out defaultValue);
                                                                            if (!string.IsNullOrEmpty(defaultValue))
                                                                            {
                                                                                modifyedValue = defaultValue;
                                                                            }
                                                                        }
                                                                    }

                                                                    string optionValue;
                                                                    bool getEnumValueFromOption = MultiDimHelper.TryGetDimValueByLink(dataLinkId, RunInfo.MultiDimSet, modifyedValue, out optionValue);
                                                                    if (getEnumValueFromOption && string.IsNullOrEmpty(modifyedValue))
                                                                    {
                                                                        modifyedValue = optionValue;
                                                                    }

                                                                    if (dataLink.SelectorViewID > 0 && formData.IsPaste)
                                                                    {
                                                                        modifyedValue = dataInputCommon.GetEnumValue(RunInfo.Context, dataLink, modifyedValue);
                                                                    }
                                                                    insertedRow.SetAsString(dataLink, modifyedValue);
                                                                }
                                                            }
                                                        }
                                                        insertedRow.ValidateAll();

                                                        LogState(FormDataFloadRegionData.StateCode.SC_INSERTED, false, dataRegionDefine);
                                                        break;
                                                    }
                                                default:
                                                    break;
                                            }
                                        }
                                        // Deletions commit before the inserts and modifications of
                                        // the other updator.
                                        if (delFlag)
                                        {
                                           delUpdator.CommitChanges();
                                        }
                                        if (modFlag)
                                        {
                                            updator.CommitChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
                // Success is reported and the operation is logged through RunInfo.
                resultMsg = "保存成功！";
                RunInfo.LogOperate();

                return true;
            }
            catch (InvalidStringFormatException ex)
            {
                // Format and value errors set the form's state to 1 and mark the last cell tried
                // as the error cell.
                formData.State = 1;
                if (cellAttr != null)
                {
                    SetErrorCellAttrs(cellAttr);
                }

                resultMsg = ex.Message;
                RunInfo.Context.MarkException(ex);
                return false;

            }
            catch (InvalidDataValueException ex)
            {
                formData.State = 1;
                if (cellAttr != null)
                {
                    SetErrorCellAttrs(cellAttr);
                }

                resultMsg = ex.Message;
                RunInfo.Context.MarkException(ex);
                return false;
            }
            catch (AuthorizationException ex)
            {
                // Authorization and data errors pass their message through without marking a cell.
                resultMsg = ex.Message;
                RunInfo.Context.MarkException(ex);
                return false;
            }
            catch (KeyConflictException ex)
            {
                // A key conflict points the error at the first visible business-key cell of the
                // row whose keys clash, then logs the error outside the transaction.
                string errorDetail = string.Format("保存表单({0})时出错，相同编码的数据行已经存在，不允许重复添加！", FormDefine.Title);
                resultMsg = errorDetail;
                if (cellAttr != null)
                {
                    GetErrorCell(formData, ex.KeyValueSet, ref cellAttr);
                    SetErrorCellAttrs(cellAttr);
                }

                RunInfo.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LOG_ERR, errorDetail, ex.Message, Nep.Context.GetRolContext(RunInfo.Context).UserID, "数据录入", RunInfo.WorkingTask.ID, RunInfo.DataAreaCode));
                RunInfo.Context.MarkException(ex);
                return false;
            }
            catch (ROLDataException ex)
            {
                resultMsg = ex.Message;
                RunInfo.Context.MarkException(ex);
                return false;
            }
            catch (Exception ex)
            {
                // Any other error becomes a user message through FormatAlertMessage and is logged
                // with the form's title.
                string tempMsg = string.Format("保存表单({0})时出错：<br />", FormDefine.Title);
                resultMsg = FormatAlertMessage(tempMsg, ex);
                RunInfo.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LOG_ERR, tempMsg, ex.Message, Nep.Context.GetRolContext(RunInfo.Context).UserID, "数据录入", RunInfo.WorkingTask.ID, RunInfo.DataAreaCode));
                RunInfo.Context.MarkException(ex);
                return false;
            }
        }

        /// <summary>
        /// 检测企业法人代码是否重复
        /// </summary>
        /// <param name="newFrdm">法人代码</param>
        /// <param name="field">法人代码字段</param>
        /// <returns>重复时返回提示信息</returns>
        private string CheckSameFrdm(string newFrdm, FieldDefine field)
        {
            // Replacing the master keys with an empty set makes the query read the field for every
            // entity, not only the current one.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(RunInfo.Context);
            dataQuery.DataAreaCode = RunInfo.DataAreaCode;
            dataQuery.DefaultTaskId = RunInfo.WorkingTask.ID;
            dataQuery.MasterKeys = RunInfo.EntityKeys;
            dataQuery.AddColumn(field);
            dataQuery.MasterKeys = new NameValueSet();
            using (IDataTable rTable = dataQuery.ExecuteQuery(RunInfo.Context))
            {
                for (int i = 0; i < rTable.Count; i++)
                {
                    string frdm = rTable[i].GetValue(field).AsString;

                    // Matching ignores case but not spaces, and null stored values never match;
                    // the method returns the duplicate message or null.
                    if (frdm != null && string.Compare(newFrdm, frdm, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return "企业法人代码重复";
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 检测企业法人代码有效性
        /// </summary>
        /// <param name="frdm">法人代码</param>
        /// <returns>是否有效</returns>
        private string CheckFrdm(string frdm)
        {
            // The text is trimmed and upper-cased, then must be eight letters or digits, an
            // optional dash, and one check character.
            frdm = frdm.Trim().ToUpper();
            Regex reg = new Regex("^[A-Za-z0-9]{8}[-|－|—]{0,1}[0-9|X]$");
            if (!reg.IsMatch(frdm))
            {
                return "企业法人代码格式应为123456789或12345678-9";
            }
            else
            {
                // Dashes are removed so the check character sits at index 8.
                frdm = frdm.Replace("-", string.Empty).Replace("－", string.Empty).Replace("—", string.Empty);
                int[] w = new[] { 3, 7, 9, 10, 5, 8, 4, 2 };
                int i;
                int pby = 0;
                // Digits count as their value and letters A to Z as 10 to 35, each multiplied by
                // its position's weight.
                for (i = 0; i < 8; i++)
                {
                    if (frdm[i] >= '0' && frdm[i] <= '9')
                    {
                        pby += (frdm[i] - '0') * w[i];
                    }
                    else if (frdm[i] >= 'A' && frdm[i] <= 'Z')
                    {
                        pby += (10 + frdm[i] - 'A') * w[i];
                    }
                }

                // For "12345678": 1·3+2·7+3·9+4·10+5·5+6·8+7·4+8·2 = 201, 201 % 11 = 3, and 11 − 3
                // = 8, so the check character must be '8'. A result of 10 requires 'X' and 11
                // requires '0'.
                pby = 11 - pby % 11;
                int y = pby;
                switch (y)
                {
                    case 10:
                        {
                            pby = 'X';
                            break;
                        }
                    case 11:
                        {
                            pby = '0';
                            break;
                        }
                    default:
                        pby += '0';
                        break;
                }

                if (pby != frdm[8])
                {
                    return "您所填写的企业法人代码不符合编制规则";
                }
            }
            return null;
        }

        private void GetErrorCell(FormData formData, DimValueSet dimValue, ref FormEditorBase<IFormEditorProvider>.CellAttr cellAttr)
        {
            // The table comes from the first field linked in the region. Its business key fields
            // are tried in order, and the first one with a linked, positioned and visible cell
            // becomes the error cell; float regions test the row's visibility, others the
            // column's. If none qualifies, cellAttr keeps its values.
            DataRegionDefine region = _runTimeViewController.QueryDataRegionDefine(cellAttr.Rid);
            string tableCode = string.Empty;
            DataLinkDefine dataLink = new DataLinkDefine();
            FormDefine form = _runTimeViewController.QueryFormById(RunInfo.FormId);
            GridData gridData;

            gridData = GridData.bytesToGrid(form.BinaryData);

            bool cellVisible;
            IList<FieldDefine> fieldDefineList = _runTimeViewController.GetAllFieldsByLinksInRegion(cellAttr.Rid);
            if (fieldDefineList.Count > 0)
            {
                tableCode = fieldDefineList.FirstOrDefault().TableName;
            }
            TableDefine tableDefine = _dataDefineRuntimeController.QueryTableDefineByCode(tableCode);
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                if (FieldToDataLink.TryGetValue(fieldId, out dataLink) && dataLink.PosX > 0 && dataLink.PosY > 0)
                {
                    cellVisible = region.RegionKind == DataRegionKind.TDRK_FLOAT ? gridData.getRowVisible(dataLink.PosY) : gridData.getColVisible(dataLink.PosX);
                    if (cellVisible)
                    {
                        cellAttr.Lid = dataLink.ID;
                        cellAttr.Index = GetCellIndex(formData, dimValue, cellAttr.Rid, fieldId);
                        return;
                    }
                }
            }

            return;
        }

        private int GetCellIndex(FormData formData, DimValueSet dimValue, int regionId, int fieldId)
        {
            // The clashing value is the key set's entry for the field's dimension; -1 is returned
            // when the key set lacks it or the field has no link.
            FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
            ISimpleAccess dataWork = DefaultDataAccessProvider.NewSimpleAccess(RunInfo.Context);
            string fieldDimName = dataWork.GetFieldDimensionName(fieldDefine);
            if (dimValue[fieldDimName] == null)
            {
                return -1;
            }
            string dimData = dimValue[fieldDimName].ToString();

            DataLinkDefine dataLink = new DataLinkDefine();
            if (!FieldToDataLink.TryGetValue(fieldId, out dataLink))
            {
                return -1;
            }
            int dataLinkId = dataLink.ID;

            FormDataFload floatReg = (FormDataFload)(Dictionary<string, object>)formData.Fload;
            FormDataFloadRegion floatRegion = (FormDataFloadRegion)floatReg[regionId.ToString()];

            XsltFormStylePermissions permission = new XsltFormStylePermissions();
            // With the XSLT style the result is the row's position among displayed rows: normal
            // and total rows count, deleted rows do not, and changed rows count and are compared.
            // Rows normal, deleted, inserted-and-matching give 1.
            if (DataOptions.UseXsltFormStyle && !permission.IsShieldXsltFormStyle(FormDefine.Code, RunInfo.WorkingTask.ID))
            {
                int cellIndex = 0;
                for (int i = 0; i < floatRegion.Count; i++)
                {
                    FormDataFloadRegionData regDataItem = (FormDataFloadRegionData)(Dictionary<string, object>)floatRegion[i];
                    FormDataFloadRegionData.StateCode stateCode = (FormDataFloadRegionData.StateCode)regDataItem.State;
                    if (stateCode == FormDataFloadRegionData.StateCode.SC_TOTAL || stateCode == FormDataFloadRegionData.StateCode.SC_NORMAL)
                    {
                        cellIndex++;
                        continue;
                    }

                    if (stateCode == FormDataFloadRegionData.StateCode.SC_DELETED)
                    {
                        continue;
                    }

                    if (regDataItem[dataLinkId.ToString()].Value == dimData)
                    {
                        return cellIndex;
                    }
                    cellIndex++;
                }
            }
            else
            {
                // Otherwise only inserted and modified rows are compared, and the matching row's
                // own Index is returned.
                for (int i = 0; i < floatRegion.Count; i++)
                {
                    FormDataFloadRegionData regDataItem = (FormDataFloadRegionData)(Dictionary<string, object>)floatRegion[i];
                    FormDataFloadRegionData.StateCode stateCode = (FormDataFloadRegionData.StateCode)regDataItem.State;

                    if (stateCode == FormDataFloadRegionData.StateCode.SC_TOTAL || stateCode == FormDataFloadRegionData.StateCode.SC_NORMAL || stateCode == FormDataFloadRegionData.StateCode.SC_DELETED)
                    {
                        continue;
                    }

                    if (regDataItem[dataLinkId.ToString()].Value == dimData)
                    {
                        return regDataItem.Index;
                    }
                }
            }

            return -1;
        }

        private IDataQuery GetDataQuery(DataRegionDefine dataRegionDefine, ref IList<DataLinkDefine> dataLinkDefList, ref Dictionary<int, int> dataLinkIndex, ref Dictionary<int, IList<DataLinkDefine>> fieldDataLinksIndex, ref Dictionary<int, int> captionLookupColumn)
        {
            // Columns are added in link order, and dataLinkIndex maps each link ID to its column,
            // which SaveData uses for its field and write checks.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(RunInfo.Context);
            dataQuery.DataAreaCode = RunInfo.DataAreaCode;
            dataQuery.DefaultTaskId = RunInfo.WorkingTask.ID;
            dataQuery.MasterKeys = RunInfo.EntityKeys;
            IList<DataLinkDefine> dataLinks = _runTimeViewController.GetAllLinksInRegion(dataRegionDefine.ID);
            if (dataLinkDefList != null)
            {
                foreach (var linkItem in dataLinks)
                {
                    if (!DataOptions.FilterReadOnlyLink || linkItem.EditMode != DataLinkEditMode.DLEM_READONLY)
                    {
                        dataLinkDefList.Add(linkItem);
                    }
                }
            }
            // With FilterReadOnlyLink off, every link is added to the list. An empty list yields
            // null and the region is skipped.
            if (dataLinkDefList == null || dataLinkDefList.Count < 1)
            {
                return null;
            }

            Dictionary<int, List<DataLinkDefine>> dataLinkDefDic = new Dictionary<int, List<DataLinkDefine>>();
            // With a data version, each link is mapped to the links of this region that share its
            // field.
            if (RunInfo.DataVer > 0)
            {
                IList<FieldDefine> fieldDefineList = _runTimeViewController.GetAllFieldsByLinksInRegion(dataRegionDefine.ID);
                List<FieldDefine> tempfieldDefineList = new List<FieldDefine>();
                foreach (FieldDefine item in fieldDefineList)
                {
                    tempfieldDefineList.Add(item);
                }
                dataLinkDefDic = _runTimeViewController.GetDataLinkByField(tempfieldDefineList, RunInfo.WorkingTask.ID);
            }

            // Cleared so the caption columns describe only this query.
            captionLookupColumn.Clear();
            foreach (var dataLink in dataLinkDefList)
            {
                int colIndex = dataQuery.AddColumn(dataLink);

                dataLinkIndex.Add(dataLink.ID, colIndex);

                int linkExpression;
                if (RunInfo.DataVer > 0 && int.TryParse(dataLink.LinkExpression, out linkExpression) && dataLinkDefDic.ContainsKey(linkExpression))
                {
                    List<DataLinkDefine> linkDefines = new List<DataLinkDefine>();

                    foreach (var linkDefine in dataLinkDefDic[linkExpression])
                    {
                        if (linkDefine.DataRegionID == dataRegionDefine.ID)
                        {
                            linkDefines.Add(linkDefine);
                        }
                    }
                    fieldDataLinksIndex.Add(dataLink.ID, linkDefines);
                }

                // Selector links also get a caption column, whose index is recorded per link.
                if (dataLink.SelectorViewID > 0)
                {
                    int captionLookupColumnIndex = dataQuery.AddCaptionLookupColumn(dataLink, dataLink.SelectorViewID);
                    captionLookupColumn.Add(dataLink.ID, captionLookupColumnIndex);
                }

            }



            return dataQuery;
        }

        private IDictionary<int, string> GetformDataDefaultValue(IDataQuery dataQuery, DataRegionDefine item, IList<DataLinkDefine> dataLinkDefList, IList<DataLinkDefine> totalDataLinkDefList)
        {
            // A grouping query takes the total link list, otherwise the region's links are used. A
            // scratch row inserted into a separate updator reports the default of every field that
            // has one; the updator is disposed without a commit, and links whose read throws get
            // no default.
            IGroupingQuery dataGroupQuery = dataQuery as IGroupingQuery;
            IList<DataLinkDefine> linkDefList = dataGroupQuery != null ? totalDataLinkDefList : dataLinkDefList;

            Dictionary<int, string> defaultValues = new Dictionary<int, string>();

            using (IDataUpdator dataTable = dataQuery.OpenForUpdate(RunInfo.Context))
            {
                IDataRow row = dataTable.AddInsertedRow();

                if (linkDefList != null)
                {
                    string defaultValue;

                    foreach (var linkDef in linkDefList)
                    {
                        defaultValue = null;
                        try
                        {
                            if (HaveDefaultValue(dataTable, linkDef))
                            {
                                defaultValue = row.GetAsString(linkDef);
                            }
                        }
                        catch
                        {
                            defaultValue = null;
                        }

                        if (defaultValue != null)
                        {
                            defaultValues.Add(linkDef.ID, defaultValue);
                        }

                    }
                }
            }


            return defaultValues;
        }

        /// <summary>
        /// Returns the live dictionary, so later saves and deletes add to what the caller holds.
        /// </summary>
        public IDictionary<int, String> GetDataModifyInfo()
        {
            return _dataModifyInfo;
        }

        /// <summary>
        /// 日志状态
        /// </summary>
        /// <param name="stateCode">状态码</param>
        /// <param name="deleteForm">是否删除表单</param>
        /// <param name="dataRegion">数据区域定义</param>
        private void LogState(FormDataFloadRegionData.StateCode stateCode, bool deleteForm, DataRegionDefine dataRegion)
        {
            // Without a form nothing is logged. Only the first message per state code is kept for
            // the helper's life, Reset included, so the region text names the first region that
            // caused it; deleteForm true logs a whole-form deletion under the deleted code.
            if (FormDefine == null)
                return;

            int stateCodeInt = Convert.ToInt32(stateCode);
            string region = "";
            if (dataRegion != null)
                region = string.Format("(区域ID：{0})", dataRegion.ID);

            if (!_dataModifyInfo.ContainsKey(stateCodeInt))
            {
                string changeLog = "";
                if (!deleteForm)
                {
                    switch (stateCode)
                    {
                        case FormDataFloadRegionData.StateCode.SC_DELETED:
                            changeLog = string.Format("删除了表单数据{0}", region);
                            break;
                        case FormDataFloadRegionData.StateCode.SC_INSERTED:
                            changeLog = string.Format("在表单中添加了数据{0}", region);
                            break;
                        case FormDataFloadRegionData.StateCode.SC_MODIFIED:
                            changeLog = string.Format("修改了表单数据{0}", region);
                            break;
                    }
                }
                else
                {
                    changeLog = "删除了整改表单";
                }

                _dataModifyInfo.Add(stateCodeInt, String.Format("{0}(表单ID：{1}，表单名称：{2})", changeLog, FormDefine.ID, FormDefine.Title));
            }
        }
        private void SetErrorCellAttrs(FormEditorBase<IFormEditorProvider>.CellAttr cellAttr)
        {
            // Builds the client's error attributes: lid and rid when positive, index when 0 or
            // more, the error color as text and as integer, and error "1"; the result replaces
            // RunInfo.CellAttrs.
            Dictionary<string, object> cellAttrs = new Dictionary<string, object>();

            if (cellAttr.Lid > 0)
            {
                cellAttrs.Add("lid", cellAttr.Lid);
            }
            if (cellAttr.Rid > 0)
            {
                cellAttrs.Add("rid", cellAttr.Rid);
            }
            if (cellAttr.Index >= 0)
            {
                cellAttrs.Add("index", cellAttr.Index);
            }
            string errorColor = SystemOptionConst.Color_Error;
            cellAttrs.Add("IntbColor", SystemOptionConst.TColorToInt(errorColor));
            cellAttrs.Add("bColor", errorColor);
            if (cellAttr.Error == "1")
            {
                cellAttrs.Add("error", cellAttr.Error);
            }

            RunInfo.CellAttrs = cellAttrs;
        }

        private string FormatAlertMessage(string msg, Exception e)
        {
            // The platform's duplicate-key text and Oracle's ORA-00001 become the duplicate-row
            // message, ORA-01407 becomes the empty-float-code message, and any other error appends
            // the exception's own message.
            if (e.Message.Contains("主键重复，或数据已经被修改，请刷新数据后重试！") || e.Message.Contains("ORA-00001"))
            {
                return msg + "相同编码的数据行已经存在，不允许重复添加！";
            }
            else if (e.Message.Contains("ORA-01407"))
            {
                return msg + "浮动编码不允许为空！";
            }
            else
            {
                return msg + e.Message;
            }
        }

        private bool HaveDefaultValue(IDataUpdator rTable, DataLinkDefine datalinkdef)
        {
            // True when the updator knows the link's field and that field has a non-empty
            // DefaultValue.
            DataLinkInfo dataLinkInfo = rTable.GetDataLinkInfo(datalinkdef.ID);
            if (dataLinkInfo != null && dataLinkInfo.FieldDefine != null && !string.IsNullOrEmpty(dataLinkInfo.FieldDefine.DefaultValue))
            {
                return true;
            }

            return false;
        }

        public bool DeleteFormData(out string resultMsg)
        {
            try
            {
                // With DelMultiDimOption set, each region's query is narrowed to the current
                // multi-dimension row; otherwise everything under the entity keys is deleted.
                bool isFormNew = RunInfo.UserData.ContainsKey("DelMultiDimOption") &&
                                 (bool)RunInfo.UserData["DelMultiDimOption"];

                // modified is shared across regions, so once one region has a read-only link,
                // every later region also takes the DeleteData path.
                bool modified = false;
                bool dataReadOnly = DataOptions.FilterReadOnlyLink;

                foreach (var dataRegionDefine in DataRegions)
                {
                    var allLinksInRegion = _runTimeViewController.GetAllLinksInRegion(dataRegionDefine.ID);

                    IList<DataLinkDefine> dataLinks = new List<DataLinkDefine>();

                    if (allLinksInRegion != null && allLinksInRegion.Count >= 1)
                    {
                        IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(RunInfo.Context);
                        dataQuery.DataAreaCode = RunInfo.DataAreaCode;
                        dataQuery.DefaultTaskId = RunInfo.WorkingTask.ID;
                        dataQuery.MasterKeys = RunInfo.EntityKeys;

                        if (isFormNew)
                        {
                            #region 删除指定表单数据

                            MultiDimHelper.UpdateDataQuery(dataQuery, RunInfo.Context, dataRegionDefine.ID, RunInfo.MultiDimSet, false);

                            #endregion
                        }

                        Dictionary<int, int> dataLinkIndex = new Dictionary<int, int>();
                        Dictionary<int, IList<DataLinkDefine>> captionLookupColumn = new Dictionary<int, IList<DataLinkDefine>>();                            //不使用的时候清空掉
                        Dictionary<int, int> lookupColumnIndex = new Dictionary<int, int>();

                        // Read-only links are left out when the filter option is on; the other
                        // links become columns, with their same-field links and caption columns
                        // recorded.
                        foreach (var dataLinkDefine in allLinksInRegion)
                        {
                            if (dataReadOnly && dataLinkDefine.EditMode == DataLinkEditMode.DLEM_READONLY)
                            {
                                modified = true;
                                continue;
                            }
                            int colIndex = dataQuery.AddColumn(dataLinkDefine);
                            dataLinkIndex.Add(dataLinkDefine.ID, colIndex);
                            dataLinks.Add(dataLinkDefine);

                            int fieldId;
                            if (int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
                            {
                                FieldDefine fieldDefine = _dataDefineRuntimeController.QueryFieldDefine(fieldId);
                                List<FieldDefine> defines = new List<FieldDefine> { fieldDefine };
                                Dictionary<int, List<DataLinkDefine>> dataLinkDefDic = _runTimeViewController.GetDataLinkByField(defines, RunInfo.WorkingTask.ID);

                                List<DataLinkDefine> linkDefines = new List<DataLinkDefine>();

                                foreach (var linkDefine in dataLinkDefDic[fieldId])
                                {
                                    if (linkDefine.DataRegionID == dataRegionDefine.ID)
                                    {
                                        linkDefines.Add(linkDefine);
                                    }
                                }
                                captionLookupColumn.Add(dataLinkDefine.ID, linkDefines);
                            }

                            if (dataLinkDefine.SelectorViewID > 0)
                            {
                                int captionLookupColumnIndex = dataQuery.AddCaptionLookupColumn(dataLinkDefine, dataLinkDefine.SelectorViewID);
                                lookupColumnIndex.Add(dataLinkDefine.ID, captionLookupColumnIndex);
                            }
                        }

                        // When read-only links were skipped, DataInputCommon.DeleteData receives
                        // only the writable links and their columns; otherwise, or with the option
                        // off, DeleteAll removes whole rows.
                        if (dataReadOnly)
                        {
                            if (dataLinks.Count != 0 && dataLinkIndex.Count != 0)
                            {
                                if (modified)
                                {
                                    bool isDeletedForm = DataInputCommon.DeleteData(RunInfo.Context, dataQuery, dataLinks, dataLinkIndex);
                                    if (isDeletedForm)
                                    {
                                        LogState(FormDataFloadRegionData.StateCode.SC_DELETED, true, null);
                                    }
                                }
                                else
                                {
                                    using (IDataUpdator updator = dataQuery.OpenForUpdate(RunInfo.Context, true))
                                    {
                                        updator.DeleteAll();
                                        updator.CommitChanges();
                                        LogState(FormDataFloadRegionData.StateCode.SC_DELETED, true, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (IDataUpdator updator = dataQuery.OpenForUpdate(RunInfo.Context, true))
                            {
                                updator.DeleteAll();
                                updator.CommitChanges();

                                LogState(FormDataFloadRegionData.StateCode.SC_DELETED, true, null);
                            }
                        }

                    }
                }

                // Multi-dimension options are removed for the current row or for the whole form,
                // matching the mode chosen above.
                MultiDimHelper.DeleteDimItemOption(RunInfo.MultiDimSet, isFormNew ? ActionType.DelFormDimRow : ActionType.DelWholeFormDimRow);

                resultMsg = "删除成功！";
                // The user, entity keys and form are logged outside the transaction.
                string logInfo = string.Format("【用户】：{0}<br />【主键】：{1}<br />【表单】：{2}[{3}]",
                       Nep.Context.GetRolContext(RunInfo.Context).UserName, RunInfo.EntityKeys,
                       FormDefine.Title, FormDefine.ID);
                RunInfo.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LOG_OPER, "删除表单", logInfo, Nep.Context.GetRolContext(RunInfo.Context).UserID, "数据录入", RunInfo.WorkingTask.ID, RunInfo.DataAreaCode));

                return true;
            }
            catch (ROLDataException ex)
            {
                resultMsg = ex.Message;
                RunInfo.Context.MarkException(ex);
                return false;
            }
            catch (Exception ex)
            {
                // Errors other than ROL data errors are logged with the same details plus the
                // exception message.
                resultMsg = "删除表单(" + FormDefine.Title + ")时出错.出错原因：" + ex.Message;
                string logInfo = string.Format("【用户】：{0}<br />【主键】：{1}<br />【表单】：{2}[{3}]",
                       Nep.Context.GetRolContext(RunInfo.Context).UserName, RunInfo.EntityKeys,
                       FormDefine.Title, FormDefine.ID);
                RunInfo.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.LOG_ERR, "删除表单(" + FormDefine.Title + ")时出错", logInfo + "<br />" + ex.Message, Nep.Context.GetRolContext(RunInfo.Context).UserID, "数据录入", RunInfo.WorkingTask.ID, RunInfo.DataAreaCode));
                RunInfo.Context.MarkException(ex);
                return false;
            }
        }
        #endregion

        #region 记录状态变化值
        /// <summary>
        /// 重置helper数据
        /// </summary>
        internal void Reset()
        {
            // Clearing _fieldInitedDic forces the form and conversion profile to be read again.
            _formDefine = null;
            // The measure helper object itself is kept, but clearing the markers makes
            // MeasureConvertHlp build a new one; the profile, page information and change log are
            // kept.
            _fieldToDataLink = null;
            _subjectLinkFieldsHelper = null;
            _fieldInitedDic.Clear();
            _dataRegions = null;
            _fieldDefs = null;
        }

        /// <summary>
        /// Only the conversion profile marker is removed; the other caches stay valid.
        /// </summary>
        internal void ResetHaveReadConvertProfile()
        {
            _fieldInitedDic.Remove("haveReadMeasureConvertProfile");
        }
        #endregion

        #region 嵌套类

        #region 主体维度规范控制方法块

        /// <summary>
        /// 主体维度规范控制方法块
        /// </summary>
        private class SubjectLinkFieldsHelper
        {
            /// <summary>
            /// Gives the helper access to RunInfo and FieldToDataLink of the owning helper.
            /// </summary>
            private FormEditorBaseHelper _parent;

            /// <summary>
            /// Each value is a ';'-separated list of field IDs such as "101;102;"; a cell whose
            /// field ID appears in a list is governed by that subject.
            /// </summary>
            private Dictionary<int, string> _subjectLinkFields;                         //fieldKey --> linkIds(有序) <== from par
            private Dictionary<int, DataLinkDefine> _subjectDataLinkDic;                //fieldKey --> LinkDefine    <== from par
            /// <summary>
            /// Filled by SetFixedRegionCell from the fixed row, keeping the first value per
            /// subject, and read by SetFloatRegionCell, so the fixed region must be loaded before
            /// float regions for float cells to keep their values.
            /// </summary>
            private readonly Dictionary<int, string> _subjectValueDic = new Dictionary<int, string>();       //linkKey --> value

            /// <summary>
            /// With subject control off the maps stay empty, and the Set methods change nothing.
            /// </summary>
            internal void Init(FormEditorBaseHelper parent, int formId)
            {
                _parent = parent;
                _subjectLinkFields = new Dictionary<int, string>();
                _subjectDataLinkDic = new Dictionary<int, DataLinkDefine>();
                if (!DataOptions.SubjectLinkFieldsControl)
                {
                    return;
                }

                ISubjectInfoManager subjectInfoManager = new SubSysAndSubjectManager.SubjectInfoManager();
                subjectInfoManager.GetLinkFieldsInForm(formId, out this._subjectLinkFields, out this._subjectDataLinkDic, _parent.FieldToDataLink);
            }

            /// <summary>
            /// The first subject listing this field decides the cell. An empty subject value blanks
            /// the cell's value and title and makes the link read-only; a non-empty one keeps the
            /// value, defaults the title to the value, and leaves the link writable.
            /// </summary>
            internal void SetFixedRegionCell(FormDataCell cell, int linkId, int fieldId, IReadonlyTable rTable)
            {
                foreach (var item in _subjectLinkFields)                //总循环：遍历外部字段
                {
                    if (Array.IndexOf(item.Value.Split(';'), fieldId.ToString()) >= 0)
                    {
                        bool rTableIsNull = (rTable == null || rTable.Count < 1);       //是否数据表为空
                        // The subject value is read from the first row through the subject's own
                        // link; an empty table gives an empty value.
                        string subjectFieldValue = rTableIsNull ? string.Empty : (rTable[0].GetAsString(this._subjectDataLinkDic[item.Key]));

                        if (!_subjectValueDic.ContainsKey(item.Key))
                        {
                            _subjectValueDic.Add(item.Key, subjectFieldValue);
                        }

                        cell.Value = string.IsNullOrEmpty(subjectFieldValue) ? string.Empty : cell.Value;
                        if (string.IsNullOrEmpty(cell.Title))
                        {
                            cell.Title = cell.Value;
                        }
                        cell.Title = string.IsNullOrEmpty(subjectFieldValue) ? string.Empty : cell.Title;

                        this._parent.RunInfo.SetDataLinkReadOnly(linkId, string.IsNullOrEmpty(subjectFieldValue));

                        break;
                    }
                }
            }

            /// <summary>
            /// 将浮动区域中主体维度相关的数据链接设为只读
            /// </summary>
            /// <param name="regionId">区域ID</param>
            internal void SetFloatRegion(int regionId)
            {
                // Used for empty float regions: every field of every subject whose link lies in
                // this region is made read-only. The trailing ';' is trimmed so the split yields
                // no empty entry, and int.Parse throws on an ID that is not a number.
                string[] fieldIdArr;
                DataLinkDefine dataLink;
                foreach (var item in _subjectLinkFields)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }

                    string subjectfieldIds = item.Value.TrimEnd(';');
                    fieldIdArr = subjectfieldIds.Split(';');
                    foreach (string fieldId in fieldIdArr)
                    {
                        _parent.FieldToDataLink.TryGetValue(int.Parse(fieldId), out dataLink);
                        if (dataLink != null && dataLink.DataRegionID == regionId)
                        {
                            this._parent.RunInfo.SetDataLinkReadOnly(dataLink.ID, true);
                        }
                    }
                }
            }

            /// <summary>
            /// Follows the rules of the fixed-cell method, but the subject value comes from the
            /// cache; a subject never read counts as empty, so its cells are blanked and read-only.
            /// </summary>
            internal void SetFloatRegionCell(FormDataCell cell, int linkId, int fieldId)
            {
                foreach (var item in _subjectLinkFields)                //总循环：遍历外部字段
                {
                    if (Array.IndexOf(item.Value.Split(';'), fieldId.ToString()) >= 0)
                    {
                        string subjectFieldValue;
                        if (!_subjectValueDic.TryGetValue(item.Key, out subjectFieldValue))//如果外部字段没有值则内部相应linkId跟外部值一样
                        {
                            subjectFieldValue = string.Empty;
                        }

                        cell.Value = string.IsNullOrEmpty(subjectFieldValue) ? string.Empty : cell.Value;
                        if (string.IsNullOrEmpty(cell.Title))
                        {
                            cell.Title = cell.Value;
                        }
                        cell.Title = string.IsNullOrEmpty(subjectFieldValue) ? string.Empty : cell.Title;

                        this._parent.RunInfo.SetDataLinkReadOnly(linkId, string.IsNullOrEmpty(subjectFieldValue));

                        break;
                    }
                }
            }
        }

        #endregion

        #region 计量单位转换方法块

        /// <summary>
        /// Decides whether and how money-measure values are scaled, from the current user's
        /// conversion profile and the form's measure unit; its markers are separate from the owning
        /// helper's.
        /// </summary>
        internal class MeasureConvertHelper
        {
            #region 计量单位字段
            /// <summary>
            /// 计量单位转换
            /// </summary>
            internal MeasureConvertProfileDefine MeasureConvert;

            /// <summary>
            /// The owning helper, read for RunInfo, FieldDefs and FormDefine.
            /// </summary>
            private FormEditorBaseHelper _parent;
            /// <summary>
            /// Markers for AllowMeasureConvert and AmountConvertInfo, so each is computed once per
            /// helper.
            /// </summary>
            private readonly Dictionary<string, bool> _fieldInitedDic = new Dictionary<string, bool>();
            private bool _allowMeasureConvert;
            private AmountConversionInfo _amountConvertInfo;
            #endregion

            /// <summary>
            /// The profile is read for the current user when the helper is built, which requires
            /// RunInfo to be set; a null profile disables conversion.
            /// </summary>
            public MeasureConvertHelper(FormEditorBaseHelper parent)
            {
                this._parent = parent;
                //计量单位转换
                this.MeasureConvert = MeasureConvertProfileManager.QueryProfile(CaltaFen.Nep.Context.GetRolContext(_parent.RunInfo.Context).UserID);
            }

            #region 计量单位属性

            /// <summary>
            /// True when at least one field linked in the form is a money measure; computed once
            /// from FieldDefs, which builds the field map if it was not built yet.
            /// </summary>
            public bool AllowMeasureConvert
            {
                get
                {
                    if (!_fieldInitedDic.ContainsKey("AllowMeasureConvert"))
                    {
                        //使用计量单位转换
                        _allowMeasureConvert = false;
                        foreach (KeyValuePair<string, FieldDefine> fieldDefine in this._parent.FieldDefs)
                        {
                            if (fieldDefine.Value.IsMoneyMeasure)
                            {
                                _allowMeasureConvert = true;
                                break;
                            }
                        }
                        _fieldInitedDic.Add("AllowMeasureConvert", true);
                    }

                    return _allowMeasureConvert;
                }
            }
            /// <summary>
            /// 金额转换对象
            /// </summary>
            private AmountConversionInfo AmountConvertInfo
            {
                get
                {
                    // Without a profile the marker is set and the value stays null. When the
                    // form's measure unit is not allowable, null is returned before the marker is
                    // set, so the check runs again on the next read.
                    if (!_fieldInitedDic.ContainsKey("AmountConvertInfo"))
                    {
                        if (MeasureConvert != null)
                        {
                            if (!CaltaFen.ROL.BLL.AmountUnitManager.IsAllowableMeasureUnit(_parent.FormDefine.MeasureUnit))
                            {
                                return null;
                            }

                            // The divisor is the profile's own when ConvertByDivisor is set,
                            // otherwise it is derived from the profile's unit title and the form's
                            // measure unit; results round to the profile's fraction digits.
                            double divisor = MeasureConvert.ConvertByDivisor ?
                                MeasureConvert.Divisor : AmountUnitManager.GetDivisorByTitle(MeasureConvert.UnitTitle, this._parent.FormDefine.MeasureUnit);

                            _amountConvertInfo = AmountConversionInfo.NewForRound(divisor, MeasureConvert.FractionDigits, MeasureConvert.UnitTitle);
                        }

                        _fieldInitedDic.Add("AmountConvertInfo", true);
                    }
                    return _amountConvertInfo;
                }
            }

            #endregion

            #region 计量单位公共方法

            /// <summary>
            /// Both overloads add the conversion only when a money field exists, a profile is
            /// loaded and a conversion object could be built.
            /// </summary>
            internal void SetAmountConversionInfo(ref IDataQuery dataQuery)
            {
                if (AllowMeasureConvert && MeasureConvert != null && AmountConvertInfo != null)
                {
                    dataQuery.AddAmountConversionInfo(AmountConvertInfo);
                }
            }

            internal void SetAmountConversionInfo(ref IGroupingQuery dataQuery)
            {
                if (AllowMeasureConvert && MeasureConvert != null && AmountConvertInfo != null)
                {
                    dataQuery.AddAmountConversionInfo(AmountConvertInfo);
                }
            }

            /// <summary>
            /// 是否转换计量单位
            /// </summary>
            /// <param name="fieldDefine">字段定义</param>
            /// <param name="originalData">原始数据</param>
            /// <returns>转换结果</returns>
            internal string GetMeasureConvertData(FieldDefine fieldDefine, string originalData)
            {
                // Converts text only for money fields with a profile and non-empty text: currency,
                // integer and float values are parsed and converted, while 64-bit integers and
                // other types pass through unchanged. Parsing throws on text that is not a number
                // of that type.
                if (AllowMeasureConvert && MeasureConvert != null && fieldDefine.IsMoneyMeasure && !string.IsNullOrEmpty(originalData))
                {
                    IDataVisitor<AbstractData, AmountConversionInfo> visitor = AmountConversionDataVisitor.Instance();
                    switch (fieldDefine.Type)
                    {
                        case FieldType.FIELD_TYPE_CURRENCY:
                            AbstractData result = visitor.OnCurrency(decimal.Parse(originalData), AmountConvertInfo);
                            originalData = result.AsString;
                            break;
                        case FieldType.FIELD_TYPE_INTEGER64:
                            break;
                        case FieldType.FIELD_TYPE_INTEGER:
                            AbstractData result1 = visitor.OnInt(Int32.Parse(originalData), AmountConvertInfo);
                            originalData = result1.AsString;
                            break;
                        case FieldType.FIELD_TYPE_FLOAT:
                            AbstractData result2 = visitor.OnFloat(Double.Parse(originalData), AmountConvertInfo);
                            originalData = result2.AsString;
                            break;
                        default:
                            break;
                    }
                }

                return originalData;
            }
            #endregion
        }

        #endregion

        #endregion
    }
}

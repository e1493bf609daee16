/*
 * Builds a paged view of the recorded incremental changes to one floating region of a form. Action
 * is the entry point: "InitFloatIncrmtDetail" loads the increment list and the first page and
 * sends them with the region's layout as a "FloatData" message, while "PageSelect" reloads the
 * list and puts just the page into Provider["FormData"]. InitFloatIncrmtData must run before
 * LoadFloatFormData, because the loader pages over the FloatDataIncrmtDefines list that it fills.
 * Each page row is rebuilt from a serialized snapshot, then passes through an update row for
 * amount conversion and formatting, and each cell is coloured by its change type.
 */
using System.Collections.Generic;
using System.Linq;
using com.miletra.grid;
using com.miletra.jqobject.filter;
using com.miletra.jqobject.utils;
using com.miletra.query;
using com.miletra.query.constants;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using System;
using com.miletra.expression.common;
using com.miletra.expression.data;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Plugin.Entity;

namespace CaltaFen.ROL.Portal.Modules.Common.CS
{
    /// <summary>
    /// 浮动增量查看
    /// </summary>
    public class ModelTFloatRegIncrmtDetail : Model
    {
        /// <summary>
        /// Rows per page. Pages are 1-based, so page p covers list indexes 10*(p-1) up to 10*p-1.
        /// </summary>
        private const int PageSize = 10;

        /// <summary>
        /// Resolves region, link and form definitions. LoadFloatFormData uses it per row to look up
        /// the link behind each serialized value.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// Kind of the floating region, copied from its definition. It picks which edge gives the
        /// start number sent to the view.
        /// </summary>
        private DataRegionKind _dataRegionKind;

        /// <summary>
        /// Increments for the current version, form and region, rebuilt on every
        /// InitFloatIncrmtData call. Their order sets which rows fall on which page.
        /// </summary>
        private List<FloatDataIncrmtDefine> FloatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();      

        private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// All data links in the region. They are the query's columns and also the cells of every
        /// row that is built.
        /// </summary>
        private IList<DataLinkDefine> _dataLinkDefines = new List<DataLinkDefine>();

        /// <summary>
        /// 浮动行数据总行数
        /// </summary>
        private int _floatRowCount;

        /// <summary>
        /// Links the current task and scheme compute on their own. Their cells get the auto-calc
        /// colour, which wins over the change colour.
        /// </summary>
        private IList<int> _autoCalcDataLinkIds = new List<int>();

        /// <summary>
        /// 数据链接在当前行中的位置
        /// </summary>
        private readonly Dictionary<int, int> _dataLinkIndex = new Dictionary<int, int>();
                
        /// <summary>
        /// 自定义实体枚举
        /// </summary>
        private readonly IEntityViewRuntimeController _entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
        /// <summary>
        /// 自定义实体枚举
        /// </summary>
        private readonly Dictionary<int, IEntityTable> _enumFieldEntityTable = new Dictionary<int, IEntityTable>();

        /// <summary>
        /// Formula scheme picked by InitFloatIncrmtData. It is public and is kept between calls.
        /// </summary>
        public int DefaultSchemeId = 0;
        /// <summary>
        /// 浮动行数据的增量信息
        /// </summary>
        private IList<FloatDataIncrmtDefine> _floatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();

        /// <summary>
        /// Region ID read from Provider["FloatRegId"]. It goes on the message sent to the view.
        /// </summary>
        private int floatRegId;

        private DataRegionDefine dataRegionDefine;

        /// <summary>
        /// Query built anew on each load, with one column per region link and the task, data area
        /// and master keys of the request.
        /// </summary>
        private IDataQuery _dataQuery;

        /// <summary>
        /// Total number of increments, set by each load. It is sent with the first page, so the
        /// view knows the full count.
        /// </summary>
        private int ItemCount;

        /// <summary>
        /// Action
        /// </summary>
        /// <param name="name">动作名称</param>
        public override void Action(string name)
        {
            // Names other than these two do nothing.
            switch (name)
            {
                case "InitFloatIncrmtDetail":
                    InitFloatIncrmtDetail();
                    break;
                case "PageSelect":
                    // The list is fetched again before paging, so each page reflects the
                    // increments stored at that moment.
                    InitFloatIncrmtData();
                    Provider["FormData"] = LoadFloatFormData();
                    break;                
            }
        }        

        private void InitFloatIncrmtData()
        {
            // The unboxing cast needs an int in the provider. Any other type throws
            // InvalidCastException.
            floatRegId = (int)Provider["FloatRegId"];
            var formulaSChemeDefine = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context)
                .GetAllFormulaSchemeDefines(Convert.ToInt32(Provider["TaskId"]));
            foreach (var define in formulaSChemeDefine)
            {
                // Takes the first scheme that both calculates and checks.
                if (define.UseCalculate && define.UseCheck )
                {
                    DefaultSchemeId = define.ID;
                    break;
                }
            }

            // The first scheme is used only while the field is still 0. ElementAt(0) throws if the
            // task has no schemes.
            if (DefaultSchemeId==0)
            {
                DefaultSchemeId = formulaSChemeDefine.ElementAt(0).ID;               
            }

            dataRegionDefine = _runTimeViewControl.QueryDataRegionDefine(floatRegId);
            _dataRegionKind = dataRegionDefine.RegionKind;
            IDataMultiVerServices dataMultiVerServices = DataMultiVerFactory.GetDataMultiVerServiceInstance();
            // Increments are keyed per version, form and region. Only the Values are kept, in the
            // order they are enumerated.
            var pkIncrmtDefineDic = dataMultiVerServices.GetFloatTableIncrmtDefines(Convert.ToInt32(Provider["VersionId"]),
                Convert.ToInt32(Provider["FormId"]),
                floatRegId);
            FloatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();
            foreach (var incrmtDefine in pkIncrmtDefineDic.Values)
            {
                FloatDataIncrmtDefines.Add(incrmtDefine);
            }           
        }

        /// <summary>
        /// 初始化增量明细
        /// </summary>
        private void InitFloatIncrmtDetail()
        {
            // Must come first, since the data load below pages over the list it fills.
            InitFloatIncrmtData();

            var csDataItem = new CsDataItem();
            // The load also sets ItemCount, so ItemCount has to be read after this line.
            csDataItem.MyFloatFormData = LoadFloatFormData();
            csDataItem.FloatRegionId = floatRegId;

            // This is a direct cast, so Provider["MasterKeys"] must already hold a NameValueSet
            // here.
            csDataItem.MasterKeys = (NameValueSet)Provider["MasterKeys"];
            csDataItem.FormId = Convert.ToInt32(Provider["FormId"]);
            csDataItem.ItemCount = ItemCount;
            csDataItem.VersionId = Provider["VersionId"].ToString();
            csDataItem.RegionKind = _dataRegionKind;
            // The start number is the region's left column for a horizontal region and its top row
            // for the other listed kinds. Kinds not listed leave it unset.
            switch (_dataRegionKind)
            {
                case DataRegionKind.DRK_HORIZONTAL:
                    csDataItem.FloatRegStartNum = dataRegionDefine.RegionLeft;
                    break;
                case DataRegionKind.DRK_VERTICAL:
                    csDataItem.FloatRegStartNum = dataRegionDefine.RegionTop;
                    break;
                case DataRegionKind.DRK_NORMALGRID:
                    csDataItem.FloatRegStartNum = dataRegionDefine.RegionTop;
                    // For a normal grid, the scroll count is the number of rows spanned, measured
                    // from top to bottom. For example, top 5 and bottom 12 give 7.
                    csDataItem.FloatScrollCount = dataRegionDefine.RegionBottom - dataRegionDefine.RegionTop;
                    break;
                case DataRegionKind.DRK_LINEAR:
                    csDataItem.FloatRegStartNum = dataRegionDefine.RegionTop;
                    break;
            }
            // Hands the first page and the region layout to whatever handles "FloatData".
            SendMessage("FloatData", csDataItem);
        }

        /// <summary>
        /// Rebuilds the form's grid layout from the binary data stored on its definition.
        /// </summary>
        public GridData LoadFloatGridData()
        {
            IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);

            FormDefine formDefine = runTimeViewCtl.QueryFormById(Convert.ToInt32(Provider["FormId"]));
            GridData grid = GridData.bytesToGrid(formDefine.BinaryData);

            return grid;
        }

        private static int GetUserId(IContext context)
        {
            // The direct cast throws InvalidCastException if the resolved context is not a
            // ROLContext.
            ROLContext rolContext = (ROLContext)CaltaFen.Nep.Context.GetRolContext(context);

            return rolContext.UserID;
        }

        /// <summary>
        /// 加载浮动区增量数据
        /// </summary>
        protected FormData LoadFloatFormData()
        {
            // Builds a new FormData on every call, so the result holds only this page's rows.
            FormData hisFormData = new FormData();
            FormDataFload floatFormDataDict = (FormDataFload)hisFormData.Fload;
            // This region entry, keyed by the region ID as a string, collects every row built
            // below.
            FormDataFloadRegion floatFormData = (FormDataFloadRegion)floatFormDataDict[Provider["FloatRegId"].ToString()];
            try
            {
                IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                FormDefine formDefine = runTimeViewCtl.QueryFormById(Convert.ToInt32(Provider["FormId"]));

                AmountConversionInfo amountConvert = null;
                var userProfile = MeasureConvertProfileManager.QueryProfile(GetUserId(Context));
                // Amounts are converted only when the form's unit allows it and the user has a
                // profile. Otherwise amountConvert stays null and values pass through unchanged.
                if (AmountUnitManager.IsAllowableMeasureUnit(formDefine.MeasureUnit) && userProfile != null)
                {
                    double divisor;
                    // The profile gives either a divisor of its own or a unit title, which is
                    // mapped against the form's unit to find one.
                    if (userProfile.ConvertByDivisor)
                        divisor = userProfile.Divisor;
                    else
                        divisor = AmountUnitManager.GetDivisorByTitle(userProfile.UnitTitle, formDefine.MeasureUnit);

                    amountConvert = AmountConversionInfo.NewForRound(divisor, userProfile.FractionDigits, userProfile.UnitTitle);
                }
                
                //初始化附动区的数据链接
                _dataLinkDefines = _runTimeViewControl.GetAllLinksInRegion(Convert.ToInt32(Provider["FloatRegId"]));

                IDataAssist dataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
                // The scheme comes from Provider["DefaultSchemeId"], not from the field that
                // InitFloatIncrmtData sets.
                _autoCalcDataLinkIds = dataAssist.GetAutoCalcDataLinks(Convert.ToInt32(Provider["TaskId"]),
                                                                      Convert.ToInt32(Provider["DefaultSchemeId"]),
                                                                      Convert.ToInt32(Provider["FormId"]));

                _dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                _dataQuery.DataAreaCode = Provider["DataAreaCode"].ToString();
                _dataQuery.DefaultTaskId = Convert.ToInt32(Provider["TaskId"]);
                NameValueSet masterKeys = new NameValueSet();
                // Here the master keys are read as text and parsed, not cast.
                masterKeys.ParseString(Provider["MasterKeys"].ToString());
                _dataQuery.MasterKeys = masterKeys;
                foreach (DataLinkDefine dataLink in _dataLinkDefines)
                {
                    // Every region link becomes a query column. The map records each link's column
                    // position, so values can be matched by link ID later.
                    var dataLinkIndex = _dataQuery.AddColumn(dataLink);
                    // Dictionary.Add throws on a duplicate key. A second load on the same instance
                    // would re-add the same link IDs, and the load would fail with that error.
                    _dataLinkIndex.Add(dataLink.ID, dataLinkIndex);

                    //枚举类型数据
                    if (dataLink.SelectorViewID > 0)
                    {
                        // A link that has a selector view holds entity keys. A caption column is
                        // added for it, and the matching entity table is loaded once so that keys
                        // can be shown as captions.
                        _dataQuery.AddCaptionLookupColumn(dataLink, dataLink.SelectorViewID);
                        var entityQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                        entityQuery.EntityView = _entityViewRuntimeController.QueryEntityView(dataLink.SelectorViewID);
                        // Authority filtering is turned off, so every entity's caption can be
                        // resolved.
                        entityQuery.FilterRowByAuthority = false;
                        entityQuery.DataAreaCode = Provider["DataAreaCode"].ToString();
                        entityQuery.LoadMode = EntityLoadMode.First;
                        IEntityTable et = entityQuery.ExecuteReader(Context);
                        // This map also takes each link ID only once.
                        _enumFieldEntityTable.Add(dataLink.ID, et);
                    }
                }

                _floatDataIncrmtDefines = FloatDataIncrmtDefines;

                int totalPage;
                // The total is worked out only while the provider holds 0. Later pages keep the
                // stored value. For example, 23 increments give 23/10 = 2 plus 1 for the remainder
                // of 3, so 3 pages.
                if (Convert.ToInt32(Provider["TotalPage"]) == 0)
                {
                    //total page
                    totalPage = _floatDataIncrmtDefines.Count / PageSize;
                    if (_floatDataIncrmtDefines.Count % PageSize != 0)
                    {
                        totalPage++;
                    }
                    Provider["TotalPage"] = totalPage;
                }
                ItemCount = _floatDataIncrmtDefines.Count;

                // The updater supplies the blank rows that values are written into, so its
                // validation and formatting apply to them.
                IDataUpdator dataUpdator = _dataQuery.OpenForUpdate(Context);
                var pageStartNum = PageSize*(Convert.ToInt32(Provider["CurrentPageIndex"]) - 1);
                //分页加载数据

                int end = PageSize > (_floatDataIncrmtDefines.Count - pageStartNum) ? _floatDataIncrmtDefines.Count : PageSize + pageStartNum;
                for (var i = pageStartNum; i < end; i++)
                {
                    // Each increment keeps the full row as a serialized snapshot. Its FloadData
                    // maps link IDs, held as strings, to raw values.
                    var deserialize = (FloadDataDesc) DataSerializer.Deserialize<FloadDataDesc>(_floatDataIncrmtDefines[i].OriginalData);
                    var floatData = deserialize.FloadData;
                    // Adds a new blank row to the updater for this increment.
                    IDataRow addRow = dataUpdator.AddInsertedRow();
                    //添加附动列的值
                    foreach (var keyValuePair in floatData)
                    {
                        // Keys in the serialized row data are link IDs held as strings. A key that
                        // is not numeric makes int.Parse throw, and the whole page load fails with
                        // that error.
                        if (_dataLinkIndex.ContainsKey(int.Parse(keyValuePair.Key)) &&
                            addRow.FieldsInfo.GetCanWrite(_dataLinkIndex[int.Parse(keyValuePair.Key)], true))
                        {
                            DataLinkDefine dlDefine =
                                _runTimeViewControl.QueryDataLinkDefine(int.Parse(keyValuePair.Key));
                            // The link expression must parse as an integer field ID, or int.Parse
                            // throws.
                            FieldDefine fd =
                                _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(dlDefine.LinkExpression));

                            // A null value becomes an empty string.
                            var value = keyValuePair.Value == null ? String.Empty : keyValuePair.Value.ToString();
                            if (amountConvert != null && !string.IsNullOrEmpty(value))
                            {
                                var dataVisitor = AmountConversionDataVisitor.Instance();

                                // Only integer, float and currency fields are converted. Strings
                                // and any other field type are written unchanged.
                                switch (fd.Type)
                                {
                                    case FieldType.FIELD_TYPE_STRING:
                                        break;
                                    case FieldType.FIELD_TYPE_INTEGER:
                                        // A value that does not parse as the field's type throws,
                                        // and the page load fails.
                                        var abstractData4 = dataVisitor.OnInt(Int32.Parse(value), amountConvert);
                                        value = abstractData4.AsString;
                                        break;
                                    case FieldType.FIELD_TYPE_FLOAT:
                                        // Float values are parsed as Double, so they carry full
                                        // double precision into the conversion.
                                        var abstractData3 = dataVisitor.OnFloat(Double.Parse(value),
                                            amountConvert);
                                        value = abstractData3.AsString;
                                        break;
                                    case FieldType.FIELD_TYPE_CURRENCY:
                                        // Currency goes through Decimal.
                                        var abstractData1 = dataVisitor.OnCurrency(Decimal.Parse(value), amountConvert);
                                        value = abstractData1.AsString;
                                        break;
                                }
                            }

                            // An empty value is written only to a nullable field. A non-nullable
                            // field is left unset.
                            if (fd.Nullable ||
                                !String.IsNullOrEmpty(value))
                            {
                                addRow.SetAsString(dlDefine, value);
                            }
                        }
                    }
                    // Validates the row once all of its values have been written.
                    addRow.ValidateAll(true);

                    //将其添加到formDataFload里面
                    var floadData = new FormDataFloadRegionData();
                    
                    foreach (var dataLinkDefine in _dataLinkDefines)
                    {
                        var cellData = floadData[dataLinkDefine.ID.ToString()];
                        // Every cell carries the increment's row keys.
                        cellData.Attributes["fkey"] = _floatDataIncrmtDefines[i].RowKeys;
                        var dataLinkInfo = ((IDataAssist)dataUpdator).GetDataLinkInfo(dataLinkDefine.ID);
                        //序号列
                        if (dataLinkInfo != null && dataLinkInfo.FieldDefine == null)
                        {
                            cellData.Value = (i + 1).ToString();
                            cellData.Style = SystemOptionConst.Color_RowNumber;
                            continue;
                        }
                        IEntityTable entityTable;
                        object originalData;
                        //枚举类型
                        if (_enumFieldEntityTable.TryGetValue(dataLinkDefine.ID, out entityTable) &&
                            floatData.TryGetValue(dataLinkDefine.ID.ToString(), out originalData))
                        {
                            if (originalData != null)
                            {
                                IDataRow edDataRow = entityTable.FindByEntityKey(originalData.ToString());
                                if (edDataRow != null)
                                {
                                    cellData.Value = edDataRow.RowCaption;
                                }
                            }
                        }
                        else
                        {
                            string strCellValue = string.Empty;

                            // Every region link was added to the index above, so this lookup finds
                            // an entry.
                            var canWrite = addRow.FieldsInfo.GetCanWrite(_dataLinkIndex[dataLinkDefine.ID], true);
                            if (canWrite)
                            {
                                // A writable cell shows the row's formatted value, after
                                // validation and any amount conversion.
                                strCellValue = addRow.GetAsString(dataLinkDefine);
                            }
                            else
                            {
                                // A cell that is not writable was never written to the row, so it
                                // shows the raw snapshot value, or an empty string if there is
                                // none.
                                if (floatData.Keys.Contains(dataLinkDefine.ID.ToString()))
                                {
                                    strCellValue = floatData[dataLinkDefine.ID.ToString()] == null ? String.Empty : floatData[dataLinkDefine.ID.ToString()].ToString();
                                }
                            }
                            cellData.Value = strCellValue;
                        }
                        //增量数据标亮
                        switch (_floatDataIncrmtDefines[i].OperateType)
                        {
                            case OperateType.Delete:
                                cellData.Style = SystemOptionConst.ColorDataIncrementDelete;
                                break;
                            case OperateType.Insert:
                                cellData.Style = SystemOptionConst.ColorDataIncrementInsert;
                                break;
                            case OperateType.Modify:
                                cellData.Style = SystemOptionConst.ColorDataIncrementModfiy;
                                break;
                        }
                        //自动计算单元格
                        if (_autoCalcDataLinkIds.Contains(dataLinkDefine.ID))
                        {
                            // Set after the change colour, so an auto-calc cell shows this colour
                            // even when it changed.
                            cellData.Style = SystemOptionConst.Color_AutoCalc;
                        }
                    }
                    floatFormData.Add(floadData);
                }
                // An empty page, for example when there are no increments, still returns one blank
                // row.
                if (floatFormData.Count == 0)
                {
                    AddEmptyFloadRow(floatFormData, _dataLinkDefines);
                }

                // This call is skipped when an exception is thrown, and the catch below passes
                // the error on to the caller.
                dataUpdator.Dispose();
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack trace unchanged.
                throw;
            }

            return hisFormData;
        }

        /// <summary>
        /// 添加空附动行
        /// </summary>
        /// <param name="floadRegion"></param>
        /// <param name="dataLinkDefines"></param>
        private void AddEmptyFloadRow(FormDataFloadRegion floadRegion, IList<DataLinkDefine> dataLinkDefines)
        {
            // The blank row has an empty key and state 0.
            var row = new FormDataFloadRegionData { Key = "", State = 0 };
            foreach (var dataLink in dataLinkDefines)
            {
                var cellData = row[dataLink.ID.ToString()];
                row[dataLink.ID.ToString()].Value = "";
                // Links with a selector view also get an empty title, which is the field their
                // caption is shown in.
                if (dataLink.SelectorViewID > 0)
                {
                    cellData.Title = "";
                }
            }

            floadRegion.Add(row);
        }

    }
}

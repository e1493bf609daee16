/*
 * Drives a card-style input form for one data region: loading pulls a single record of the
 * region's query into a FormData, and saving writes the edited FormData back, optionally runs
 * auto-calculation, and then reloads. All input and output pass through the Provider key/value bag
 * inherited from Model, so the view must set keys such as RegionId, TaskId, Period and
 * EntityKeyData before calling Action. LoadData pairs each card-form data link with a region data
 * link that has an equal link expression. It then uses that pairing to choose query columns, lock
 * cells and assign colours before filling cells from the chosen row. Per-link read-only flags and
 * colours collect in instance dictionaries that are republished to Provider whenever they change.
 * SaveData relies on the FormId and RowKeyData left in Provider by an earlier load.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.DataInput.CardInput;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class CardInputFormModel : Model
    {
        /// <summary>
        /// Keyed by card-form data link ID as a string; true is written for each link that
        /// SetDataLinkReadOnly locks, and the whole dictionary is published as
        /// Provider["DataLinkEditable"]. Nothing in this class removes entries, so flags accumulate
        /// across loads on the same instance.
        /// </summary>
        private readonly Dictionary<string, object> _dataLinkEditable = new Dictionary<string, object>();
        /// <summary>
        /// Font and background colours are keyed by link ID, or by "linkId_rowKey" when a row key
        /// other than "{}" is given. They are published as DataLinkFontColor and
        /// DataLinkBackgroundColor, and they also accumulate across loads.
        /// </summary>
        private readonly Dictionary<string, object> _dataLinkFontColor = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _dataLinkBackColor = new Dictionary<string, object>();

        /// <summary>
        /// 改变颜色后的单元格数据
        /// </summary>
        private readonly Dictionary<string, CellColorAttr> _colorChangedCells = new Dictionary<string,CellColorAttr>();

        /// <summary>
        /// Created on the first load that has an EFDC URL configured, then reused by later loads on
        /// this instance.
        /// </summary>
        private IExtraction cwExtractionApi;

        /// <summary>
        /// Dispatches on the command name; unknown names do nothing. LoadData starts from the row
        /// key currently held in Provider, or from an empty key, which makes row selection fall
        /// back to the page index.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                //加载数据
                case "LoadData":
                    var rowKeyData = string.Empty;
                    if (Provider["RowKeyData"] != null)
                    {
                        rowKeyData = Provider["RowKeyData"].ToString();
                    }

                    LoadData(rowKeyData);
                    break;
                //保存数据
                case "SaveData":
                    SaveData();
                    break;
            }
        }

        /// <summary>
        /// Region and task IDs are checked first; if either is missing or not an integer, AlertMsg
        /// is set and nothing is saved. When FormData is absent or FormId is not positive, the
        /// method returns without any alert.
        /// </summary>
        private void SaveData()
        {
            if (Provider["RegionId"] == null || !int.TryParse(Provider["RegionId"].ToString(), out var regionId))
            {
                Provider["AlertMsg"] = "获取数据区域失败。";
                return;
            }

            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out var taskId))
            {
                Provider["AlertMsg"] = "获取任务信息失败。";
                return;
            }

            var period = Provider["Period"].ToString();
            var entityKeyData = Provider["EntityKeyData"].ToString();
            var areaCode = Provider["AreaCode"] == null ? string.Empty : Provider["AreaCode"].ToString();
            var rowKeyData = Provider["RowKeyData"].ToString();
            var formData = Provider["FormData"] as FormData;
            var isDelete = false;
            if (Provider["IsDelete"] != null)
            {
                bool.TryParse(Provider["IsDelete"].ToString(), out isDelete);
            }

            // FormId must already be present and numeric here, as LoadData writes it, because
            // int.Parse throws otherwise.
            var formId = int.Parse(Provider["FormId"].ToString());
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataRegionDefine dataRegion = controller.QueryDataRegionDefine(regionId);
            if (formData != null && formId > 0)
            {
                NameValueSet masterKeys =
                    new NameValueSet(DataInputCommon.CreateMasterKeys(Context, taskId, entityKeyData, period));
                // rowKeyData is passed by ref so the save can hand back the key of the record it
                // wrote; the reload at the end depends on that returned key.
                string operateType = GetOperateType(isDelete, rowKeyData);
                //保存数据  
                CardInputHelper.SaveFormData(formData, Context, masterKeys, taskId, formId, areaCode, dataRegion, ref rowKeyData,
                    operateType);

                if (isDelete)
                {
                    Provider["AlertMsg"] = "删除成功。";
                }
                else
                {
                    Provider["AlertMsg"] = "保存成功。";
                }

                //获取自动更新方案
                var schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormulaSchemeDefines(taskId);
                // Picks the first scheme, in the order returned, that the user can read and that
                // is marked AutoExecute. schemeId stays 0 when none qualifies, and that 0 is still
                // passed to the calculation parameters below.
                var schemeId = 0;
                foreach (FormulaSchemeDefine item in schemes)
                {
                    if (DataAuthority.CanReadScheme(Context, item.ID))
                    {
                        if (schemeId <= 0)
                        {
                            if (item.AutoExecute)
                            {
                                schemeId = item.ID;
                            }
                        }
                    }
                }
                //自动计算
                var formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(Context);
                // Auto-calculation runs only when the global option is on, and only after the save
                // has completed. It covers the form that owns the data region and excludes manual
                // calculations.
                if (DataOptions.RunAutoCalcOnFormSave)
                {
                    var formulaCalcParams = new FmlCalcParams(taskId, schemeId);
                    formulaCalcParams.RunFormId = dataRegion.FormID;
                    formulaCalcParams.RunManualCalc = false;
                    formulaRunner.Prepare(areaCode, formulaCalcParams, period);
                    formulaRunner.Execute(masterKeys);
                }
                // After an append that produced a row key, the reload is positioned on the new
                // record. Otherwise (update, delete, or no key) it reloads by the PageIndex left
                // in Provider, which DataRow clamps to the remaining row count.
                if (operateType.Equals("Append") && !string.IsNullOrEmpty(rowKeyData))
                {
                    LoadData(rowKeyData);
                }
                else
                {
                    LoadData(string.Empty);
                }            
            }
        }

        /// <summary>
        /// Delete wins over everything else; otherwise an empty row key means a new record.
        /// Example: isDelete=false with rowKeyData="" gives "Append", isDelete=true gives "Delete"
        /// whatever the key, and isDelete=false with a key gives "Update".
        /// </summary>
        private string GetOperateType(bool isDelete, string rowKeyData)
        {
            if (isDelete)
            {
                return "Delete";
            }

            if (string.IsNullOrEmpty(rowKeyData))
            {
                return "Append";
            }

            return "Update";
        }

        /// <summary>
        /// For each link in the second list, finds the first link in the first list whose
        /// LinkExpression is exactly equal, and maps the second list's ID to that link's ID; links
        /// with no match are left out. When dataLinksMap is given, the same pair is also added to
        /// it, along with the matched link's region ID. LoadData calls this twice with the lists
        /// swapped, yielding a region-to-form map and a form-to-region map.
        /// </summary>
        private static IDictionary<int, int> GetMapDataLinks(IList<DataLinkDefine> dataLinksInRegion,
            IList<DataLinkDefine> linkDefinesInForm, Dictionary<int, DataLinkItem> dataLinksMap)
        {
            var mapDataLinks = new Dictionary<int, int>();
            int formLinkId;
            foreach (var linkDefineInForm in linkDefinesInForm)
            {
                foreach (var dataLinkInRegion in dataLinksInRegion)
                {
                    formLinkId = linkDefineInForm.ID;
                    if (linkDefineInForm.LinkExpression.Equals(dataLinkInRegion.LinkExpression)
                        && !mapDataLinks.ContainsKey(formLinkId))
                    {
                        mapDataLinks.Add(formLinkId, dataLinkInRegion.ID);
                        if (dataLinksMap == null)
                        {
                            break;
                        }

                        dataLinksMap.Add(formLinkId, new DataLinkItem {DataLinkId = dataLinkInRegion.ID, RegionId = dataLinkInRegion.DataRegionID });
                        break;
                    }
                }
            }

            return mapDataLinks;
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="rowKeyData">当前行标识</param>
        private void LoadData(string rowKeyData)
        {
            // Uses the same region and task checks as SaveData. Results go back into Provider:
            // FormId, DataLinksMap, PageIndex, TotalCount, RowKeyData and FormData, plus the
            // editable and colour dictionaries.
            if (Provider["RegionId"] == null || !int.TryParse(Provider["RegionId"].ToString(), out var regionId))
            {
                Provider["AlertMsg"] = "获取数据区域失败。";
                return;
            }
            
            if (Provider["TaskId"] == null || !int.TryParse(Provider["TaskId"].ToString(), out var taskId))
            {
            
                Provider["AlertMsg"] = "获取任务信息失败。";
                return;
            }
            
            var period = Provider["Period"].ToString();
            var entityKeyData = Provider["EntityKeyData"].ToString();
            var areaCode = Provider["AreaCode"] == null ? string.Empty : Provider["AreaCode"].ToString();
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataRegionDefine dataRegion = controller.QueryDataRegionDefine(regionId);
            // A region without a card input form gets only an alert and no data.
            if (dataRegion != null && dataRegion.CardInputFormID > 0)
            {
                var formId = dataRegion.CardInputFormID;
                Provider["FormId"] = formId;
                //获取区域内的数据链接
                var dataLinkInRegion = controller.GetAllLinksInRegion(dataRegion.ID);
                //获取窗体内的数据链接
                var dataLinkInForm = controller.GetAllLinksInForm(formId);
                // Because the form links are passed first, mapDataLinks is keyed by region link
                // ID, with the matching form link ID as value. Later lookups use it to translate
                // region links into the form links that are coloured and locked.
                var dataLinksMap = new Dictionary<int, DataLinkItem>();
                //窗体下的数据连接映射列表
                var mapDataLinks = GetMapDataLinks(dataLinkInForm, dataLinkInRegion, dataLinksMap);
                //初始化单元格的颜色
                InitCalcDataLinkColor(taskId, period, entityKeyData, areaCode, formId, dataRegion, mapDataLinks);
                //初始化EFDC的颜色设置
                InitEfdcDataLinkColor(taskId, period, entityKeyData, areaCode, dataRegion, mapDataLinks);

                IDataDefinitionsRuntimeController dc = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                //查询数据
                var dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
                dataQuery.MasterKeys = new NameValueSet(DataInputCommon.CreateMasterKeys(Context, taskId, entityKeyData, period));
                dataQuery.DefaultTaskId = taskId;
                dataQuery.DataAreaCode = areaCode;
                var captionLookupColumn = new Dictionary<int, int>();
                // Only region links that have a counterpart on the card form become query columns.
                // A link with a selector whose expression is a numeric field ID also gets a
                // caption column, and that column's index is kept per link for SetEnumValue.
                foreach (var dataLinkitem in dataLinkInRegion)
                {
                    if (mapDataLinks.ContainsKey(dataLinkitem.ID))
                    {
                        dataQuery.AddColumn(dataLinkitem);
                        //有选择器的情况下返回帮助字段的值
                        int expressionNum;
                        if (dataLinkitem.SelectorViewID > 0 && int.TryParse(dataLinkitem.LinkExpression, out expressionNum))
                        {
                            FieldDefine tempFieldDefine = dc.QueryFieldDefine(expressionNum);
                            if (tempFieldDefine != null)
                            {
                                var captionColIndex = dataQuery.AddComplexCaptionLookupColumn(tempFieldDefine,
                                    dataLinkitem.SelectorViewID);
                                captionLookupColumn.Add(dataLinkitem.ID, captionColIndex);
                            }
                        }
                    }
                }
                //增加浮动维
                DataInputCommon.AddFloatKeysToOrderColumn(dataRegion, dataQuery, Context);
                // Snapshot of the master keys taken before multi-dimension settings may alter the
                // query, so GetMultiDim can later tell which dimensions were added.
                NameValueSet masterKeys = new NameValueSet(dataQuery.MasterKeys);
                var multiDimItems = new List<MultiDimItem>();
                if (Provider["MultiDimSet"] != null && Provider["MultiDimSet"] is List<MultiDimItem>)
                {
                    multiDimItems = (List<MultiDimItem>) Provider["MultiDimSet"];
                }

                // Links tied to multi-dimension settings are locked before any data is read.
                if (multiDimItems.Count > 0 && mapDataLinks != null && mapDataLinks.Count > 0)
                {
                    SetMultiDimLinkReadOnly(multiDimItems, mapDataLinks);
                }

                var regNewRecordMark = new Dictionary<int, bool>();
                if (Provider["RegNewRecordMark"] != null && Provider["RegNewRecordMark"] is Dictionary<int, bool>)
                {
                    regNewRecordMark = (Dictionary<int, bool>) Provider["RegNewRecordMark"];
                }

                // A true mark for this region means a new record is being entered. The query is
                // then not narrowed by multi-dimension values and no row is chosen, so the form
                // comes back empty.
                var regMark = false;
                if (regNewRecordMark.ContainsKey(dataRegion.ID))
                {
                    regMark = regNewRecordMark[dataRegion.ID];
                }

                if (!regMark)
                {
                    MultiDimHelper.UpdateDataQuery(dataQuery, Context, dataRegion.ID, multiDimItems);
                }

                var newMasterKeys = new NameValueSet(dataQuery.MasterKeys);
                var newMasterKeyString = GetMultiDim(masterKeys, newMasterKeys);
                // The page index is 1-based and defaults to 1 when missing or not an integer.
                int pageIndex;
                if (Provider["PageIndex"] == null || !int.TryParse(Provider["PageIndex"].ToString(), out pageIndex))
                {
                    pageIndex = 1;
                }
                using (var dataTable = dataQuery.ExecuteQuery(Context))
                {
                    IDataRow dataRow = null;
                    var data = new FormData();
                    // DataRow needs at least one row. With an empty table, dataRow stays null and
                    // every mapped cell is left without a value.
                    if (dataTable.Count > 0 && !regMark)
                    {
                        dataRow = DataRow(rowKeyData, dataTable, ref pageIndex);
                    }

                    IList<DataRegionDefine> regions = controller.GetAllRegionsInForm(formId);
                    data.FormID = formId.ToString();

                    // This second mapping uses the original argument order, so it is keyed by form
                    // link ID with the region link ID as value. It also adds its pairs to
                    // dataLinksMap, which already holds the first call's entries, and the combined
                    // dictionary is published.
                    var dataLinksMap2 = GetMapDataLinks(dataLinkInRegion, dataLinkInForm, dataLinksMap);
                    Provider["DataLinksMap"] = dataLinksMap;

                    var fixedRegions = (FormDataFixed) data.Fixed;
                    // Walks every region of the card form. Only links that map to a region link
                    // are filled; other cells are fetched but not changed.
                    foreach (var region in regions)
                    {
                        var fixedRegion = (FormDataFixedRegion) fixedRegions[region.ID.ToString()];
                        var links = controller.GetAllLinksInRegion(region.ID);
                        foreach (var link in links)
                        {
                            var cell = fixedRegion[link.ID.ToString()];
                            if (dataLinksMap2.ContainsKey(link.ID))
                            {
                                var linkId = dataLinksMap2[link.ID];
                                var dataLink = controller.QueryDataLinkDefine(linkId);
                                int expNum;
                                // A non-numeric expression leaves expNum at 0, which is passed to
                                // QueryFieldDefine as is.
                                int.TryParse(link.LinkExpression, out expNum);
                                var fieldDefine = dc.QueryFieldDefine(expNum);
                                // Row-number fields are blanked instead of being filled from the
                                // row.
                                if (fieldDefine != null && fieldDefine.Type == FieldType.TABLE_ROW_NUMBER)
                                {
                                    cell.Value = string.Empty;
                                    cell.Title = string.Empty;
                                    cell.OrigValue = string.Empty;
                                }
                                else
                                {
                                    // The background colour comes from table metadata, so it is
                                    // applied even when no row was chosen.
                                    SetCalcCellColor(dataTable, dataLink, cell);
                                    string value = null;
                                    if (dataRow != null)
                                    {
                                        value = dataRow.GetAsString(dataLink);
                                        cell.OrigValue = dataRow.GetValue(dataLink).AsString;
                                    }

                                    // A null value (no row, or no data for the link) clears the
                                    // title and leaves Value untouched. A non-empty value is also
                                    // given its selector caption.
                                    if (value == null)
                                    {
                                        cell.Title = "";
                                    }
                                    else
                                    {
                                        cell.Value = value;
                                    }

                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        SetEnumValue(cell, dataRow, dataLink, captionLookupColumn);
                                    }
                                }
                            }
                        }
                    }

                    Provider["PageIndex"] = pageIndex;
                    Provider["TotalCount"] = dataTable.Count;
                    
                    
                    // The returned row key merges the extra multi-dimension master keys with the
                    // chosen row's own keys, and row keys overwrite on equal names. It stays empty
                    // when no row was chosen, which makes the next save an Append.
                    var masterKeysString = string.Empty;
                    if (dataRow != null)
                    {
                        //主体维合并当前行的扩展维
                        var nameValueTmp = new NameValueSet();
                        if (!string.IsNullOrEmpty(newMasterKeyString))
                        {
                            nameValueTmp.ParseString(newMasterKeyString);
                        }

                        //扩展维
                        var tmpKeys = dataRow.RowKeys;
                        var dimTemp = tmpKeys.Dimensions;
                        for (var i = 0; i < dimTemp.Count; i++)
                        {
                            var nameTemp = dimTemp[i];
                            nameValueTmp[nameTemp] = tmpKeys[nameTemp];
                        }

                        masterKeysString = nameValueTmp.ToString();
                    }

                    Provider["RowKeyData"] = masterKeysString;
                    Provider["FormData"] = data;
                }
            }
            else
            {
                Provider["AlertMsg"] = "当前数据区域未设置卡片录入表单。";
            }
        }

        /// <summary>
        /// 多维关联设置为只读
        /// </summary>
        /// <param name="multiDimItems"></param>
        /// <param name="mapLinksByRegion"></param>
        private void SetMultiDimLinkReadOnly(List<MultiDimItem> multiDimItems, IDictionary<int, int> mapLinksByRegion)
        {
            // Each item maps owning region IDs to lists of region link IDs, and a null list is
            // treated as empty. A link is locked when the item has default values or a referenced
            // view, or when the owning region is not a simple region. The link must also appear in
            // mapLinksByRegion, and the form link it maps to is the one locked.
            IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (var multiDimItem in multiDimItems)
            {
                var ownerRegions = multiDimItem.GetOwnerRegInfo();
                foreach (var owner in ownerRegions)
                {
                    var tmpRegionDefine = controller.QueryDataRegionDefine(owner.Key);
                    var tmpLinks = ownerRegions[owner.Key];
                    if (tmpLinks == null)
                    {
                        tmpLinks = new List<int>();
                    }

                    foreach (var dataLinkId in tmpLinks)
                    {
                        var flag = multiDimItem.DefValues.Count > 0 || multiDimItem.ReferViewId > 0 ||
                                   tmpRegionDefine.RegionKind != DataRegionKind.DATA_REGION_SIMPLE;
                        if (flag && mapLinksByRegion.ContainsKey(dataLinkId))
                        {
                            SetDataLinkReadOnly(mapLinksByRegion[dataLinkId], true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the dimensions present in newMasterKeys but not in masterKeys, with their new
        /// values, as a NameValueSet string; it returns empty when nothing was added. Example:
        /// masterKeys with dimensions A and B and newMasterKeys with A, B and C give a string
        /// holding only C and its value.
        /// </summary>
        private string GetMultiDim(NameValueSet masterKeys, NameValueSet newMasterKeys)
        {
            //设置主体维
            var dimensionSet = masterKeys.GetDimensions();
            var dimensionSet1 = newMasterKeys.GetDimensions();
            for (var i = 0; i < dimensionSet.Count; i++)
            {
                var str = dimensionSet[i];
                if (dimensionSet1.Contains(str))
                {
                    dimensionSet1 = DimensionSet.Remove(dimensionSet1, str);
                }
            }

            if (dimensionSet1.Count > 0)
            {
                var dimValueSet = (INameValueProvider) new DimValueSet(dimensionSet1);
                var nameValueSet = new NameValueSet(dimValueSet);
                //new扩展维
                for (var j = 0; j < dimensionSet1.Count; j++)
                {
                    var str = dimensionSet1[j];
                    nameValueSet[str] = newMasterKeys[str];
                }

                return nameValueSet.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Chooses the row to show and rewrites pageIndex as its 1-based position. Without a row
        /// key, the page index is clamped into 1..Count: with 3 rows, 5 becomes 3 (row index 2) and
        /// 0 becomes 1. With a row key, the first row whose RowKeyData equals it is used; if none
        /// matches, the first row and page 1 are used. Callers must ensure the table has at least
        /// one row.
        /// </summary>
        private static IDataRow DataRow(string rowKeyData, IDataTable dataTable, ref int pageIndex)
        {
            IDataRow dataRow = null;
            if (string.IsNullOrEmpty(rowKeyData))
            {
                if (pageIndex > dataTable.Count)
                {
                    pageIndex = dataTable.Count;
                }

                if (pageIndex > 0)
                {
                    dataRow = dataTable[pageIndex - 1];
                }
                else
                {
                    pageIndex = 1;
                    dataRow = dataTable[pageIndex - 1];
                }
            }
            else
            {
                pageIndex = 1;
                var exists = false;
                for (int rowIndex = 0; rowIndex < dataTable.Count; rowIndex++)
                {
                    dataRow = dataTable[rowIndex];
                    if (dataRow.RowKeyData.Equals(rowKeyData))
                    {
                        pageIndex = rowIndex + 1;
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    pageIndex = 1;
                    dataRow = dataTable[pageIndex - 1];
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Auto-calculated links of the first readable auto-execute scheme are locked and given the
        /// auto-calc colour. The field write-permission check runs whether or not such a scheme
        /// exists.
        /// </summary>
        private void InitCalcDataLinkColor(int taskId, string period, string entityKey, string areaCode, int canInputFormId,
            DataRegionDefine dataRegion, IDictionary<int, int> mapLinksByRegion)
        {
            IDataAssist dataAssist = DefaultDataAccessProvider.NewDataAssist(Context);

            var schemes =
                DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormulaSchemeDefines(taskId);
            // Uses the same first-readable-auto-execute rule as SaveData.
            var schemeId = 0;
            foreach (var item in schemes)
            {
                if (DataAuthority.CanReadScheme(Context, item.ID) && schemeId <= 0 && item.AutoExecute)
                {
                    schemeId = item.ID;
                }
            }

            if (schemeId > 0)
            {
                //自动公式的颜色
                var color = SystemOptionConst.Color_AutoCalc;
                // Non-positive IDs returned here are skipped. Each remaining link is used
                // directly, without mapLinksByRegion, and is locked and given the auto-calc
                // background with no font colour.
                var autoCalcLinks = dataAssist.GetAutoCalcDataLinks(taskId, schemeId, canInputFormId);
                foreach (var link in autoCalcLinks)
                {
                    if (link > 0)
                    {
                        SetDataLinkReadOnly(link, true);
                        ChangeDataLinkColor(link, null, color);
                    }
                }

            }

                //判断单元格是否可编辑和设置颜色
                if (DataOptions.EnableFieldAuthority)
                {
                    // When field authority is on, each field the user cannot write locks a form
                    // link. The dictionary keys are looked up in mapLinksByRegion as region link
                    // IDs, and keys with no form counterpart are ignored.
                    var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    //获取区域内的数据链接、公式、指标
                    IDictionary<int, FieldDefine> fieldsInRegion =
                        controller.GetFieldsDictionaryByLinksInRegion(dataRegion.ID);
                    foreach (var item in fieldsInRegion)
                    {
                        var field = item.Value;
                        if (field != null)
                        {
                            if (!DataAuthority.CanWriteField(Context, field) && mapLinksByRegion.ContainsKey(item.Key))
                            {
                                SetDataLinkReadOnly(mapLinksByRegion[item.Key], true);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Runs only when an EFDC URL is configured. Link IDs returned for the region's form are
        /// translated through mapLinksByRegion and given the EFDC background colour; IDs without a
        /// mapping are skipped. Each mapped link is also locked unless the option allowing all EFDC
        /// cells to be edited is set.
        /// </summary>
        private void InitEfdcDataLinkColor(int taskId, string period, string entityKey, string areaCode, DataRegionDefine dataRegion,
            IDictionary<int, int> mapLinksByRegion)
        {
            //同步EFDC颜色设置
            if (!string.IsNullOrEmpty(EfdcSysOption.EfdcHttpUrl))
            {
                // The helper is cached in the field, but its Context is reassigned on every call.
                if (cwExtractionApi == null)
                {
                    cwExtractionApi = ExtractionFactory.CreateExtractionHelper();
                }

                cwExtractionApi.ExtractionContext = Context;
                var efdcDataLinks = cwExtractionApi.GetCwDataLinks(taskId, period, areaCode, entityKey,
                    dataRegion.FormID);
                if (efdcDataLinks != null && efdcDataLinks.Count > 0)
                {
                    //设置颜色
                    foreach (var dataLink in efdcDataLinks)
                    {
                        if (mapLinksByRegion.ContainsKey(dataLink))
                        {
                            var dataLinkId = mapLinksByRegion[dataLink];
                            ChangeDataLinkColor(dataLinkId, null, CheckSysOption.EfdcColor);
                            if (!EfdcSysOption.EfdcCellAllEdit)
                            {
                                SetDataLinkReadOnly(dataLinkId, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only records locks: a false isReadonly or a non-positive ID changes nothing, so no lock
        /// set earlier is cleared here. The dictionary is republished to Provider on each change.
        /// </summary>
        private void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {
            if (dataLinkId > 0)
            {
                if (isReadonly)
                {
                    _dataLinkEditable[dataLinkId.ToString()] = true;
                    Provider["DataLinkEditable"] = _dataLinkEditable;
                }
            }
        }

        /// <summary>
        /// Writes the colours for the whole link, then passes the same colours to the CellColorAttr
        /// overload with no row key. That overload writes the same dictionary keys again and adds
        /// the cell to _colorChangedCells.
        /// </summary>
        private void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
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
                var cellAttr = new CellColorAttr();
                cellAttr.DataLinkId = dataLinkId;
                cellAttr.FontColor = fontColor;
                cellAttr.BackColor = backColor;
                ChangeDataLinkColor(cellAttr);
            }
        }

        /// <summary>
        /// _colorChangedCells is keyed by link ID, or by "linkId_rowKey" when a row key exists, and
        /// only the first entry per key is kept. The colour dictionaries treat a "{}" row key like
        /// no row key, so link 12 with RowKey "{}" colours key "12" but is tracked as "12_{}".
        /// Empty colours are never written, so they cannot erase an earlier colour.
        /// </summary>
        private void ChangeDataLinkColor(CellColorAttr cellAttr)
        {
            //把只有颜色变化的数据也保存进变化列表中.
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
        /// Only links with a selector and a caption column at an index above 0 get a caption. The
        /// enum style chooses the title: Code shows the raw value, CodeAndTitle joins value and
        /// caption with DataInputCommon.EnumSplit and spaces, and any other style shows the caption
        /// alone. Example with CodeAndTitle, value "01" and caption "X": "01 " + EnumSplit + " X".
        /// An empty title falls back to the value.
        /// </summary>
        private void SetEnumValue(FormDataCell cell,IDataRow dataRow, DataLinkDefine dataLinkitem, Dictionary<int, int> captionLookupColumn)
        {
            //有选择器的情况下返回帮助字段的值

            if (dataLinkitem.SelectorViewID <= 0)
            {
                return;
            }

            int captionColIndex;
            captionLookupColumn.TryGetValue(dataLinkitem.ID, out captionColIndex);
            if (captionLookupColumn.TryGetValue(dataLinkitem.ID, out captionColIndex) && captionColIndex > 0)
            {
                //帮助字段的值
                string title = dataRow.GetAsString(captionColIndex);
                switch (dataLinkitem.EnumStyle)
                {
                    case DataLinkEnumStyle.Code:
                        title = cell.Value;
                        break;
                    case DataLinkEnumStyle.CodeAndTitle:
                        title = cell.Value + " " + DataInputCommon.EnumSplit + " " + title;
                        break;
                }

                cell.Title = title;
            }

            if (string.IsNullOrEmpty(cell.Title))
            {
                cell.Title = cell.Value;
            }
        }

        private void SetCalcCellColor(IReadonlyTable rTable, DataLinkDefine dataLinkitem, FormDataCell cell)
        {
            // The table is cast to IDataAssist to read link info. Only a link whose info exists
            // but carries no field definition gets the row-number colour; every other cell keeps
            // its style.
            DataLinkInfo dataLinkInfo = ((IDataAssist) rTable).GetDataLinkInfo(dataLinkitem.ID);
            if (dataLinkInfo != null && dataLinkInfo.FieldDefine == null)
            {
                //浮动维的颜色
                SetCalcCellColor(rTable, dataLinkitem, cell, SystemOptionConst.Color_RowNumber);
            }
        }
        
        /// <summary>
        /// Replaces the cell's whole Style with a single background-color rule in quoted object
        /// form, for example {'background-color' : '&lt;color&gt;'}.
        /// </summary>
        private void SetCalcCellColor(IReadonlyTable rTable, DataLinkDefine dataLinkitem, FormDataCell cell, string color)
        {
            var colorVal = "{'background-color' : '" + color + "'}";
            cell.Style = colorVal;
        }
    }
}

/*
 * Loads and saves one record at a time for a card-style data entry form, on top of the
 * view-definition and data-access layers. GetFormData walks every data region of a form, describes
 * each link for the client, and fills the cells from the single row that GetDataRowForShow picks
 * according to operateType and the current row key. SaveFormData goes the other way: it maps
 * posted form links onto region links by equal link expression, writes the posted cells into one
 * deleted, modified or inserted row, commits, and hands a row key back through curRowKey. That row
 * key string is the state the two directions share, since both take it by ref and rewrite it, so a
 * save followed by a load with SaveData shows the row just written. GetRegCardInputForm separately
 * reads the mapping from region ID to card input form ID out of an XML file under the site root.
 */
namespace CaltaFen.ROL.UI.DataInput.CardInput
{
    using com.miletra.expression.common;
    using CaltaFen.Framework.Asm;
    using CaltaFen.Nep;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.Blob;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.SystemOption;
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.ROL.UI.Model.Types;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Web;
    using System.Xml;
    using System.Linq;
    using System.Collections;
    using com.miletra.grid;
    /// <summary>
    /// All members are static, and the only state kept between calls is the cached config path; the
    /// view and data definition factories are created anew on each use.
    /// </summary>
    public class CardInputHelper
    {
		#region [Const]
		/// <summary>
		/// Filled on the first read of FilePath and reused afterwards.
		/// </summary>
		private static string _filePath;
        public static string FilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_filePath))
                {
                    string rootPath = SettingsEngine.Current.RootPath;
                    // The root path is joined to a forward-slash suffix, e.g. a root of C:\site
                    // gives C:\site/WebConfig/CardInput.config, a mixed-separator path that .NET
                    // file APIs accept.
                    _filePath = rootPath + @"/WebConfig/CardInput.config";
                }
                return _filePath;
            }
		}
		#endregion

		#region [获取窗体列表]
        /// <summary>
        /// 获取窗体列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, int> GetRegCardInputForm()
        {
            Dictionary<int, int> dicForms = new Dictionary<int, int>();

            // A missing config file yields an empty map instead of an exception.
            if (!File.Exists(FilePath))
            {
                return dicForms;
            }

            using (XmlReader reader = XmlReader.Create(FilePath))
            {
                while (reader.Read())
                {
                    // Only start tags named DataReg are read, because IsStartElement rejects the
                    // matching end tags. Their depth in the document doesn't matter.
                    if (reader.Name == "DataReg" && reader.IsStartElement())
                    {
                        string regStr = reader.GetAttribute("RegId");
                        string cardInputFormStr = reader.GetAttribute("CardInputFormId");

                        // Entries lacking either attribute, or with an empty value, are skipped
                        // silently; a non-numeric value instead makes int.Parse throw and ends the
                        // whole read.
                        if (string.IsNullOrEmpty(regStr) || string.IsNullOrEmpty(cardInputFormStr))
                        {
                            continue;
                        }

                        int regId = int.Parse(regStr);

                        // When a RegId repeats, the later entry wins: RegId 5 with form 10
                        // followed by RegId 5 with form 12 leaves 5 mapped to 12.
                        if (dicForms.ContainsKey(regId))
                        {
                            dicForms[regId] = int.Parse(cardInputFormStr);
                        }
                        else
                        {
                            dicForms.Add(int.Parse(regStr), int.Parse(cardInputFormStr));
                        }
                    }
                }
                reader.Close();
            }

            return dicForms;
        }
		#endregion

		#region [优化]
		#region [定义策略]
        /// <summary>
        /// Each access creates a new factory and controller, so code that reads this inside a loop
        /// repeats that work per iteration.
        /// </summary>
        private static IRunTimeViewController ViewGetter
        {
            get
            {
                var factory = ViewDefinitionsManagerFactory.NewInstance();
                var controller = factory.GetRuntimeViewController();
                return controller;
            }
        }

        /// <summary>
        /// Like ViewGetter, this builds a fresh factory on every access.
        /// </summary>
        private static IDataDefinitionsRuntimeController DataGetter
        {
            get
            {
                var factory = DataDefinitionsManagerFactory.NewInstance();
                return factory.GetRuntimeController();
            }
        } 
		#endregion
		#region [构建主表键值]
        internal static NameValueSet CreateMasterKeys(IContext context, int taskId, string entityKey, string period)
        {
            // Returns null unless every input is set, and a taskId of 0 counts as unset.
            if (context == null || taskId == 0 || string.IsNullOrEmpty(entityKey) || string.IsNullOrEmpty(period))
                return null;
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            //获取公用键值
            var masterDims = access.GetMasterDimensionsExceptPeriod(taskId);
            var masterKeys = new NameValueSet();
            // The entity key goes under the first master dimension other than the period, and the
            // period under the literal period key, giving two entries. An empty dimension list
            // would make masterDims[0] throw.
            masterKeys[masterDims[0]] = entityKey;
            masterKeys["时期"] = period;
            return masterKeys;
        }
        #endregion
		#region [获取数据查询对象]
        /// <summary>
        /// Builds a query for one region and fills the caller's lookup maps. queryDataLinkAddIndex
        /// maps each link ID to its query column, and queryCaptionColumnAddIndex maps each link
        /// that has a selector view to its caption column. Returns null on missing inputs or when
        /// no link remains after filtering.
        /// </summary>
        private static IDataQuery GetDataQuery(IContext context, NameValueSet masterKeys, int taskId, string dataArea, DataRegionDefine dataReg, ref IList<DataLinkDefine> dataLinksInRegion, ref Dictionary<int, int> queryDataLinkAddIndex, ref Dictionary<int, int> queryCaptionColumnAddIndex, bool isFilterLinkEditMode, DataLinkEditMode editMode)
        {
            if (context == null || masterKeys == null || taskId == 0 || dataReg == null)
                return null;
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            //设置查询条件
            dataQuery.DataAreaCode = dataArea;
            dataQuery.DefaultTaskId = taskId;
            dataQuery.MasterKeys = masterKeys;
            var runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            var allDataLinks = runtimeController.GetAllLinksInRegion(dataReg.ID);

            // With filtering on, links whose EditMode equals editMode are dropped and the rest are
            // appended to the caller's list, which must therefore be non-null; without filtering,
            // the ref is replaced by the region's own list.
            if (isFilterLinkEditMode)
            {
                foreach (var dataLink in allDataLinks)
                {
                    if (dataLink.EditMode != editMode)
                        dataLinksInRegion.Add(dataLink);
                }
            }
            else
            {
                dataLinksInRegion = allDataLinks;
            }

            if (dataLinksInRegion == null || dataLinksInRegion.Count < 1)
            {
                return null;
            }
            // Only the caption map is cleared; queryDataLinkAddIndex is added to without clearing,
            // so a map already holding a link ID would make Add throw, and callers pass a fresh
            // one.
            queryCaptionColumnAddIndex.Clear();
            foreach (var dataLink in dataLinksInRegion)
            {
                // Columns are added in link order; SaveFormData later uses these column indexes to
                // fetch each link's field definition from the row.
                var colIndex = dataQuery.AddColumn(dataLink);
                queryDataLinkAddIndex.Add(dataLink.ID, colIndex);
                if (dataLink.SelectorViewID > 0)
                {
                    var index = dataQuery.AddCaptionLookupColumn(dataLink, dataLink.SelectorViewID);
                    queryCaptionColumnAddIndex.Add(dataLink.ID, index);
                }
            }
            return dataQuery;
        }
        #endregion
		#region [获取固定区默认值]
        /// <summary>
        /// Reads the value the data layer assigns to each field that has a DefaultValue, by adding
        /// a blank inserted row to an updater and reading the field back as text. The updater is
        /// disposed without CommitChanges, so nothing is written. Results are keyed by field ID;
        /// fields with no DefaultValue, or whose read throws, are left out.
        /// </summary>
        private static IDictionary<int, string> GetFieldsDefaultValue(IContext context, IDataQuery dataQuery, IEnumerable<FieldDefine> fieldDefines)
        {
            var retValue = new Dictionary<int, string>();
            if (fieldDefines == null)
            {
                return retValue;
            }
            using (var updator = dataQuery.OpenForUpdate(context))
            {
                var inserRow = updator.AddInsertedRow();
                foreach (var fieldDefine in fieldDefines)
                {
                    string defaultValue = null;
                    try
                    {
                        if (!string.IsNullOrEmpty(fieldDefine.DefaultValue))
                        {
                            defaultValue = inserRow.GetAsString(fieldDefine);
                        }
                    }
                    catch (Exception)
                    {
                        defaultValue = null;
                    }
                    if (defaultValue != null) retValue.Add(fieldDefine.ID, defaultValue);
                }
            }
            return retValue;
        }
        #endregion
		#region [取浮动区默认值]
        /// <summary>
        /// Same approach keyed by link ID: a grouping query uses the list that includes total
        /// links, any other query the plain list, and a null chosen list gives an empty map.
        /// </summary>
        private static IDictionary<int, string> GetFieldsDefaultValue(IContext context,IDataQuery dataQuery, IList<DataLinkDefine> regDataLinks,IList<DataLinkDefine> regDataLinksWithTotal)
        {
            var retValue = new Dictionary<int, string>();
            var groupingQuery = dataQuery as IGroupingQuery;
            var currentDataLinks = groupingQuery != null
                                       ? regDataLinksWithTotal
                                       : regDataLinks;
            if (currentDataLinks == null)
            {
                return retValue;
            }
            using (var updator = dataQuery.OpenForUpdate(context))
            {
                var inserRow = updator.AddInsertedRow();
                foreach (var dataLink in currentDataLinks)
                {
                    string defaultValue = null;
                    try
                    {
                        // A default is read only when the updater knows the link and its field has
                        // a DefaultValue; any exception for one link just leaves that link out.
                        var linkInfo = updator.GetDataLinkInfo(dataLink.ID);
                        if (linkInfo != null && linkInfo.FieldDefine != null && !string.IsNullOrEmpty(linkInfo.FieldDefine.DefaultValue))
                        {
                            defaultValue = inserRow.GetAsString(dataLink);
                        }
                    }
                    catch
                    {
                        defaultValue = null;
                    }
                    if (defaultValue != null) retValue.Add(dataLink.ID, defaultValue);
                }
            }
            return retValue;
        } 
        #endregion
		#region [获取链接映射关系]
        /// <summary>
        /// Maps each posted form link ID to the first region link with an equal LinkExpression.
        /// Form links with no match are absent, which the save loops handle through TryGetValue. A
        /// non-numeric ID makes int.Parse throw and a repeated ID makes Add throw. Example: form
        /// link 101 with expression 42 and region link 7 with expression 42 give 101 mapped to 7.
        /// </summary>
        private static IDictionary<int, int> GetMapDataLinks(IList<DataLinkDefine> dataLinksInRegion, IEnumerable<string> formRegDataLinks)
        {
            var retValue = new Dictionary<int, int>();
            foreach (var dataLinkId in formRegDataLinks)
            {
                var formDataLinkId = int.Parse(dataLinkId);
                var formDataLinkDefine = ViewGetter.QueryDataLinkDefine(formDataLinkId);
                foreach (var dataLink in dataLinksInRegion)
                {
                    if (formDataLinkDefine.LinkExpression.Equals(dataLink.LinkExpression))
                    {
                        retValue.Add(formDataLinkId, dataLink.ID);
                        break;
                    }
                }
            }
            return retValue;
        } 
        #endregion
		#region [保存表单数据]
        /// <summary>
        /// For each fixed region of the form, and only when the posted data has fixed content,
        /// applies one operation to the row named by curRowKey: Delete removes it, Update writes
        /// the posted cells into it, and Append inserts a new row. The query is built on
        /// cardInputRegion, and when the FilterReadOnlyLink option is on, links in read-only edit
        /// mode are excluded. After the commit, Append replaces curRowKey with the new row's key,
        /// and Update may rewrite dimension values inside it.
        /// </summary>
        internal static bool SaveFormData(FormData formData, IContext context, NameValueSet masterKeys, int taskId, int formId, string dataArea, DataRegionDefine cardInputRegion, ref string curRowKey, string operateType, bool isWebRequest = false)
        {
            var dataRegions = ViewGetter.GetAllRegionsInForm(formId);

            // Read once per call; it drives both link filtering in GetDataQuery and the skip
            // checks inside the write loops.
            var isFilter = DataOptions.FilterReadOnlyLink;
            //根据填报方案的只读链接时候过滤链接
            var isFormReadOnly = DataInputCommon.IsFormReadOnly(formId, context, masterKeys, taskId, dataArea);

            foreach (var dataReg in dataRegions)
            {
                // Fresh per region, because GetDataQuery appends to this list and to
                // queryDataLinkAddIndex without clearing them.
                IList<DataLinkDefine> dataLinksInRegion = new List<DataLinkDefine>();                   //数据区下的所有链接
                var queryDataLinkAddIndex = new Dictionary<int, int>();               //数据链接添加到查询器的queryDataLink中的索引
                var queryCaptionColumnAddIndex = new Dictionary<int, int>();         //CaptionLookup列添加到查询器的queryCaptionColumnAdd中的索引

                // Links in this edit mode are the ones removed when the filter option is on.
                var filterEditMode = DataLinkEditMode.DLEM_READONLY;
                // Floating regions, and posts without fixed data, are skipped entirely, so nothing
                // is committed for them.
                if (dataReg.RegionKind == DataRegionKind.Fixed && formData.HasFixed)
                {
                    var dataQuery = GetDataQuery(context, masterKeys, taskId, dataArea, cardInputRegion, ref dataLinksInRegion, ref queryDataLinkAddIndex, ref queryCaptionColumnAddIndex, isFilter, filterEditMode);

                    if (dataQuery != null)
                    {
                        var fixedFormData = (FormDataFixed)formData.Fixed;
                        // Posted data is keyed by region ID as text; the cast expects this entry
                        // to be fixed-region data.
                        var fixedRegionFormData = (FormDataFixedRegion)fixedFormData[dataReg.ID.ToString()];

                        var dataInputCommon = new DataInputCommon();
                        // No total-link list is passed, so a grouping query yields no defaults;
                        // the defaults are used only in the Append branch.
                        var fieldsDefaultValue = GetFieldsDefaultValue(context, dataQuery, dataLinksInRegion, null);

                        //获取数据链接和查询器列的映射关系
                        var queryDataLinkAdd = GetMapDataLinks(dataLinksInRegion, fixedRegionFormData.DataLinks);

                        //将页面上填报的数据更新到查询器中，而非从查询器中取数据
                        using (var dataUpdator = dataQuery.OpenForUpdate(context))
                        {
                            IDataRow row = null;
                                
                            // The row key string is parsed into dimension values that identify the
                            // target row for Delete and Update; Append doesn't use them.
                            var values = new DimValueSet(dataUpdator.RowDimensions);
                            
                            values.ParseString(curRowKey);
                            switch (operateType)
                            {
                                case "Delete"://删除临时数据
                                    row = dataUpdator.AddDeletedRow(values);
                                    break;
                                case "Update":  //更新数据
                                    {
                                        row = dataUpdator.AddModifiedRow(values);
										
                                        // Unless the form is read-only, the row is granted modify
                                        // authority before any cell is written.
                                        if (!isFormReadOnly)
                                        {
                                            row.ModifyAuthority(true, true);
                                        }
                                        
                                        foreach (var dataLink in fixedRegionFormData.DataLinks)
                                        {
                                            int link;
                                            // Posted links with no match among the region's links
                                            // are ignored.
                                            if (queryDataLinkAdd.TryGetValue(int.Parse(dataLink), out link))
                                            {
                                                var dataLinkDefine = ViewGetter.QueryDataLinkDefine(link);

                                                if (isFilter && dataLinkDefine.EditMode == filterEditMode)
                                                {
                                                    continue;
                                                }
                                                
                                                var index = dataUpdator.FieldsInfo.IndexOf(dataLinkDefine);
                                                
                                                // Write permission is asked for an existing row here
                                                // (false); the Append branch asks with true for a
                                                // new row. Unwritable fields keep their stored
                                                // value.
                                                var canWrite = dataUpdator.FieldsInfo.GetCanWrite(index, false);

                                                if (!canWrite)//只读跳过
                                                {
                                                    continue;
                                                }
                                                
                                                var dataCell = fixedRegionFormData[dataLink];                                                
                                                // The field definition comes from the row by the
                                                // column index this link got when GetDataQuery added
                                                // it.
                                                var dataDefinition = row.FieldsInfo.GetFieldDefine(queryDataLinkAddIndex[link]);
                                                if (dataDefinition != null)
                                                {
                                                    // Blob and image fields take a JSON array of file
                                                    // items instead of text. Stored files are loaded
                                                    // from the existing database row, a new BlobFiles is
                                                    // created only when none exist and items were
                                                    // posted, FileItemHelper applies the items, and the
                                                    // result is set as an object so the text path below
                                                    // is skipped.
                                                    if (dataDefinition.Type == FieldType.Blob ||
                                                        dataDefinition.Type == FieldType.ImageBlob)
                                                    {
                                                        //获取Blob数据库数据
                                                        var dataRow = DataInputCommon.QueryRowDataByKey(values, context, dataQuery, dataDefinition.TableName);
                                                        BlobFiles files = null;

                                                        if (dataRow != null)
                                                        {
                                                            files = (BlobFiles)dataRow.GetValue(dataLinkDefine).AsObject;
                                                        }

                                                        JsonArray blobItems = null;

                                                        // An empty cell leaves blobItems null, so only the
                                                        // stored files are passed on.
                                                        if (!string.IsNullOrEmpty((string)dataCell))
                                                        {
                                                            blobItems = (JsonArray)dataCell.Value;
                                                        }

                                                        if (files == null && blobItems != null)
                                                        {
                                                            files = new BlobFiles();
                                                        }

                                                        if (dataDefinition.Type == FieldType.ImageBlob)
                                                        {
                                                            FileItemHelper.GetFilesData(FileItemType.Image, files, blobItems, isWebRequest);
                                                        }
                                                        else if (dataDefinition.Type == FieldType.Blob)
                                                        {
                                                            FileItemHelper.GetFilesData(FileItemType.File, files, blobItems, isWebRequest);
                                                        }

                                                        row.SetValue(dataLinkDefine, files);
                                                        continue;
                                                    }
                                                }

                                                // A link with no posted cell is written as empty
                                                // text.
                                                var cellValue = dataCell == null ? string.Empty : dataCell.Value;
                                                // For pasted data in links with a selector view, the
                                                // posted value goes through GetEnumValue before it
                                                // is written; typed input is written as posted.
                                                if (dataCell != null && dataLinkDefine.SelectorViewID > 0 && formData.IsPaste)
                                                {
                                                    cellValue = dataInputCommon.GetEnumValue(context, dataLinkDefine, dataCell.Value);
                                                }
                                                row.SetAsString(dataLinkDefine, cellValue);

                                                // Keeps curRowKey in step when the written field is
                                                // a row dimension, so the same row can still be
                                                // found by key after the commit.
                                                UpdateRowKeys(ref curRowKey, dataUpdator.RowDimensions, context, dataLinkDefine, cellValue);
                                            }
                                        }
                                    }
                                    break;
                                case "Append":   //新增数据
                                    {
                                        // A new row has no usable key yet; curRowKey is replaced
                                        // only after the commit.
                                        row = dataUpdator.AddInsertedRow();
                                        if (!isFormReadOnly)
                                        {
                                            row.ModifyAuthority(true, true);
                                        }

                                        foreach (var dataLink in fixedRegionFormData.DataLinks)
                                        {
                                            int link;
                                            if (queryDataLinkAdd.TryGetValue(int.Parse(dataLink), out link))
                                            {
                                                var dataLinkDefine = ViewGetter.QueryDataLinkDefine(link);

                                                if (isFilter && dataLinkDefine.EditMode == filterEditMode)
                                                {
                                                    continue;
                                                }
                                                var index = dataUpdator.FieldsInfo.IndexOf(dataLinkDefine);

                                                var canWrite = dataUpdator.FieldsInfo.GetCanWrite(index, true);

                                                if (!canWrite) continue; // 只读跳过

                                                var dataCell = fixedRegionFormData[dataLink];
                                                var dataDefinition = row.FieldsInfo.GetFieldDefine(queryDataLinkAddIndex[link]);
                                                if (dataDefinition != null)
                                                {
                                                    if (dataDefinition.Type == FieldType.Blob ||
                                                        dataDefinition.Type == FieldType.ImageBlob)
                                                    {
                                                        // For a new row the current blob value comes from
                                                        // the row itself, not from a database read as in
                                                        // Update.
                                                        BlobFiles files = (BlobFiles)row.GetValue(dataLinkDefine).AsObject;

                                                        JsonArray blobItems = null;

                                                        if (!string.IsNullOrEmpty((string)dataCell))
                                                        {
                                                            blobItems = (JsonArray)dataCell.Value;
                                                        }

                                                        if (files == null && blobItems != null)
                                                        {
                                                            files = new BlobFiles();
                                                        }

                                                        if (dataDefinition.Type == FieldType.ImageBlob)
                                                        {
                                                            FileItemHelper.GetFilesData(FileItemType.Image, files, blobItems, isWebRequest);
                                                        }
                                                        else if (dataDefinition.Type == FieldType.Blob)
                                                        {
                                                            FileItemHelper.GetFilesData(FileItemType.File, files, blobItems, isWebRequest);
                                                        }

                                                        row.SetValue(dataLinkDefine, files);
                                                        continue;
                                                    }
                                                }

                                                var cellValue = dataCell.Value;

                                                // An empty cell the user hasn't touched takes the
                                                // field default. Example: default 0 for link 7 and
                                                // an empty, unmodified cell give 0; a cell the user
                                                // cleared keeps its empty value because Modified is
                                                // true.
                                                if (string.IsNullOrEmpty(cellValue) && dataCell != null && !dataCell.Modified && fieldsDefaultValue != null)
                                                {
                                                    var value = string.Empty;
                                                    // On a miss TryGetValue leaves value null, which the
                                                    // next check treats like an empty default.
                                                    fieldsDefaultValue.TryGetValue(link, out value);
                                                    if (!string.IsNullOrEmpty(value))
                                                        cellValue = value;
                                                }

                                                if (dataLinkDefine.SelectorViewID > 0 && formData.IsPaste)
                                                { cellValue = dataInputCommon.GetEnumValue(context, dataLinkDefine, cellValue); }
                                                
                                                row.SetAsString(dataLinkDefine, cellValue);
                                            }
                                        }

                                        // Validation runs only for inserted rows, after all cells
                                        // are set and before the commit.
                                        row.ValidateAll();// 针对新增数据进行非法检查
                                    }
                                    break;
                            }

                            // One commit per region applies the single row operation; an
                            // operateType outside the three cases commits with no row added.
                            dataUpdator.CommitChanges();

                            // The inserted row's key is read after CommitChanges and passed back,
                            // so a following load with SaveData reselects the new row.
                            if (row != null && operateType.Equals("Append"))
                            {
                                curRowKey = row.RowKeyData;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
        #region [更新回写条件]
        /// <summary>
        /// 更新回写条件中时期字段值，因为页面上没有时期字段，造成取值为空值
        /// </summary>
        private static void UpdateRowKeys(ref string curRowKey,DimensionSet dimensionSet, IContext context, DataLinkDefine dataLinkDefine, string value)
        {
            // Only a LinkExpression that parses as a field ID can name a dimension; any other
            // expression leaves the key unchanged.
            if (dataLinkDefine == null) return;
            int linkExpId;
            string dimName = null;
            if (int.TryParse(dataLinkDefine.LinkExpression, out linkExpId))
            {
                var fieldDefine = DataGetter.QueryFieldDefine(linkExpId);
                var ida = DefaultDataAccessProvider.NewSimpleAccess(context);
                dimName = ida.GetFieldDimensionName(fieldDefine);
            }
            // Only dimensions of the updater's row set are rewritten. Example: if the link's field
            // maps to dimension D and the key holds D=old with other pairs, writing new leaves
            // D=new and the other pairs as parsed.
            if (string.IsNullOrEmpty(dimName) || !dimensionSet.Contains(dimName)) return;
            var nameValueSet = new NameValueSet();
            nameValueSet.ParseString(curRowKey);
            nameValueSet[dimName] = value;
            curRowKey = nameValueSet.ToString();
        }
        #endregion
        #region [获取表单区域数据]
        /// <summary>
        /// Builds the client model for every region of a form, returning null for a form without
        /// regions. Each GetRegData call resets the out counts, so they describe the last region,
        /// while dataRowKeys holds keys from the last region that has links. curRowKey passes
        /// through every region in turn, and readOnlyLinks collects link IDs across all regions.
        /// </summary>
        internal static FormData GetFormData(IContext context, NameValueSet masterKeys, int taskId, int formId, string dataArea, ref string curRowKey, string operateType, out int dataRowCount, out int curRowIndex, IList<string> dataRowKeys,List<int> autoCalcLinks, List<int> financialFields, ref List<int> readOnlyLinks)
        {
            dataRowCount = 0;
            curRowIndex = 0;

            var dataRegions = ViewGetter.GetAllRegionsInForm(formId);
            if (dataRegions.Count == 0) return null;

            var retValue = new FormData();

            foreach (var dataReg in dataRegions)
            {
                //获取查询器
                var regFormData = GetRegData(context, masterKeys, taskId, dataArea, dataReg, ref curRowKey, operateType, out dataRowCount, out curRowIndex, dataRowKeys, autoCalcLinks, financialFields, ref readOnlyLinks);

                // Every region needs a Regions entry. GetRegData adds one even for a region that
                // has no links.
                retValue.Regions.Add(dataReg.ID.ToString(), regFormData.Regions[dataReg.ID.ToString()]);
                // A region contributes Fixed, Fload, Definitions and Tags entries only when it
                // produced fixed or floating data, and each of these is copied only when
                // non-empty.
                if (regFormData.Fixed.Count != 0 || regFormData.Fload.Count != 0)
                {
                    if (regFormData.Fixed.Count > 0) retValue.Fixed.Add(dataReg.ID.ToString(), regFormData.Fixed[dataReg.ID.ToString()]);
                    if (regFormData.Fload.Count > 0) retValue.Fload.Add(dataReg.ID.ToString(), regFormData.Fload[dataReg.ID.ToString()]);
                    if (regFormData.Definitions.Count > 0) retValue.Definitions.Add(dataReg.ID.ToString(), regFormData.Definitions[dataReg.ID.ToString()]);
                    if (regFormData.Tags.Count > 0) retValue.Tags.Add(dataReg.ID.ToString(), regFormData.Tags[dataReg.ID.ToString()]);
                }
            }
            
            return retValue;
        }



        /// <summary>
        /// Describes one region and loads its data. Region bounds and kind go into a FormDataRegion
        /// that is always added to Regions under the region ID; a region without links returns
        /// there with no cell data. Otherwise the link formats are added, GetDataIncludeEnum runs
        /// the query and fills captionLookupColumn with caption column indexes, and RegionQuery
        /// fills the cells of the chosen row.
        /// </summary>
        private static FormData GetRegData(IContext context, NameValueSet masterKeys, int taskId, string dataArea, DataRegionDefine dataReg, ref string curRowKey, string operateType, out int dataRowCount, out int curRowIndex, IList<string> dataRowKeys, List<int> autoCalcLinks, List<int> financialFields,ref List<int> readOnlyLinks)
        {
            dataRowCount = 0;
            curRowIndex = 0;

            var regFormData = new FormData();
            var dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            //设置查询条件
            dataQuery.DataAreaCode = dataArea;
            dataQuery.DefaultTaskId = taskId;
            dataQuery.MasterKeys = masterKeys;
            var regionData = new FormDataRegion();
            regionData.FormID = dataReg.FormID.ToString();
            // The kind is stored as the enum's hash code, which for an enum with the default int
            // underlying type equals its numeric value.
            regionData.RegionKind = dataReg.RegionKind.GetHashCode();
            regionData.RegionBottom = dataReg.RegionBottom;
            regionData.RegionLeft = dataReg.RegionLeft;
            regionData.RegionRight = dataReg.RegionRight;
            regionData.RegionTop = dataReg.RegionTop;
            var dataLinksInRegion = ViewGetter.GetAllLinksInRegion(dataReg.ID);
            if (dataLinksInRegion == null || dataLinksInRegion.Count < 1)
            {
                regFormData.Regions.Add(dataReg.ID.ToString(), regionData);
                return regFormData;
            }
            SetDataLinksProp(regionData.DataLinks, dataLinksInRegion);
            regFormData.Regions.Add(dataReg.ID.ToString(), regionData);
            
            var captionLookupColumn = new Dictionary<int, int>();
            var rTable = DataInputCommon.GetDataIncludeEnum(dataQuery, context, dataLinksInRegion, ref captionLookupColumn,DataGetter);
            RegionQuery(rTable, regFormData, dataReg, dataLinksInRegion, captionLookupColumn, ref curRowKey, operateType, out dataRowCount, out curRowIndex, dataRowKeys, autoCalcLinks, financialFields,ref readOnlyLinks);

            //纠正结果对象BUG +_+!
            dataQuery.ClearOrderByItems();
            dataQuery.ClearAmountConversionInfos();

            // The result table is disposed only after RegionQuery has read everything it needs
            // from it.
            rTable.Dispose();

            return regFormData;
        }
        #endregion

        /// <summary>
        /// Adds one DataLinkFormat per link, keyed by link ID as text, so a repeated ID makes Add
        /// throw. A link whose LinkExpression isn't a positive integer gets an empty FieldDefine,
        /// and its decimals, caption and type then come from that default object.
        /// </summary>
        private static void SetDataLinksProp(Dictionary<string, object> formDataRegLinks, IEnumerable<DataLinkDefine> dataLinksInRegion)
        {
            foreach (var link in dataLinksInRegion)
            {
                var fieldDefine = new FieldDefine();
                int iLinkExpression;
                int.TryParse(link.LinkExpression, out iLinkExpression);
                if (iLinkExpression > 0)
                {
                    fieldDefine = DataGetter.QueryFieldDefine(iLinkExpression);
                }
                var dataLinkFormat = new DataLinkFormat();
                dataLinkFormat.Lid = link.ID.ToString();
                dataLinkFormat.LinkX = link.PosX.ToString();
                dataLinkFormat.LinkY = link.PosY.ToString();
                dataLinkFormat.dCM = (int)fieldDefine.FractionDigits;
                // Caption text, e.g. a link at row 3, column 2 on field AMT of table T titled
                // Sales gives [3,2] T[AMT] Sales.
                dataLinkFormat.cD = string.Format("[{0},{1}] {2}[{3}] {4}", link.RowNum, link.ColNum, fieldDefine.TableName, fieldDefine.Code, ((BaseDefine)fieldDefine).Title);

                // Enum styles other than the three listed fall back to the same code as
                // OnlyCaption.
                switch (link.EnumStyle)
                {
                    case DataLinkEnumStyle.OnlyCaption:
                        dataLinkFormat.vM = "1";
                        break;
                    case DataLinkEnumStyle.OnlyCode:
                        dataLinkFormat.vM = "2";
                        break;
                    case DataLinkEnumStyle.Both:
                        dataLinkFormat.vM = "3";
                        break;
                    default:
                        dataLinkFormat.vM = "1";
                        break;
                }
                // Date and DateTime share one code, Float and Integer another, and String,
                // MemoString and Guid a third; Blob and any unlisted type leave dt unset.
                switch (fieldDefine.Type)
                {
                    case FieldType.Date:
                        dataLinkFormat.dt = ((byte)5).ToString();
                        break;
                    case FieldType.DateTime:
                        dataLinkFormat.dt = ((byte)5).ToString();
                        break;
                    case FieldType.Float:
                        dataLinkFormat.dt = ((byte)2).ToString();
                        break;
                    case FieldType.Integer:
                        dataLinkFormat.dt = ((byte)2).ToString();
                        break;
                    case FieldType.Decimal:
                        dataLinkFormat.dt = ((byte)3).ToString();
                        break;
                    case FieldType.Bit:
                        dataLinkFormat.dt = ((byte)4).ToString();
                        break;
                    case FieldType.String:
                        dataLinkFormat.dt = ((byte)1).ToString();
                        break;
                    case FieldType.ImageBlob:
                        dataLinkFormat.dt = ((byte)6).ToString();
                        break;
                    case FieldType.MemoString:
                        dataLinkFormat.dt = ((byte)1).ToString();
                        break;
                    case FieldType.Guid:
                        dataLinkFormat.dt = ((byte)1).ToString();
                        break;
                }

                var dataDefController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                var entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                // When the field refers to another field whose owner table is known, dF carries
                // that table's default entity view ID; otherwise dF stays unset.
                var referfddefine = dataDefController.QueryFieldDefine(fieldDefine.ReferField);
                if (referfddefine != null && referfddefine.OwnerTableID != 0)
                {
                    var referViewDefine = entityViewController.GetDefaultEntityViewByTable(referfddefine.OwnerTableID);

                    if (referViewDefine != null)
                    {
                        dataLinkFormat.dF = referViewDefine.ID.ToString();
                    }
                }
                var editMode = EditModeConvert.GetEditMode(link, fieldDefine);
                // A link with no derived edit mode still opens on double click.
                if (editMode == EditMode.None)
                {
                    editMode = EditMode.MouseDoubleClick;
                }
                dataLinkFormat.iM = ((int)editMode).ToString();

                formDataRegLinks.Add(dataLinkFormat.Lid, dataLinkFormat);
            }
        }

        /// <summary>
        /// Fills the fixed-region cells from the row GetDataRowForShow picks. With no row, as for
        /// an empty table, Append, or an unmatched key, each cell gets a placeholder instead:
        /// today's date for Date fields, empty text otherwise. Enum titles and background colors
        /// are set for every link in the same pass.
        /// </summary>
        private static void RegionQuery(IReadonlyTable rTable, FormData formData, DataRegionDefine dataReg, IEnumerable<DataLinkDefine> dataLinkDefList, Dictionary<int, int> captionLookupColumn, ref string curRowKey, string operateType, out int dataRowCount, out int curRowIndex, IList<string> dataRowKeys,
                                       List<int> autoCalcLinks, List<int> financialFields, ref List<int> readOnlyLinks)
        {
            var row = GetDataRowForShow(rTable, ref curRowKey, operateType, out dataRowCount, out curRowIndex, dataRowKeys);

            var fixedFormData = (FormDataFixed)formData.Fixed;
            var fixedRegionFormData = (FormDataFixedRegion)fixedFormData[dataReg.ID.ToString()];

            foreach (var dataLink in dataLinkDefList)
            {
                var cellValue = string.Empty;

                int iLinkExpression;

                if (int.TryParse(dataLink.LinkExpression, out iLinkExpression))
                {
                    var fieldDefine = DataGetter.QueryFieldDefine(iLinkExpression);
                    if (fieldDefine != null && fieldDefine.Type == FieldType.Date)
                    {
                        // The placeholder is the server's local date in yyyy-MM-dd form; it is
                        // used only when no row is chosen.
                        cellValue = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                }

                var cell = fixedRegionFormData[dataLink.ID.ToString()];

                cell.Value = row == null ? cellValue : row.GetAsString(dataLink);                
                // Runs after Value is set, because the enum title is built from or falls back to
                // that value.
                SetEnumValue(cell, row, dataLink, captionLookupColumn);
                
                var bgColor = GetCellBgColor(rTable, dataLink, autoCalcLinks, financialFields,ref readOnlyLinks);
                SetCellBgColor(cell, bgColor);
            }
        }

        /// <summary>
        /// Sets the cell's display title. Only selector-backed links with a row read the caption
        /// column, and a missing entry or index 0 counts as no caption. OnlyCaption keeps the cell
        /// value, OnlyCode shows value, separator and caption, and other styles show the caption
        /// alone. Example: value 01 and caption Cash under OnlyCode give 01, the separator, then
        /// Cash. An empty title falls back to the value.
        /// </summary>
        private static void SetEnumValue(FormDataCell cell, IDataRow dataRow, DataLinkDefine dataLinkitem, Dictionary<int, int> captionLookupColumn)
        {
            if (dataLinkitem.SelectorViewID <= 0 || dataRow == null) return;
            if (captionLookupColumn == null) captionLookupColumn = new Dictionary<int, int>();
            int index = 0;
            captionLookupColumn.TryGetValue(dataLinkitem.ID, out index);
            if (captionLookupColumn.TryGetValue(dataLinkitem.ID, out index) && index > 0)
            {
                string desc = dataRow.GetAsString(index);
                switch (dataLinkitem.EnumStyle)
                {
                    case DataLinkEnumStyle.OnlyCaption:
                        desc = cell.Value;
                        break;
                    case DataLinkEnumStyle.OnlyCode:
                        desc = cell.Value+" "+DataInputCommon.EnumSplit+" "+desc;
                        break;
                }

                cell.Title = desc;
            }
            if (string.IsNullOrEmpty(cell.Title))
            {
                cell.Title = cell.Value;
            }
        }

        /// <summary>
        ///     根据链接字段的属性确定链接指向单元格的背景色
        /// </summary>
        /// <param name="rTable">查询信息</param>
        /// <param name="dataLinkItem">链接定义</param>
        /// <param name="autoCalcLinks">计算公式链接</param>
        /// <param name="financialFields">电子底稿字段</param>
        /// <returns>背景色</returns>
        private static string GetCellBgColor(IReadonlyTable rTable, DataLinkDefine dataLinkItem, List<int> autoCalcLinks, List<int> financialFields, ref List<int> readOnlyLinks)
        {
            // Checks run in priority order: a field listed in financialFields wins over an
            // auto-calculated link, which wins over a link with no field definition; anything else
            // gets no color. Only the financial case has a side effect, adding the link ID to
            // readOnlyLinks once so repeated loads don't duplicate it.
            int iLinkExpression;
            if (int.TryParse(dataLinkItem.LinkExpression, out iLinkExpression) && financialFields.Contains(iLinkExpression))
            {
                if (!readOnlyLinks.Contains(dataLinkItem.ID))
                {
                    readOnlyLinks.Add(dataLinkItem.ID);
                }
                return CheckSysOption.EfdcColor;
            }
            if (autoCalcLinks.Contains(dataLinkItem.ID))
            {
                return SystemOptionConst.Color_AutoCalc;
            }

            // The table is cast to IDataAssist to reach link info; a link known to the query but
            // with no field gets the row-number color.
            var dataLinkInfo = ((IDataAssist)rTable).GetDataLinkInfo(dataLinkItem.ID);
            if (dataLinkInfo != null && dataLinkInfo.FieldDefine == null)
            {
                return SystemOptionConst.Color_RowNumber;
            }
            return null;
        }

        private static void SetCellBgColor(FormDataCell dataCell, string color)
        {
            // A null or empty color leaves any existing style untouched; otherwise the style is
            // replaced, not merged.
            if (string.IsNullOrEmpty(color)) return;
            // The style is a single-quoted, JSON-like object string, e.g. {'background-color' :
            // 'X'}.
            string style = "{'background-color' : '" + color + "'}";
            dataCell.Style = style;
        }

        /// <summary>
        /// Chooses which row of the result to show and reports it through curRowKey and the 1-based
        /// curRowIndex, which is 0 when no row is chosen. dataRowKeys is refilled with every row
        /// key in table order. An empty table returns null with a count of 0 and leaves curRowKey
        /// as passed.
        /// </summary>
        private static IDataRow GetDataRowForShow(IReadonlyTable rTable, ref string curRowKey, string operateType, out int dataRowCount, out int curRowIndex, IList<string> dataRowKeys)
        {
            dataRowCount = rTable.Count;
            curRowIndex = 0;
            dataRowKeys.Clear();
            IDataRow row = null;
            if (rTable.Count == 0) return null;

            for (int i = 0; i < dataRowCount; i++)
            {
                dataRowKeys.Add(rTable[i].RowKeyData);
            }
            // The "LoadData" case in the switch below can never be reached, because this branch
            // already returns for "LoadData". A load reselects the current key and falls back to
            // the first row.
            if (string.IsNullOrEmpty(operateType) || operateType.Equals("Cancel") || operateType.Equals("Refresh") || operateType.Equals("LoadData"))
            {
                if (!string.IsNullOrEmpty(curRowKey))
                {
                    for (int i = 0; i < dataRowCount; i++)
                    {
                        if (rTable[i].RowKeyData.Equals(curRowKey))
                        {
                            row = rTable[i];
                            curRowIndex = i + 1;
                            break;
                        }
                    }
                }

                // A missing or stale key shows the first row, and curRowKey and curRowIndex
                // follow the row shown.
                if (row == null)
                {
                    row = rTable[0];
                    curRowIndex = 1;
                }
                curRowKey = row.RowKeyData;
                return row;
            }

            switch (operateType)
            {
                case "LoadData":    // 加载和刷新时显示第一行数据
                    row = rTable[0];
                    curRowIndex = 1;
                    break;
                case "Append":
                    // Append shows a blank card: no row and an empty key.
                    curRowKey = string.Empty;
                    return null;
                case "Delete":
                    {
                        // Delete reselects the key if that row still exists; otherwise no row is
                        // shown and curRowKey keeps the value passed in.
                        for (int i = 0; i < dataRowCount; i++)
                        {
                            if (rTable[i].RowKeyData.Equals(curRowKey))
                            {
                                row = rTable[i];
                                curRowIndex = i + 1;
                                break;
                            }
                        }
                        break;
                    }
                case "SaveData":
                    // With a key the saved row is reselected; with no key the last row is shown.
                    // Example: 4 rows and an empty key give row 4 and index 4.
                    if (curRowKey != null && !string.IsNullOrEmpty(curRowKey))
                    {
                        for (int i = 0; i < dataRowCount; i++)
                        {
                            if (rTable[i].RowKeyData.Equals(curRowKey))
                            {
                                row = rTable[i];
                                curRowIndex = i + 1;
                                break;
                            }
                        }
                    }
                    else
                    {
                        row = rTable[dataRowCount - 1];
                        curRowIndex = dataRowCount;
                    }
                    break;
                case "MoveToFirst":
                    row = rTable[0];
                    curRowIndex = 1;
                    break;
                case "MoveToPrev":
                    {

                        // row trails one step behind the scan, so on a match it holds the previous
                        // row and i is already that row's 1-based index. Example: keys k1, k2, k3
                        // with current k3 stop at i 2, giving k2 and index 2. A match on the first
                        // row leaves no row, and an empty key jumps to the last row.
                        for (int i = 0; i < dataRowCount; i++)
                        {
                            if (string.IsNullOrEmpty(curRowKey))
                            {
                                row = rTable[dataRowCount - 1];
                                curRowIndex = dataRowCount;
                                break;
                            }
                            if (rTable[i].RowKeyData.Equals(curRowKey))
                            {
                                curRowIndex = i;    // 先前移再赋值，因此此处不用-1
                                break;
                            }
                            row = rTable[i];
                        }
                        break;
                    }
                case "MoveToNext":
                    {
                        // On a match the following row is taken with index i + 2; on the last row
                        // the current row stays chosen. Example: keys k1, k2, k3 with current k1
                        // give k2 and index 2.
                        for (int i = 0; i < dataRowCount; i++)
                        {
                            row = rTable[i];
                            if (!row.RowKeyData.Equals(curRowKey)) continue;
                            if (dataRowCount > i + 1)
                            {
                                row = rTable[i + 1];
                                curRowIndex = i + 2;    // 先后移再赋值
                            }
                            break;
                        }
                        break;
                    }
                case "MoveToLast":
                    row = rTable[dataRowCount - 1];
                    curRowIndex = dataRowCount;
                    break;
            }

            // Each case that chooses a row rewrites curRowKey to that row's key; a null row keeps
            // the key passed in.
            if (row != null)
            {
                curRowKey = row.RowKeyData;
            }

            return row;
        } 
        #endregion
    }
}

/*
 * Shows a paged, editable grid of audit results for a list of entities and writes edited rows back
 * to stored data. On the first request the model copies task, period, area, entity keys, suggested
 * results and page size from the "WriteBackRecord" provider, builds the grid layout and loads the
 * current page; page messages later change the page and reload. LoadFormData reads stored rows for
 * the page's keys and turns each into a float-region row keyed by entity key, filling in defaults
 * and suggested audit text. AuditWriteBackGridDataSource ties grid columns 3 and up to the
 * write-back fields in the dictionary's enumeration order. SaveFormData re-queries the same page,
 * appends rows for modified entities that have none, copies writable values from modified rows and
 * commits everything in one call, so both directions rely on WriteBackFields and on the provider's
 * PageIndex and PageSize still describing the page on screen.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Web;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    /// <summary>
    /// Grid form model whose float region "AuditWriteBack" holds one row per entity key; column "1"
    /// is the serial number, column "2" the entity title, and every other cell is keyed by a
    /// write-back field's ID.
    /// </summary>
    [ModelAttribute]
    public class AuditWriteBackGridModel : GridForm<IAuditWriteBackGridProvider>
    {
        /// <summary>
        /// Separator placed between the previously stored audit note and the suggested text when
        /// the show type is UseAndUnModifiableSystemInfo, so both stay visible in one cell.
        /// </summary>
        private const string SplitLine = "\r\n\r\n==================== 以上为上次填写信息 ====================\r\n\r\n";
        /// <summary>
        /// Maps the stored audit result codes "0" and "1" to a red and a green background style;
        /// any other code has no entry, and the lookup then leaves the style null.
        /// </summary>
        public static readonly Dictionary<string, string> Style_CheckResult = new Dictionary<string, string>
        {
            {"0","{'background-color' : '#F04242'}"},
            {"1","{'background-color' : '#6AC960'}"}
        };
        /// <summary>
        /// Display text of the default audit result: GetEnumValue turns it into the stored value,
        /// and it is shown as the cell title whenever a row has no stored result.
        /// </summary>
        public const string DefaultCheckResult = "通过";

        /// <summary>
        /// Cache of the write-back fields keyed by role names such as "AuditResult", "AuditInfo"
        /// and "AuditPerson"; filled on first use by WriteBackFields.
        /// </summary>
        private Dictionary<string, Definitions.FieldDefine> _writeBackFields;
        /// <summary>
        /// Cache of suggested audit results keyed by entity key, built on first use by
        /// DefaultWriteBackInfo.
        /// </summary>
        private Dictionary<string, AuditResultInfo> _defaultWriteBackInfo;

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            // Provider settings are copied and the grid built only on the first request, so
            // postbacks keep whatever paging the page event last set.
            if (!IsPostBack)
            {
                var writeBackRecordProvider = Domain.GetProvider<IWriteBackRecordProvider>("WriteBackRecord");
                Provider.TaskId = writeBackRecordProvider.TaskId;
                Provider.Period = writeBackRecordProvider.Period;
                Provider.DataArea = writeBackRecordProvider.DataArea;
                Provider.InvokeModel = writeBackRecordProvider.InvokeModel;
                Provider.WriteBackEntityKeys = writeBackRecordProvider.WriteBackEntityKeys;
                Provider.AuditResultInfos = writeBackRecordProvider.AuditResultInfos;
                Provider.WriteBackEntityInfo = writeBackRecordProvider.WriteBackEntityInfo;
                Provider.PageSize = writeBackRecordProvider.PageSize;

                // Built from the same WriteBackFields dictionary that LoadFormData uses for cell
                // IDs, so the data source's column-to-field mapping and the row cells agree.
                GridDataSource = new AuditWriteBackGridDataSource(WriteBackFields);

                LoadForm();
                LoadData();
            }

            // Registered on every request, postbacks included, so paging messages are handled
            // whenever they arrive.
            Register<PageMsg>(OnPageEvent);
        }

        public void LoadForm()
        {
            // Loads the form under FormId, which is generated once and then reused by this
            // instance.
            this.LoadForm(this.FormId);
        }

        public override int FormId
        {
            get
            {
                // A zero ID means none has been generated yet; the new value comes from the
                // absolute hash of a fresh GUID.
                if (_formId == 0)
                {
                    _formId = Math.Abs(Guid.NewGuid().GetHashCode());
                }
                return _formId;
            }
        }

        /// <summary>
        /// Builds a three-row layout: row 1 holds read-only titles, row 2 is the template row that
        /// the float region repeats for each entity.
        /// </summary>
        public override GridData LoadGridData()
        {
            GridData gridData = new GridData();

            string[] titles = AuditWriteBackHelper.GetFieldTitles(WriteBackFields);

            gridData.RowCount = 3;
            // Two columns more than there are titles; with 5 titles ColCount is 7 and the loop
            // below covers columns 1 to 6.
            gridData.ColCount = titles.Length + 2;

            // Widths are set for columns 1 to 6 only, whatever the number of titles.
            gridData.setColWidths(1, 30);
            gridData.setColWidths(2, 200);
            gridData.setColWidths(3, 115);
            gridData.setColWidths(4, 100);
            gridData.setColWidths(5, 290);
            gridData.setColWidths(6, 30);

            // Merges columns 5 and 6 of the title row, so the fifth title spans both.
            gridData.mergeCells(5, 1, 6, 1);

            for (int i = 1; i < gridData.ColCount; i++)
            {
                GridCell titleCell = gridData.getCellEx(i, 1);
                titleCell.FontColor = HtmlColor.Parse("#000000");
                titleCell.BackColor = HtmlColor.Parse("buttonface");
                titleCell.HorzAlign = 3;
                titleCell.CanInput = false;
                titleCell.CanRead = true;
                titleCell.CanModify = false;
                titleCell.CanWrite = false;
                // Columns 1 to 5 take titles[0] to titles[4]; column 6 and beyond get no title
                // text.
                titleCell.ShowText = i > 5 ? null : titles[i - 1];
                gridData.setCell(i, 1, titleCell);

                GridCell dataCell = gridData.getCellEx(i, 2);
                dataCell.FontColor = HtmlColor.Parse("#000000");
                // Columns 2 and 3 of the template row get a light cyan background.
                if (i == 2 || i == 3)
                    dataCell.BackColor = HtmlColor.Parse("#AAFFFF");
                // Columns 2 and 5 use alignment 1 and all others alignment 3.
                dataCell.HorzAlign = (i == 2 || i == 5) ? 1 : 3;
                dataCell.CanInput = true;
                dataCell.CanRead = true;
                dataCell.Visible = false;
                // Only column 4 of the template row is marked modifiable.
                dataCell.CanModify = i == 4;
                dataCell.CanWrite = true;
                dataCell.DataType = 1;
                gridData.setCell(i, 2, dataCell);
            }

            return gridData;
        }

        /// <summary>
        /// Builds the rows of the current page: stored rows first, in the order the reader returns
        /// them, then rows for page keys that have no stored data.
        /// </summary>
        protected override FormData LoadFormData()
        {
            var formData = new FormData();
            var fload = formData.Fload;
            FormDataFloadRegion floatRegion = fload["AuditWriteBack"];
            // With no entity keys the form comes back with an empty region.
            if (Provider.WriteBackEntityKeys == null || Provider.WriteBackEntityKeys.Count == 0)
            {
                return formData;
            }

            AuditWriteBackHelper helper = new AuditWriteBackHelper();

            Dictionary<string, string> entityInfos = Provider.WriteBackEntityInfo;

            int count = Provider.WriteBackEntityKeys.Count;
            int tmpIndex = Provider.PageSize * Provider.PageIndex;
            // Example with 25 keys and PageSize 10: PageIndex 1 gives tmpIndex 10 and endIndex 20;
            // PageIndex 2 gives tmpIndex 20, only 5 remain, so endIndex is 25.
            int endIndex = Provider.PageSize > (count - tmpIndex) ? count : tmpIndex + Provider.PageSize; //结束下标
            // Serial numbers continue across pages, so the first row of page 2 above shows 21.
            int serial = tmpIndex + 1;

            List<string> curPageEntityKeys = new List<string>();
            for (int i = tmpIndex; i < endIndex; i++)
            {
                string entityKey = Provider.WriteBackEntityKeys[i];
                curPageEntityKeys.Add(entityKey);
            }

            Definitions.FieldDefine entityKeyField;
            List<Definitions.FieldDefine> fieldDefines = new List<Definitions.FieldDefine>();
            Dictionary<int, int> fieldToDisplayFieldMap = new Dictionary<int, int>();

            // Passes false where SaveFormData passes true; fills the key field, the field list and
            // the map from field ID to its display field.
            var dataQuery = helper.GetDataQuery(Context, Provider.TaskId, Provider.Period, Provider.DataArea, curPageEntityKeys, Provider.InvokeModel, false, out entityKeyField, ref fieldDefines, ref fieldToDisplayFieldMap);
            using (var dataTable = dataQuery.ExecuteReader(Context))
            {
                // Without a result or a key field, nothing can be matched to entity keys, so an
                // empty region is returned.
                if (dataTable == null || entityKeyField == null)
                {
                    return formData;
                }

                var processed = new List<string>();
                for (int i = 0; i < dataTable.Count; i++)
                {
                    string entityKey = dataTable[i].GetAsString(entityKeyField);
                    FormDataFloadRegionData floatRegionData = new FormDataFloadRegionData();
                    floatRegionData.Key = entityKey;
                    // Column "2" shows the entity's title from WriteBackEntityInfo, or the raw key
                    // when no title is known.
                    floatRegionData["1"].Value = (serial++).ToString();
                    floatRegionData["2"].Value = entityInfos.TryGetValue(entityKey, out string entityTitle)
                        ? entityTitle
                        : entityKey;

                    string checkResult = null;
                    if (WriteBackFields.TryGetValue("AuditResult", out Definitions.FieldDefine field) && field != null)
                    {
                        // A missing stored result falls back to the stored form of
                        // DefaultCheckResult, so the style lookup below still gets a code.
                        checkResult = dataTable[i].GetAsString(field) ?? helper.GetEnumValue(Context, field, DefaultCheckResult);
                    }

                    string resultStyle = string.Empty;
                    if (checkResult != null)
                    {
                        // On a miss TryGetValue sets resultStyle to null.
                        Style_CheckResult.TryGetValue(checkResult, out resultStyle);
                    }

                    foreach (KeyValuePair<string, Definitions.FieldDefine> field2Define in WriteBackFields)
                    {
                        string fieldId = field2Define.Value.ID.ToString();
                        FormDataCell writeBackCell = floatRegionData[fieldId];
                        // The audit person cell only gets the current user's title as its display
                        // text; its value is left unset.
                        if (field2Define.Key.Equals("AuditPerson"))
                        {
                            writeBackCell.Title = Nep.Context.GetRolContext(Context).UserTitle;
                            continue;
                        }
                        string originalValue = dataTable[i].GetAsString(field2Define.Value);
                        // Audit notes go through SetCellData, which may replace the stored text
                        // with the suggested one and mark the row's state.
                        if (field2Define.Key.Equals("AuditInfo"))
                            SetCellData(floatRegionData, writeBackCell, originalValue);
                        else
                            writeBackCell.Value = originalValue;
                        string title;
                        if (!string.IsNullOrEmpty(writeBackCell.Value) && field2Define.Key.Equals("AuditInfo"))
                        {
                            // Long notes are shortened for the title: a 30-character note becomes
                            // its first 23 characters plus "……", 25 characters in all.
                            title = writeBackCell.Value.Length > 25 ? writeBackCell.Value.Substring(0, 23) + "……" : writeBackCell.Value;
                        }
                        else
                        {
                            title = originalValue;
                        }
                        writeBackCell.Title = title;

                        // 参照字段显示值实体
                        if (field2Define.Value.ReferField != 0)
                        {
                            // For reference fields the title shows the display field's text; when
                            // no display field is mapped the rest of the loop is skipped,
                            // including the result styling below.
                            if (!fieldToDisplayFieldMap.TryGetValue(field2Define.Value.ID, out int refFieldId) || refFieldId == 0)
                            {
                                continue;
                            }
                            writeBackCell.Title = dataTable[i].GetAsString(refFieldId);
                        }

                        if (field2Define.Key.Equals("AuditResult"))
                        {
                            writeBackCell.Style = resultStyle;
                            // The local title still holds the stored text here, so an empty stored
                            // result gets the default code as value and DefaultCheckResult as
                            // title.
                            if (string.IsNullOrEmpty(title))
                            {
                                title = helper.GetEnumValue(Context, field2Define.Value, DefaultCheckResult);
                                writeBackCell.Value = title;
                                writeBackCell.Title = DefaultCheckResult;
                            }
                        }
                    }
                    processed.Add(entityKey);
                    floatRegion.Add(floatRegionData);
                }

                // 处理填报记录里面都不存在的数据并返回
                foreach (var kvPair in entityInfos)
                {
                    // Rows are added only for keys that are on this page, have an entry in
                    // WriteBackEntityInfo and got no stored row above; page keys with no title
                    // entry get no row at all.
                    if (curPageEntityKeys.Contains(kvPair.Key) && !processed.Contains(kvPair.Key))
                    {
                        string entityKey = kvPair.Key;
                        FormDataFloadRegionData floatRegionData = new FormDataFloadRegionData();
                        floatRegionData.Key = entityKey;
                        // Serial numbering continues after the stored rows, so these rows are
                        // numbered after them regardless of their position in the key list.
                        floatRegionData["1"].Value = (serial++).ToString();
                        floatRegionData["2"].Value = entityInfos.TryGetValue(entityKey, out string entityTitle)
                            ? entityTitle
                            : entityKey;
                        foreach (KeyValuePair<string, Definitions.FieldDefine> field2Define in WriteBackFields)
                        {
                            string fieldId = field2Define.Value.ID.ToString();
                            FormDataCell writeBackCell = floatRegionData[fieldId];
                            if (field2Define.Key.Equals("AuditPerson"))
                            {
                                writeBackCell.Title = Nep.Context.GetRolContext(Context).UserTitle;
                                continue;
                            }
                            if (field2Define.Key.Equals("AuditResult"))
                            {
                                // New rows start with the default audit result; fields other than
                                // person, result and note stay empty.
                                writeBackCell.Value = helper.GetEnumValue(Context, field2Define.Value, DefaultCheckResult);
                                writeBackCell.Title = DefaultCheckResult;
                            }
                            if (field2Define.Key.Equals("AuditInfo"))
                            {
                                // With no stored note, SetCellData shows the suggested text if
                                // there is one and sets the row's state, and the title is
                                // shortened the same way as above.
                                SetCellData(floatRegionData, writeBackCell, null);
                                writeBackCell.Title = writeBackCell.Value != null && writeBackCell.Value.Length > 25 ? writeBackCell.Value.Substring(0, 23) + "……" : writeBackCell.Value;
                            }
                        }
                        floatRegion.Add(floatRegionData);
                    }
                }
            }
            return formData;
        }

        /// <summary>
        /// Writes modified rows of the "AuditWriteBack" region back for the current page; returns
        /// false on null input, a missing table or region, or any exception, and true otherwise.
        /// </summary>
        protected override bool SaveFormData(FormData formData)
        {
            if (formData == null)
            {
                return false;
            }

            try
            {
                AuditWriteBackHelper helper = new AuditWriteBackHelper();

                var fload = formData.Fload;
                FormDataFloadRegion writeBackFload = fload["AuditWriteBack"];

                // An empty region has nothing to write and counts as success.
                if (writeBackFload.Count < 1)
                {
                    return true;
                }

                // A single row without a key is likewise treated as nothing to save.
                if (writeBackFload.Count == 1 && string.IsNullOrEmpty(((FormDataFloadRegionData)writeBackFload[0]).Key))
                {
                    return true;
                }

                // The page's keys are recomputed from the provider's paging, which must still
                // match the rows being saved.
                List<string> curPageEntityKeys = GetCurPageEntityKeys();
                Definitions.FieldDefine entityKeyField;
                List<Definitions.FieldDefine> fieldDefines = new List<Definitions.FieldDefine>();
                Dictionary<int, int> fieldToDisplayFieldMap = new Dictionary<int, int>();

                // Passing true here, unlike LoadFormData, and then ExecuteQuery returns a table
                // whose rows can be changed and appended.
                IDataQuery dataQuery = helper.GetDataQuery(Context, Provider.TaskId, Provider.Period, Provider.DataArea, curPageEntityKeys, Provider.InvokeModel, true, out entityKeyField, ref fieldDefines, ref fieldToDisplayFieldMap);
                ISimpleAccess dataAccessor = DefaultDataAccessProvider.NewSimpleAccess(Context);
                // Dimension name of the key field, used to set the key on rows appended below.
                string keyFieldName = dataAccessor.GetFieldDimensionName(entityKeyField);

                using (IDataTable dataTable = dataQuery.ExecuteQuery(Context))
                {
                    // The region check comes after the query, so a missing region still returns
                    // false without saving.
                    if (dataTable == null || !fload.HasRegion("AuditWriteBack"))
                    {
                        return false;
                    }

                    Dictionary<string, IDataRow> entityKey2DataRows = AuditWriteBackHelper.GetEntityDataRows(dataTable, entityKeyField);
                    IDictionary<int, string> fieldsDefaultValue = null;
                    // Fewer stored rows than page keys means some entities will need new rows, so
                    // field defaults are fetched once, and only in that case.
                    if (entityKey2DataRows.Count != curPageEntityKeys.Count)
                    {
                        fieldsDefaultValue = AuditWriteBackHelper.GetFieldsDefaultValue(dataQuery, Context, fieldDefines);
                    }

                    // 将界面数据转换为dataTable
                    for (int i = 0; i < writeBackFload.Count; i++)
                    {
                        FormDataFloadRegionData floatRegionData = (FormDataFloadRegionData)writeBackFload[i];
                        string entityKey = floatRegionData.Key;

                        bool hasAdd = false;
                        // A modified entity with no stored row gets a new row built from its key's
                        // dimension values, and the key dimension is set explicitly.
                        if (!entityKey2DataRows.TryGetValue(entityKey, out IDataRow row) && (FormDataFloadRegionData.StateCode)floatRegionData.State == FormDataFloadRegionData.StateCode.Modified)
                        {
                            hasAdd = true;
                            DimValueSet dimValueSet = new DimValueSet(dataTable.RowDimensions);
                            dimValueSet.ParseString(entityKey);
                            dimValueSet[keyFieldName] = entityKey;
                            row = dataTable.AppendRow(dimValueSet);
                        }

                        // Only modified rows are written; rows in other states are left untouched
                        // and get no appended row.
                        switch ((FormDataFloadRegionData.StateCode)floatRegionData.State)
                        {
                            case FormDataFloadRegionData.StateCode.Origin:
                                break;

                            case FormDataFloadRegionData.StateCode.Modified:
                                row.ModifyAuthority(true, true);

                                foreach (Definitions.FieldDefine field in fieldDefines)
                                {
                                    int fieldIndex = dataTable.FieldsInfo.IndexOf(field);
                                    bool canWrite = dataTable.FieldsInfo.GetCanWrite(fieldIndex, false);
                                    // 填充默认值
                                    if (canWrite)
                                    {
                                        FormDataCell dataCell = floatRegionData[field.ID.ToString()];
                                        string writeBackValue = dataCell.Value;
                                        // On appended rows, fields that are not write-back fields
                                        // take their default value and are skipped when that
                                        // default is empty; write-back fields always use the cell
                                        // value.
                                        if (hasAdd && fieldsDefaultValue != null && !WriteBackFields.ContainsValue(field))
                                        {
                                            fieldsDefaultValue.TryGetValue(field.ID, out string defaultContent);
                                            if (string.IsNullOrEmpty(defaultContent))
                                            {
                                                continue;
                                            }
                                            writeBackValue = defaultContent;
                                        }
                                        // Reference fields store the converted value from
                                        // GetEnumValue and are left unchanged when the cell is
                                        // empty; other fields are set even to an empty string.
                                        if (field.ReferField != 0)
                                        {
                                            if (!string.IsNullOrEmpty(writeBackValue))
                                            {
                                                string text = helper.GetEnumValue(Context, field, writeBackValue);
                                                row.SetAsString(field, text);
                                            }
                                        }
                                        else
                                        {
                                            row.SetAsString(field, writeBackValue);
                                        }
                                    }
                                }
                                // Each modified row is validated before the single commit below.
                                row.ValidateAll();
                                break;

                            case FormDataFloadRegionData.StateCode.ToDelete:
                                // Rows marked for deletion are neither removed nor written.
                                continue;

                            default:
                                continue;
                        }
                    }

                    // All changes of the page are committed in one call, and the success entry is
                    // logged only after it returns.
                    dataTable.CommitChanges(true);
                    Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(Definitions.LogKind.EntityAttachedDataNotification, "审核记录表回写成功", string.Empty, Nep.Context.GetRolContext(Context).UserID, "审核记录表回写", Provider.TaskId, Provider.DataArea));
                }

                Domain.AfterScript = "jAlert('保存成功！', '系统提示', null);";
                return true;
            }
            catch (Exception ex)
            {
                // The exception is recorded on the context and logged with message and stack, then
                // shown to the user with the message HTML-encoded and line breaks turned into <br
                // />.
                Context.MarkException(ex);
                Context.LogOutsideTransaction(Definitions.LogUtils.NewLogInfo(Definitions.LogKind.EntityAttachedDataNotificationFail, "审核记录表回写失败", "错误信息：" + ex.Message + "\r\n错误堆栈：" + ex.StackTrace, Nep.Context.GetRolContext(Context).UserID, "审核记录表回写", Provider.TaskId, Provider.DataArea));
                Domain.AfterScript = "jAlert('保存失败！<br/>" + HttpUtility.HtmlEncode(ex.Message).Replace("\r\n", "<br />") + "', '系统提示', null);";
                return false;
            }
        }

        /// <summary>
        /// 获取填报字段
        /// </summary>
        public Dictionary<string, Definitions.FieldDefine> WriteBackFields
        {
            // Fetched once per model instance for the provider's InvokeModel and then reused by
            // loading, saving and the grid data source.
            get
            {
                if (_writeBackFields == null)
                {
                    AuditWriteBackHelper helper = new AuditWriteBackHelper();
                    _writeBackFields = helper.GetWriteBackFields(Context, Provider.InvokeModel);
                }
                return _writeBackFields;
            }
        }

        /// <summary>
        /// 审核主体默认填报信息（属性名dic为UniqueCode）
        /// </summary>
        public Dictionary<string, AuditResultInfo> DefaultWriteBackInfo
        {
            get
            {
                // Built once; a null AuditResultInfos list leaves an empty dictionary cached.
                if (_defaultWriteBackInfo == null)
                {
                    _defaultWriteBackInfo = new Dictionary<string, AuditResultInfo>();
                    if (Provider.AuditResultInfos == null)
                    {
                        return _defaultWriteBackInfo;
                    }
                    foreach (var info in Provider.AuditResultInfos)
                    {
                        // When several infos share an entity key, only the first is kept.
                        if (!_defaultWriteBackInfo.ContainsKey(info.EntityKey))
                        {
                            _defaultWriteBackInfo.Add(info.EntityKey, info);
                        }
                    }
                }
                return _defaultWriteBackInfo;
            }
        }

        /// <summary>
        /// Fills the audit note cell from the stored value and the entity's suggested detail, and
        /// may set the row's State, which decides whether SaveFormData writes the row.
        /// </summary>
        private void SetCellData(FormDataFloadRegionData dataFload, FormDataCell dataCell, string originalValue)
        {
            // Without a row or key the cell is not touched at all.
            if (dataFload == null || dataFload.Key == null)
            {
                return;
            }
            string entitykey = dataFload.Key;
            DefaultWriteBackInfo.TryGetValue(entitykey, out AuditResultInfo info);
            // A suggestion with empty detail is ignored and the stored value is shown as is.
            if (info != null && !string.IsNullOrEmpty(info.AuditDetail))
            {
                switch (info.ShowType)
                {
                    // The suggestion is not shown and the row's state is left as it was.
                    case InfoShowType.NotUseSystemInfo:
                        dataCell.Value = originalValue;
                        break;

                    case InfoShowType.UseAndModifiableSystemInfo:
                        dataCell.Value = info.AuditDetail;
                        int modifyState = 0;
                        // State 2 is set when the stored note is empty or differs from the
                        // suggestion, and 0 otherwise; a row left at 0 is taken as Origin on save
                        // and is not written back.
                        if (!info.AuditDetail.Equals(originalValue))
                        {
                            modifyState = 2;
                        }
                        dataFload.State = modifyState;
                        break;

                    // Stored text is kept and the suggestion appended after SplitLine; an empty
                    // stored note shows the suggestion alone.
                    case InfoShowType.UseAndUnModifiableSystemInfo:
                        if (string.IsNullOrEmpty(originalValue))
                        {
                            dataCell.Value = info.AuditDetail;
                        }
                        else
                        {
                            dataCell.Value = originalValue + SplitLine + info.AuditDetail;
                        }
                        // The row is flagged with state 2 whether or not a note was stored.
                        dataFload.State = 2;
                        break;
                }
            }
            else
            {
                dataCell.Value = originalValue;
            }
        }

        /// <summary>
        /// Handles paging messages addressed to "WriteBackRecord" only: stores the new page size
        /// and index on the provider and reloads, which runs LoadFormData for the new page.
        /// </summary>
        void OnPageEvent(object sender, PageMsg msg)
        {
            if (!msg.Identify.Equals("WriteBackRecord"))
            {
                return;
            }
            Provider.PageSize = msg.PageSize;
            Provider.PageIndex = msg.PageIndex;
            LoadData();
        }

        /// <summary>
        /// 获取当前页的實體Keys
        /// </summary>
        /// <returns></returns>
        private List<string> GetCurPageEntityKeys()
        {
            // Same paging arithmetic as LoadFormData, so the save touches exactly the keys that
            // page showed; 25 keys, PageSize 10, PageIndex 2 gives keys 20 to 24.
            int count = Provider.WriteBackEntityKeys.Count;
            int tmpIndex = Provider.PageSize * Provider.PageIndex;
            int endIndex = Provider.PageSize > (count - tmpIndex) ? count : tmpIndex + Provider.PageSize; //结束下标

            List<string> curPageEntityKeys = new List<string>();
            for (int i = tmpIndex; i < endIndex; i++)
            {
                string entityKey = Provider.WriteBackEntityKeys[i];
                curPageEntityKeys.Add(entityKey);
            }
            return curPageEntityKeys;
        }
    }

    /// <summary>
    /// Describes the template row (row 2) to the grid: every column belongs to the float region
    /// "AuditWriteBack", columns 1 and 2 link to the serial and title cells, and columns from 3 on
    /// link to the write-back fields in dictionary order.
    /// </summary>
    public class AuditWriteBackGridDataSource : IGridDataSource, ITDAttributeAdapter
    {
        private readonly Dictionary<string, Definitions.FieldDefine> _writeBackFields;

        /// <summary>
        /// The six attribute names the grid asks GetAttrValue about for each cell.
        /// </summary>
        private readonly string[] _attributeNames = new string[]
        {
            "fIdentity",
            "fFS",
            "dF",
            "iM",
            "vM",
            "iMT"
        };

        /// <summary>
        /// Keeps the given dictionary itself, so its enumeration order fixes which field each
        /// column from 3 on maps to.
        /// </summary>
        public AuditWriteBackGridDataSource(Dictionary<string, Definitions.FieldDefine> writeBackFields)
        {
            _writeBackFields = writeBackFields;
        }

        public bool IsPermillage { get; set; }

        /// <summary>
        /// Every column of row 2 belongs to the "AuditWriteBack" region; other rows belong to none.
        /// </summary>
        public string GetRegionId(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum.Equals(2))
            {
                return "AuditWriteBack";
            }
            return null;
        }

        /// <summary>
        /// Returns the cell key LoadFormData fills in: "1" or "2" for the first columns, otherwise
        /// the field ID of the matching write-back field.
        /// </summary>
        public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
        {
            if (!rowNum.Equals(2))
            {
                return null;
            }
            if (colNum < 3)
            {
                return colNum.ToString();
            }
            // Column 3 maps to the first field, column 4 to the second; a column past the last
            // field returns null.
            int index = colNum - 3;
            var enumerator = _writeBackFields.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (index == 0)
                {
                    return enumerator.Current.Value.ID.ToString();
                }
                index--;
            }
            return null;
        }

        public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
        {
            // Only column 0 of row 2 names the float region.
            if (rowNum == 2 && colNum == 0)
            {
                return "AuditWriteBack";
            }
            return null;
        }

        public string GetRegionKind(GridData gridData, int rowNum, int colNum)
        {
            if (rowNum.Equals(2))
            {
                // Row 2 is reported as a float region, so it repeats once per row of form data.
                return Definitions.DataRegionKind.DRKIND_FLOAT.ToString();
            }
            return null;
        }

        public string[] AttributeNames => _attributeNames;

        public GridData LoadGridData()
        {
            // Returns no layout of its own.
            return null;
        }

        /// <summary>
        /// Answers attributes for template-row cells only; columns 0 and 1 get none, columns 2 and
        /// 6 have fixed answers, and other columns depend on their write-back field.
        /// </summary>
        public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
        {
            if (!rowNum.Equals(2))
            {
                return null;
            }
            if (colNum < 2)
            {
                return null;
            }
            // Column 2 identifies rows by "EntityKey" and sets "fFS" to "1"; its other attributes
            // are null.
            if (colNum.Equals(2))
            {
                switch (attrName)
                {
                    case "fIdentity":
                        return "EntityKey"; //固定是"EntityKey"
                    case "fFS":
                        return "1";
                    case "dF":
                        return null;
                    case "iM":
                        return null;
                    case "vM":
                        return null;
                    case "iMT":
                        return null;
                }
            }
            // Column 6 has fixed values for "iM", "vM" and "iMT"; the switch covers all six names,
            // so for those column 6 never reaches the field lookup.
            if (colNum.Equals(6))
            {
                switch (attrName)
                {
                    case "fIdentity":
                        return null;
                    case "fFS":
                        return null;
                    case "dF":
                        return null;
                    case "iM":
                        return "4";
                    case "vM":
                        return "1";
                    case "iMT":
                        return "RejectReason";
                }
            }
            var pair = new KeyValuePair<string, Definitions.FieldDefine>();
            // Same column-to-field walk as GetDataLinkId, starting at column 3.
            int index = colNum - 3;
            var enumerator = _writeBackFields.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (index == 0)
                {
                    //找到列对应的字段
                    pair = enumerator.Current;
                    break;
                }
                index--;
            }

            // A column beyond the last field leaves the pair at its default, so every attribute is
            // null.
            if (string.IsNullOrEmpty(pair.Key) || pair.Value == null)
            {
                return null;
            }
            int displayEntityId = 0;
            // For a reference field, the referenced field's owner table is looked up and its
            // entity view is used for display only when that table has exactly one view.
            if (pair.Value.ReferField != 0)
            {
                Definitions.IDataDefinitionsRuntimeController runTimeController = Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                Definitions.FieldDefine field = runTimeController.QueryFieldDefine(pair.Value.ReferField);
                if (field != null)
                {
                    Definitions.IEntityViewRuntimeController entityViewController = Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                    List<Definitions.EntityViewDefine> views = entityViewController.GetEntityViewByTable(field.OwnerTableID);
                    if (views.Count == 1)
                    {
                        displayEntityId = views[0].ID;
                    }
                }
            }

            switch (attrName)
            {
                case "fIdentity":
                    return AuditWriteBackHelper.GetFieldIdentity(pair.Key);

                case "fFS":
                    // "fFS" is "1" only for column 3.
                    if (!colNum.Equals(3))
                    {
                        return null;
                    }
                    return "1";
                //非参照字段或者参照到文本字段，显示填入的原值
                case "dF":
                    // "dF", "iM" and "vM" are set only when a single display view was found;
                    // otherwise they are null.
                    if (displayEntityId.Equals(0))
                    {
                        return null;
                    }
                    return displayEntityId.ToString();

                case "iM":
                    if (displayEntityId.Equals(0))
                    {
                        return null;
                    }
                    return "2";

                case "vM":
                    if (displayEntityId.Equals(0))
                    {
                        return null;
                    }
                    return "3";

                case "iMT":
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Attribute values set through this adapter are ignored.
        /// </summary>
        public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
        {
        }
    }
}

/*
 * Imports values from an Excel 2007 sheet, keyed by unit in the first column, into the data store
 * for the fields of a query block, then rebuilds the block so its unit axis lists the imported
 * units. ImportExcelModel reads the file bytes, the current block and the query info from
 * Provider, checks them, and drives ImportQueryDataFromExcelBAT. That class sorts the block's
 * drags and checks the period and the sheet header in its constructor, writes each sheet row in
 * Execute, and clones the block in ToBlockItem. ImportQueryDataFromExcelAdapter lets the sheet
 * reader key rows by their first column, and QueryDataRow carries one resolved unit row with its
 * cell strings. QueryBlockItemServiceNew builds the default unit, field and optional period drags
 * for a new block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Query;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.ReportSelect;
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// UI model for the Excel import: its properties cache values held in Provider, and Action runs
    /// the import when the view asks for it.
    /// </summary>
    public class ImportExcelModel : Model
    {
        /// <summary>
        /// Lazily filled copies of Provider entries; once one is non-null it is not read from
        /// Provider again.
        /// </summary>
        private byte[] _Data;
        private QueryBlockItem _CurrentQueryItem;
        private CaltaFen.ROL.Query.QueryInfo _QueryItemInfo;
        #region 事件

        /// <summary>
        /// Only the "ImportData" action is handled; any other name does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "ImportData":
                    ImportData();
                    break;
            }
        }

        /// <summary>
        /// 警告信息
        /// </summary>
        public string AlertMsg
        {
            // Write-only; the text goes to Provider["AlertMsg"], and each later failure overwrites
            // the earlier message.
            set
            {
                Provider["AlertMsg"] = value;
            }
        }

        /// <summary>
        /// If Provider holds no byte[] under "ImportData", the `as` cast gives null, nothing is
        /// cached, and Provider is asked again on the next read.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if (this._Data == null && Provider["ImportData"] != null)
                {
                    _Data = Provider["ImportData"] as byte[];
                }
                return _Data;
            }
        }

        public QueryBlockItem CurrentQueryItem
        {
            get
            {
                // Reads Provider only while the cache is empty, so the setter below is what keeps
                // the two in step.
                if (this._CurrentQueryItem == null && Provider["CurrentQueryItem"] != null)
                {
                    _CurrentQueryItem = Provider["CurrentQueryItem"] as QueryBlockItem;
                }
                return _CurrentQueryItem;
            }
            set
            {
                // Writes the cache and Provider together, so the rebuilt block returned by
                // ToBlockItem becomes visible to whatever reads Provider.
                _CurrentQueryItem = value;
                Provider["CurrentQueryItem"] = value;
            }
        }

        public CaltaFen.ROL.Query.QueryInfo QueryItemInfo
        {
            get
            {
                // Read-only; ImportData takes the first task id and the data area from it.
                if (this._QueryItemInfo == null && Provider["QueryItemInfo"] != null)
                {
                    _QueryItemInfo = Provider["QueryItemInfo"] as CaltaFen.ROL.Query.QueryInfo;
                }
                return _QueryItemInfo;
            }
        }

        #endregion
        #region 逻辑

        /// <summary>
        /// 导入数据
        /// </summary>
        private void ImportData()
        {
            // The steps run in a fixed order: construct (which checks the header), check HasError,
            // Execute, check HasError again, then rebuild the block. Nothing is written when
            // ChekcParam fails.
            if (this.ChekcParam())
            {
                try
                {
                    // The whole file is wrapped in memory so the sheet reader can load it as a
                    // stream.
                    System.IO.MemoryStream m = new System.IO.MemoryStream(this.Data);
                    // Only TaskIds[0] is used; an empty TaskIds array throws here and the message
                    // ends up in AlertMsg through the catch below.
                    ImportQueryDataFromExcelBAT bat = new ImportQueryDataFromExcelBAT(this.Context, this.QueryItemInfo.TaskIds[0], this.QueryItemInfo.DataArea,this.CurrentQueryItem, m);
                    // The constructor reports problems through HasError and Message instead of
                    // throwing, so Execute must not run once this is set.
                    if (bat.HasError)
                    {
                        this.AlertMsg = bat.Message;
                        return;
                    }

                    bat.Execute();
                    // Execute catches its own exceptions and turns them into HasError, so this
                    // check is how a failed write is seen.
                    if (bat.HasError)
                    {
                        this.AlertMsg = bat.Message;
                        return;
                    }

                    // ToBlockItem reads every sheet row again; an unknown unit throws there and is
                    // caught below.
                    var item= bat.ToBlockItem();
                    this.CurrentQueryItem = item;
                }
                catch (Exception ex)
                {
                    // Also catches FormatException from non-numeric field codes and the exceptions
                    // GetRowData throws for empty or unknown units.
                    AlertMsg = ex.Message;
                }
            }
        }

        /// <summary>
        /// Checks Data, then CurrentQueryItem, then QueryItemInfo; the first one missing sets its
        /// message and stops the check.
        /// </summary>
        private bool ChekcParam()
        {
            if (this.Data == null)
            {
                AlertMsg = ("获取导入文件失败。");
                return false;
            }
            if (this.CurrentQueryItem == null)
            {
                AlertMsg = ("获取当前查询块失败。");
                return false;
            }
            if (this.QueryItemInfo == null)
            {
                AlertMsg = ("获取查询块相关信息失败。");
                return false;
            }
            return true;
        }

        #endregion
    }
    #region 从Excel查询块设置
    /// <summary>
    /// Adapter handed to the sheet reader: it turns cells to and from typed values and gives each
    /// row its key.
    /// </summary>
    public class ImportQueryDataFromExcelAdapter : CaltaFen.ROL.FormDataIO.IFormDataAdapter
    {
        private CaltaFen.ROL.DataAccess.IEntityTable UnitTable;

        public ImportQueryDataFromExcelAdapter(CaltaFen.ROL.DataAccess.IEntityTable unitTable)
        {
            UnitTable = unitTable;
        }
        public int FunctionFieldsCount
        {
            // No function fields are reported, so the reader treats every column as plain data.
            get { return 0; }
        }

        public string ObjectToString(string fieldName, object data)
        {
            // A null data value throws here.
            return data.ToString();
        }

        //将主表数据转换为某类型数据
        public TType StringToObject<TType>(string fieldName, string data)
        {
            // Handles string, int, float, double and DateTime through Parse in the current
            // culture; for example TType int with "42" gives 42, and malformed text throws
            // FormatException. Any other type gets null cast to TType, which gives null for
            // reference types and throws for non-nullable value types.
            if (typeof(TType) == typeof(string))
            {
                return (TType)(object)(data);
            }
            else if (typeof(TType) == typeof(int))
            {
                return (TType)(object)(int.Parse(data));
            }
            else if (typeof(TType) == typeof(float))
            {
                return (TType)(object)(float.Parse(data));
            }
            else if (typeof(TType) == typeof(double))
            {
                return (TType)(object)(double.Parse(data));
            }
            else if (typeof(TType) == typeof(DateTime))
            {
                return (TType)(object)DateTime.Parse(data);
            }
            return (TType)(object)(null);
        }

        public string GetKey(CaltaFen.ROL.FormDataIO.IFormDataRow dataRow)
        {
            // The key is the first column with every space removed, so " A 01 " becomes "A01"; an
            // empty or null cell gives an empty key.
            string unit = dataRow.GetAsString(0);
            if (!string.IsNullOrEmpty(unit))
            {
                return unit.Replace(" ", "");
            }
            return string.Empty;
        }

        public CaltaFen.ROL.FormDataIO.FormRowState GetRowState(CaltaFen.ROL.FormDataIO.IFormDataRow dataRow)
        {

            // Every row is reported as Normal whatever its contents.
            return FormDataIO.FormRowState.Normal;
        }
    }
    /// <summary>
    /// Runs one import. All checks and the sheet load happen in the constructor; when it returns
    /// with HasError set, Import and UnitTable may not be set, so Execute and ToBlockItem must not
    /// be called.
    /// </summary>
    public class ImportQueryDataFromExcelBAT
    {
        #region 属性
        public CaltaFen.Nep.IContext Context { get; set; }

        public int TaskId { get; set; }

        public string DataAreaCode { get; set; }

        /// <summary>
        /// Select code of the block's single period drag; it is used for the write check, the
        /// entity queries and each row's master keys.
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 查询块 Item
        /// </summary>
        public CaltaFen.ROL.UI.QueryPanel.Common.QueryBlockItem BlockItem { get; set; }
        /// <summary>
        /// 是否导入异常
        /// </summary>
        public bool HasError { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Unit entities of the block's unit view at Period; GetRowData resolves each sheet key
        /// against it.
        /// </summary>
        private readonly CaltaFen.ROL.DataAccess.IEntityTable UnitTable;

        /// <summary>
        /// Loaded sheet: row keys come from column 0, and columns 1 to n hold the field values.
        /// </summary>
        public CaltaFen.ROL.FormDataIO.IImport Import { get; set; }

        /// <summary>
        /// Field definitions in the same order as the field drag's SelectItems and as sheet columns
        /// 1 to n.
        /// </summary>
        public List<CaltaFen.ROL.Definitions.FieldDefine> FieldDefines { get; set; }
        #endregion
        #region 构造
        /// <summary>
        /// Entity tables for referenced fields, keyed by ReferField, so each one is queried once
        /// per Execute; the tables are disposed in Execute's finally block.
        /// </summary>
        private Dictionary<int, IEntityTable> _entityTableCache = new Dictionary<int, IEntityTable>();//字段实体表缓存
        /// <summary>
        /// Excel数据导入数据处理器
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="dataAreaCode">数据权限</param>
        /// <param name="item">查询块</param>
        /// <param name="fileStream">Excel文件</param> 
        public ImportQueryDataFromExcelBAT(CaltaFen.Nep.IContext context, int taskId, string dataAreaCode, QueryBlockItem item, System.IO.Stream fileStream)
        {
            Context = context;
            TaskId = taskId;
            DataAreaCode = dataAreaCode;
            BlockItem = item;
            QueryDragDefine value = null;
            QueryDragDefine entityView = null;
            QueryDragDefine period = null;
            // Each TABLE_FIELD drag becomes the value drag, and other drags are split by whether
            // their view is a period view. If several drags fall into the same group, the last one
            // wins.
            foreach (var drag in item.QueryDrags)
            {
                if (drag.DragType == CaltaFen.ROL.Query.QueryDragType.TABLE_FIELD)
                {
                    value = drag;
                }
                else
                {
                    var v = drag.ViewId;
                    var isPeiodView = CaltaFen.ROL.UI.EntityTree.EntityUtil.IsPeriodView(Context, v);
                    if (isPeiodView)
                    {
                        period = drag;
                    }
                    else
                    {
                        entityView = drag;
                    }
                }
            }
            // The import needs all three: unit values for the keys, fields for the columns, and a
            // period for the master keys.
            if (value == null || entityView == null || period == null)
            {
                this.HasError = true;
                this.Message = "查询块拖拉项为空，无法导入数据。";
                return;
            }
            // A SINGLE layout means exactly one period code, which every row is written under.
            if (period.LayoutType != global::CaltaFen.ROL.Query.QueryLayoutType.SINGLE)
            {
                this.HasError = true;
                this.Message = "只能有一个时期";
                return;
            }

            this.Period = period.SelectCode;
            IRunTimeViewController controler = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Stops early when filling is closed for this task and period. IsFieldCanWrite repeats
            // the check for each field.
            if (!controler.IsCurrentPeriodCanWrite(taskId, this.Period))
            {
                this.HasError = true;
                this.Message = "当前任务在此时期下填报功能关闭，不能进行Excel导入操作。";
                return;
            }
            var entityViewDefine = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetEntityViewDefine(entityView.ViewId);

            // Loads the unit entities valid at Period, so sheet keys can only match units of that
            // period.
            var query = CaltaFen.ROL.UI.EntityTree.EntityUtil.NewEntityQuery(Context, entityViewDefine,
                      Period, null, TaskId);

            this.UnitTable = query.ExecuteReader(Context);
            this.FieldDefines = new List<Definitions.FieldDefine>();
            foreach (var item1 in value.SelectItems)
            {
                // Each select item Code is parsed as a field ID; a non-numeric code throws
                // FormatException out of the constructor.
                FieldDefines.Add(CaltaFen.ROL.UI.EntityTree.EntityUtil.GetFieldDefine(int.Parse(item1.Code)));
            }
            // The adapter decides the row keys, so GetRowData sees the first column with spaces
            // removed.
            this.Import = new CaltaFen.ROL.FormDataIO.Import(new ImportQueryDataFromExcelAdapter(UnitTable));
            #region 对模板头 处理

            Import.LoadFromStream(fileStream, CaltaFen.ROL.FormDataIO.FileType.Excel2007);
            // RowCount counts the data rows, so a sheet with only a header fails here.
            if (Import.RowCount <= 0)
            {
                this.HasError = true;
                this.Message = ("没有任何单位信息。");
                return;
            }
            // The sheet must have the unit column plus one column per field; for example 3 fields
            // need 4 columns.
            if (Import.FieldNames.Length != FieldDefines.Count + 1)
            {
                this.HasError = true;
                this.Message = ("指标个数不正确，请确认后重试");
                return;
            }
            // Titles must match exactly, including case and spacing. Column i+1 is checked because
            // column 0 holds units; the message reports the field definition's title, while the
            // test compares the select item's title.
            for (int i = 0; i < value.SelectItems.Length; i++)
            {
                if (value.SelectItems[i].Title != Import.FieldNames[i + 1])
                {
                    this.HasError = true;
                    this.Message = ("指标【" + FieldDefines[i].Title + "】不等于Excel列【" + Import.FieldNames[i + 1] + "】" + "列号【" + (i + 1) + "】");
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// 处理
        /// </summary>
        public void Execute()
        {
            // For each sheet row it resolves the unit, queries every field under that unit and
            // Period, adds a row if none exists, writes the writable fields and commits. The first
            // exception ends the loop; rows committed before it stay written, and the error goes
            // to HasError and Message.
            try
            {
                var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                var dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                var entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

                if (_entityTableCache == null)
                    _entityTableCache = new Dictionary<int, IEntityTable>();

                for (int i = 0; i < Import.RowCount; i++)
                {
                    QueryDataRow rowData = GetRowData(i);

                    IDataQuery query = DefaultDataAccessProvider.NewDataQuery(Context);
                    query.DataAreaCode = DataAreaCode;
                    query.DefaultTaskId = TaskId;
                    // Maps field ID to the query's column index, which GetCanWrite needs; a
                    // repeated field ID would make Add throw.
                    Dictionary<int, int> columnDict = new Dictionary<int, int>();
                    int col = 0;
                    foreach (var item in FieldDefines)
                    {
                        col = query.AddColumn(item);
                        columnDict.Add(item.ID, col);
                    }
                    // Master keys are the unit's business key plus the period, so the query
                    // returns at most the one record this row targets.
                    query.MasterKeys = rowData.GetMasterKeys(Period);
                    using (IDataTable table = query.ExecuteQuery(Context))
                    {

                        // An empty result means no record exists yet, so one is appended; isNewRow
                        // is passed on because write rights can differ for new rows.
                        bool isNewRow = table.Count < 1;
                        if (isNewRow)
                        {
                            table.AppendRow(new DimValueSet(table.RowDimensions));
                        }
                        // j indexes both FieldDefines and rowData.Datas, which share sheet column
                        // order.
                        for (int j = 0; j < FieldDefines.Count; j++)
                        {
                            CaltaFen.ROL.Definitions.FieldDefine fieldDefine = FieldDefines[j];

                            // Both checks must pass: the business rules in IsFieldCanWrite and the
                            // data table's own per-column write flag. Fields that fail keep their
                            // stored value.
                            if (IsFieldCanWrite(controller, rowData.Unit, fieldDefine) && table[0].FieldsInfo.GetCanWrite(columnDict[fieldDefine.ID], isNewRow))
                            {
                                // A non-zero ReferField means the cell holds text that must be
                                // looked up: the first matching entity row's key is stored, and no
                                // match stores null, which clears the field.
                                if (fieldDefine.ReferField != 0)
                                {
                                    IEntityTable entityTable = null;
                                    if (_entityTableCache.ContainsKey(fieldDefine.ReferField))
                                    {
                                        entityTable = _entityTableCache[fieldDefine.ReferField];
                                    }
                                    else
                                    {
                                        // Builds the table from the default entity view of the
                                        // referenced field's owner table, at Period, and caches it
                                        // for later rows.
                                        var fd = dataController.QueryFieldDefine(fieldDefine.ReferField);
                                        var entityDefine = entityViewController.GetDefaultEntityViewByTable(fd.OwnerTableID);

                                        var entityQuery = CaltaFen.ROL.UI.EntityTree.EntityUtil.NewEntityQuery(Context, entityDefine, Period, null, TaskId);
                                        entityTable = entityQuery.ExecuteReader(Context);
                                        _entityTableCache.Add(fieldDefine.ReferField, entityTable);
                                    }
                                    var rows = entityTable.SearchRows(rowData.Datas[j]);
                                    if (rows.Count > 0)
                                    {
                                        table[0].SetAsString(fieldDefine, rows[0].EntityKeyData);
                                    }
                                    else
                                    {
                                        table[0].SetAsString(fieldDefine, null);
                                    }

                                }
                                else
                                {
                                    // Plain fields take the cell text, and the data table does the
                                    // type conversion.
                                    table[0].SetAsString(fieldDefine, rowData.Datas[j]);
                                }
                            }
                        }
                        // Commits one row at a time, so each sheet row is saved on its own.
                        table.CommitChanges(true);
                    }
                }

            }
            catch (Exception ex)
            {
                // Passes the error to the context first, then records it for the caller.
                Context.MarkException(ex);
                HasError = true;
                Message = ex.Message;
            }
            finally
            {
                // Runs after success or failure, disposing each cached referenced entity table.
                if (_entityTableCache != null && _entityTableCache.Count > 0)
                {
                    foreach (KeyValuePair<int, IEntityTable> item in _entityTableCache)
                    {
                        if (item.Value != null)
                        {
                            if (item.Value != null)
                                item.Value.Dispose();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 字段是否可写
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="unit"></param>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        private bool IsFieldCanWrite(IRunTimeViewController controller, string unit, FieldDefine fieldDefine)
        {

            // Checks in order and returns false at the first failure: the period is open, the
            // field exists and has no calculation, the user may write it, it is not a business key
            // of its table, the unit is valid at the period, and none of its forms for this unit
            // is in Audit or Up state.
            if (!controller.IsCurrentPeriodCanWrite(TaskId, Period))
            {
                return false;
            }
            if (fieldDefine == null || !string.IsNullOrEmpty(fieldDefine.Calculation))
            {
                return false;
            }
            if (!CaltaFen.ROL.DataAccess.DataAuthority.CanWriteField(this.Context, fieldDefine))
            {
                return false;
            }
            var dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine table = dataController.QueryTableDefine(fieldDefine.OwnerTableID);
            if (table.BizKeyFieldsID.Contains(fieldDefine.ID))
                return false;
            // Entity field key used to check whether the unit is valid at the period.
            string key = DataInputCommon.GetEntityFieldKey(Context, TaskId, false);

            bool isValid = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewSimpleAccess(Context).IsEntityValidOnPeriod(DataAreaCode, key, unit, Period, TaskId);
            if (!isValid)
                return false;
            // Finds the forms (data regions) containing the field; a field in no region skips the
            // state check.
            var regionDict = controller.GetDataRegionByField(new List<CaltaFen.ROL.Definitions.FieldDefine> { fieldDefine }, TaskId);
            if (regionDict.ContainsKey(fieldDefine.ID))
            {
                var regions = regionDict[fieldDefine.ID];
                foreach (var item in regions)
                {
                    var state = CaltaFen.ROL.DataState.DataUploadManager.Instance.GetCurrentState(TaskId, item.FormID, Period, DataAreaCode, unit);
                    if (state == CaltaFen.ROL.DataState.RolDataState.Audit || state == CaltaFen.ROL.DataState.RolDataState.Up)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Columns from 1 onward become Datas, so Datas excludes the unit column and lines up with
        /// FieldDefines.
        /// </summary>
        private QueryDataRow GetRowData(int rowIndex)
        {
            var formDataRow = Import.Rows[rowIndex];
            List<string> datas = new List<string>();
            for (int i = 1; i < formDataRow.Datas.Length; i++)
            {
                datas.Add(formDataRow.GetAsString(i));
            }
            // The key is trimmed and one leading '*' is removed, so "*A01" is searched as "A01".
            var unit = formDataRow.Key.Trim();
            if (string.IsNullOrEmpty(unit))
            {
                // Row numbers in messages are 1-based: rowIndex 0 is reported as row 1.
                throw new Exception("单位列数据不能为空。行【" + (rowIndex + 1) + "】");
            }
            else
            {
                if (unit[0] == '*')
                    unit = unit.Substring(1);
            }
            // The first text match is taken, and its entity key is then used to fetch the full
            // unit row.
            var rows = UnitTable.SearchRows(unit);
            if (rows.Count > 0)
            {
                var dataRow = UnitTable.FindByEntityKey(rows[0].EntityKeyData);
                if (dataRow != null)
                {
                    return new QueryDataRow(UnitTable, dataRow, datas);
                }
            }
            // The message quotes the key before trimming and '*' removal.
            throw new Exception("找不到单位【" + formDataRow.Key + "】行【" + (rowIndex + 1) + "】");
        }

        /// <summary>
        /// 转换成导入之后的查询块Item
        /// </summary>
        /// <returns></returns>
        public QueryBlockItem ToBlockItem()
        {
            // Works on a clone, so BlockItem is left unchanged.
            var item = BlockItem.Clone();
            foreach (var drag in item.QueryDrags)
            {
                // Only non-period view drags, that is the unit drag, are rebuilt: they switch to
                // ROW layout and list the units in sheet order.
                if (drag.DragType == QueryDragType.VIEW)
                {
                    var v = drag.ViewId;
                    var isPeiodView = CaltaFen.ROL.UI.EntityTree.EntityUtil.IsPeriodView(Context, v);
                    if (!isPeiodView)
                    {
                        drag.LayoutType = QueryLayoutType.ROW;
                        List<IDataRow> datarows = new List<IDataRow>();
                        for (int i = 0; i < Import.RowCount; i++)
                        {
                            // Every row is resolved again through GetRowData, so a row that fails
                            // here throws out of ToBlockItem.
                            QueryDataRow rowData = GetRowData(i);
                            datarows.Add(rowData.UnitRow);
                        }
                        drag.SelectItems = CaltaFen.ROL.UI.QueryPanel.Common.QueryBlockItemService.CreateSelectItems(drag, datarows);
                        // HasSelectItem follows whether any units were produced.
                        drag.HasSelectItem = drag.SelectItems.Length > 0;
                    }
                }
            }
            return item;
        }
        #endregion
    }
    /// <summary>
    /// 查询块数据源
    /// </summary>
    public class QueryDataRow
    {
        /// <summary>
        /// Unit table the row was resolved against; GetMasterKeys reads its business key field from
        /// it.
        /// </summary>
        IEntityTable _unitTable;
        public QueryDataRow(IEntityTable unitTable, IDataRow unitRow, List<string> datas)
        {
            _unitTable = unitTable;
            // Unit holds the entity key of the resolved row, not the text typed in the sheet.
            this.Unit = unitRow.EntityKeyData;
            UnitRow = unitRow;
            this.Datas = datas;
        }
        /// <summary>
        /// 单位entityKeyData
        /// </summary> 
        public string Unit { get; set; }
        /// <summary>
        /// 单位行
        /// </summary> 
        public IDataRow UnitRow { get; set; }
        /// <summary>
        /// 查询块Datas
        /// </summary> 
        public List<string> Datas { get; set; }

        /// <summary>
        /// 获取主实体键集合
        /// </summary>
        /// <param name="period">时期code</param>
        /// <returns></returns>
        public NameValueSet GetMasterKeys(string period)
        {
            // The unit goes under the code of the unit table's first business key field, and the
            // period under the literal "时期" key; these are the keys Execute's query filters on.
            NameValueSet set = new NameValueSet();
            CaltaFen.ROL.Definitions.FieldDefine unitField = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetFieldDefine(_unitTable.EntityTableDefine.BizKeyFieldsID[0]);
            set[unitField.Code] = this.Unit;
            set["时期"] = period;
            return set;
        }
    }
    #endregion

    /// <summary>
    /// 新版查询块默认配置
    /// </summary>
    public static class QueryBlockItemServiceNew
    {

        /// <summary>
        /// 创建默认查询块
        /// </summary>
        /// <param name="selectEntitys"></param>
        /// <param name="fieldItems"></param>
        /// <param name="blockId"></param>
        /// <param name="isHy">是否汇映向</param>
        /// <returns></returns>
        public static List<CaltaFen.ROL.Query.QueryDragDefine> CreateDefaultDrags(CaltaFen.ROL.UI.EntityTree.MSGSelectEntitys selectEntitys,
             List<QuerySelectFieldItem> fieldItems, int blockId, bool isHy, int taskId, CaltaFen.Nep.IContext context)
        {
            // Drag IDs count down from 11000000: unit 11000000, field 10999999, period 10999998.
            // isHy swaps the layouts, with units on rows and fields on columns when true.
            var drags = new List<CaltaFen.ROL.Query.QueryDragDefine>();
            
            int id = 11000000;
            ///单位
            CaltaFen.ROL.Query.QueryDragDefine unitDrag = new CaltaFen.ROL.Query.QueryDragDefine();
            unitDrag.Id = id--;
            unitDrag.Title = "单位";
            unitDrag.BlockId = blockId;
            unitDrag.DragType = CaltaFen.ROL.Query.QueryDragType.VIEW;
            unitDrag.LayoutType = isHy ? CaltaFen.ROL.Query.QueryLayoutType.ROW : CaltaFen.ROL.Query.QueryLayoutType.COLUMN;
            // The selected view is set first so CreateSelectItems builds the unit items from it;
            // the view is then replaced by the task's default entity view.
            unitDrag.ViewId = selectEntitys.EntityViewId;
            unitDrag.SelectItems = CaltaFen.ROL.UI.QueryPanel.Common.QueryBlockItemService.CreateSelectItems(unitDrag, selectEntitys, taskId, context);
            unitDrag.HasSelectItem = unitDrag.SelectItems.Length > 0;

            var entityView = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetDefaultEntityView(context, taskId);
            unitDrag.ViewId = entityView.ID;
            drags.Add(unitDrag);

            ///指标
            CaltaFen.ROL.Query.QueryDragDefine fieldDrag = new CaltaFen.ROL.Query.QueryDragDefine();
            fieldDrag.Id = id--;
            fieldDrag.Title = "指标";
            fieldDrag.BlockId = blockId;
            fieldDrag.DragType = CaltaFen.ROL.Query.QueryDragType.TABLE_FIELD;
            fieldDrag.LayoutType = isHy ? CaltaFen.ROL.Query.QueryLayoutType.COLUMN : CaltaFen.ROL.Query.QueryLayoutType.ROW;
            // Field items come from CreateSelectItems below, with duplicate codes dropped.
            fieldDrag.SelectItems = CreateSelectItems(fieldDrag, fieldItems, context);
            fieldDrag.HasSelectItem = fieldDrag.SelectItems.Length > 0;
            drags.Add(fieldDrag);



            var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine= CaltaFen.ROL.UI.EntityTree.EntityUtil.QueryTaskDefine(context, taskId);
            // A period drag is added only when the task has a period entity view; it gets SINGLE
            // layout, which the Excel import requires, and no select items here.
            bool periodIsSingle = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetPeriodEntityView(context, taskDefine) != null;
            if (periodIsSingle)
            {
                CaltaFen.ROL.Query.QueryDragDefine periodDrag = new CaltaFen.ROL.Query.QueryDragDefine();
                periodDrag.Id = id--;
                periodDrag.Title = "时期";
                periodDrag.BlockId = blockId;
                var periodView = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetPeriodEntityView(context, taskDefine);
                periodDrag.ViewId = periodView.ID;
                periodDrag.DragType = CaltaFen.ROL.Query.QueryDragType.VIEW;
                periodDrag.LayoutType = CaltaFen.ROL.Query.QueryLayoutType.SINGLE;
                drags.Add(periodDrag);
            }

            return drags;
        }


        /// <summary>
        /// 创建查询块选择指标列表
        /// </summary>
        /// <param name="dragDefine"></param>
        /// <param name="selectFieldItems"></param>
        /// <returns></returns>
        public static CaltaFen.ROL.Query.QuerySelectItem[] CreateSelectItems(CaltaFen.ROL.Query.QueryDragDefine dragDefine, List<QuerySelectFieldItem> selectFieldItems, CaltaFen.Nep.IContext context)
        {
            // Each Field item takes its ID as Code and its decimal places from the field
            // definition. Each CustomField item keeps its expression as Code and its Id as TaskId,
            // with 2 decimals and the type judged from the expression. Other item types are
            // skipped.
            List<CaltaFen.ROL.Query.QuerySelectItem> addItems = new List<CaltaFen.ROL.Query.QuerySelectItem>();
            for (int i = 0; i < selectFieldItems.Count; i++)
            {
                var selectItem = selectFieldItems[i];
                switch (selectItem.FieldType)
                {
                    case QuerySelectFieldType.Field:
                        {
                            var fieldDefine = CaltaFen.ROL.UI.EntityTree.EntityUtil.GetFieldDefine(selectItem.Id);
                            addItems.Add(new CaltaFen.ROL.Query.QuerySelectItem
                            {
                                DragId = dragDefine.Id,
                                Code = fieldDefine.ID.ToString(),
                                ID = CaltaFen.ROL.Query.QueryResConst.NewId(),
                                Title = selectItem.Title,
                                FieldType = fieldDefine.Type,
                                DotNum = fieldDefine.FractionDigits,
                                JECS = 1
                            });
                        }
                        break;

                    case QuerySelectFieldType.CustomField:
                        {
                            var assist = new CaltaFen.ROL.DataAccess.Impl.DataAssistImpl(context);
                            // The judged result type is cast through byte to FieldType.
                            var dataType = (CaltaFen.ROL.Definitions.FieldType)(byte)assist.JudegExpressionResultType(selectItem.Id, selectItem.Code);
                            addItems.Add(new CaltaFen.ROL.Query.QuerySelectItem
                            {
                                ID = CaltaFen.ROL.Query.QueryResConst.NewId(),
                                DragId = dragDefine.Id,
                                Title = selectItem.Title,
                                FieldType = dataType,                                
                                GatherType = CaltaFen.ROL.Query.QueryGatherType.DoNothing,
                                DotNum = 2,//自定义公式未设置小数位数的选项，先设置成两个小数。
                                JECS = 1,
                                Code = selectItem.Code,
                                TaskId = selectItem.Id
                            });
                        }
                        break;
                    default:
                        break;
                }
            }
            // Items are de-duplicated by Code, keeping the first one; two Field items for field
            // 101 both have Code "101", and only the first is returned.
            Dictionary<string, CaltaFen.ROL.Query.QuerySelectItem> querySelectItems = new Dictionary<string, CaltaFen.ROL.Query.QuerySelectItem>();
            foreach (var item in addItems)
            {

                if (!querySelectItems.ContainsKey(item.Code))
                {
                    querySelectItems.Add(item.Code, item);
                }


            }
            return querySelectItems.Values.ToArray();
        }
    }
}

/*
 * Records incremental changes to a floating data region as rows are inserted, deleted or edited,
 * and hands them to the multi-version data service. The base-class hooks add FloatDataIncrmtDefine
 * entries to _floatDataIncrmtDefines, and each entry is paired with a system log entry written
 * inside the current transaction. Inserted rows with no row key data, or whose table has an order
 * dimension, are parked in _dataRows and resolved later. The public OperateType,
 * DataRowOperateType and IsAllDelete values decide which hooks record anything. Save then writes
 * the collected list; SaveOderField first resolves parked rows, merges delete-then-insert pairs
 * into modifications, and calls Save itself.
 */
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.BLL
{
  public class FloadDataChangeTracer : AbsDataChangeTracer
  {
    /// <summary>
    /// Per-instance definitions controller, used to look up table and field definitions and the
    /// dimension fields of a table.
    /// </summary>
    private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
    /// <summary>
    /// Main list of change records; Save writes it and does not clear it.
    /// </summary>
    private List<FloatDataIncrmtDefine> _floatDataIncrmtDefines = new List<FloatDataIncrmtDefine>();
    /// <summary>
    /// Inserted rows whose change record cannot be built when the insert happens; SaveOderField
    /// re-reads each one from storage.
    /// </summary>
    private List<IDataRow> _dataRows = new List<IDataRow>();
    /// <summary>
    /// Insert records built from _dataRows in SaveOderField; they are written after the main list.
    /// </summary>
    private List<FloatDataIncrmtDefine> _floatDataIncrmtDefinesForOrderField = new List<FloatDataIncrmtDefine>();
    /// <summary>
    /// Keyed by the row object's GetHashCode(). Delete and modify hooks record a row only when an
    /// entry for it holds the matching OperateType, so the caller has to fill this in first.
    /// </summary>
    public Dictionary<int, OperateType> DataRowOperateType = new Dictionary<int, OperateType>();
    /// <summary>
    /// When true, OnRecordDelete records every deleted row straight from the in-memory row, without
    /// re-querying or checking DataRowOperateType.
    /// </summary>
    public bool IsAllDelete = false;
    /// <summary>
    /// Static view controller shared by all instances, used for forms, regions, data links, tables
    /// and task definitions.
    /// </summary>
    private static readonly IRunTimeViewController RunTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
    /// <summary>
    /// Row keys of the last row recorded as modified. AfterFieldModify fires once per field, so
    /// this collapses several field edits in a row into one Modify record; only the most recent row
    /// is compared.
    /// </summary>
    private DimValueSet _rowKey;
    public OperateType OperateType { get; set; }
    /// <summary>
    /// True only once SaveOderField has built at least one order-field record, since nothing else
    /// fills that list.
    /// </summary>
    public bool HaveOderField
    {
      get
      {
        return _floatDataIncrmtDefinesForOrderField != null && _floatDataIncrmtDefinesForOrderField.Count > 0;
      }
    }
    /// <summary>
    /// Records an insert only for floating regions, with tracing on and the tracer's OperateType
    /// set to Insert.
    /// </summary>
    public override void OnRecordInsert(IDataTable dataTable, IDataRow dataRow)
    {
      if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || this.OperateType != OperateType.Insert || !this.IsTracer)
        return;
      // An empty row key ("{}" or null/empty) or an order dimension defers the row; otherwise the
      // record is built at once from the in-memory row's values.
      if (dataRow.RowKeyData == "{}" || string.IsNullOrEmpty(dataRow.RowKeyData) || this.HasOderField(dataRow))
      {
        this._dataRows.Add(dataRow);
      }
      else
      {
        FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataRow, this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, dataRow.RowKeys, OperateType.Insert, this.Condition.CaptionLookupColumn);
        this._floatDataIncrmtDefines.Add(incrmtDefine);
        FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
        DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
        // The log text carries the master keys, form title and id, region title and id, and the
        // row's RowKeyData; the same layout is used by every recording step.
        string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) dataRow.RowKeyData);
        int userId = Context.GetRolContext(this.Condition.Context).UserID;
        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
        // Written through the context's transactional logger, so the log entry goes together with
        // the data change.
        this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
      }
    }
    public override void OnRecordDelete(IDataTable dataTable, IDataRow dataRow)
    {
      if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || !this.IsTracer)
        return;
      // In a delete-all, each row is recorded directly from its in-memory values.
      if (this.IsAllDelete)
      {
        FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataRow, this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, dataRow.RowKeys, OperateType.Delete, this.Condition.CaptionLookupColumn);
        this._floatDataIncrmtDefines.Add(incrmtDefine);
        FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
        DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
        string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) dataRow.RowKeyData);
        int userId = Context.GetRolContext(this.Condition.Context).UserID;
        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
        this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
      }
      else
      {
        // In a single-row delete, only rows the caller marked as Delete in DataRowOperateType are
        // recorded.
        if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || !this.DataRowOperateType.ContainsKey(dataRow.GetHashCode()) || this.DataRowOperateType[dataRow.GetHashCode()] != OperateType.Delete)
          return;
        // The row is re-read from storage by its row keys, so the record carries the stored
        // values; a null query means no table in the region produced a filter, and nothing is
        // recorded.
        IDataQuery queryByRowKeys = this.GetQueryByRowKeys(dataRow.RowKeys, FloadDataChangeTracer.RunTimeViewController);
        if (queryByRowKeys == null)
          return;
        using (IDataTable dataTable1 = queryByRowKeys.ExecuteQuery(this.Condition.Context))
        {
          // An empty result means the row is not in storage, so there is nothing to record;
          // otherwise only the first returned row is used.
          if (dataTable1 == null || dataTable1.Count < 1)
            return;
          FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataTable1[0], this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, dataRow.RowKeys, OperateType.Delete, this.Condition.CaptionLookupColumn);
          this._floatDataIncrmtDefines.Add(incrmtDefine);
          FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
          DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
          string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) dataRow.RowKeyData);
          int userId = Context.GetRolContext(this.Condition.Context).UserID;
          LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
          this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
        }
      }
    }
    public override void BeforeFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object newValue)
    {
    }
    public override void AfterFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object oldValue)
    {
      // The "CustomInput" path does not check region kind, IsTracer or DataRowOperateType; it
      // locates the row from the master keys left after the period and main entity dimensions are
      // removed.
      if (this.Condition.OperateType == "CustomInput")
      {
        NameValueSet dataRowKeys = this.GetDataRowKeys(dataRow.MasterKeys);
        if (dataRowKeys == null)
          return;
        IDataQuery queryByRowKeys = this.GetQueryByRowKeys((INameValueProvider) dataRowKeys, FloadDataChangeTracer.RunTimeViewController);
        if (queryByRowKeys == null)
          return;
        using (IDataTable dataTable1 = queryByRowKeys.ExecuteQuery(this.Condition.Context))
        {
          // The duplicate check comes after the query, so a repeated edit of the same row still
          // runs the query but adds no record.
          if (dataTable1 == null || dataTable1.Count < 1 || (this._rowKey != null && this._rowKey.Equals((object) dataRow.RowKeys)))
            return;
          // The record's row keys come from the filtered master keys, not from dataRow.RowKeys,
          // while _rowKey below still stores dataRow.RowKeys for the duplicate check.
          FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataTable1[0], this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, dataRowKeys.ToDimValueSet(), OperateType.Modify, this.Condition.CaptionLookupColumn);
          this._floatDataIncrmtDefines.Add(incrmtDefine);
          this._rowKey = dataRow.RowKeys;
          FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
          DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
          string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) dataRow.RowKeyData);
          int userId = Context.GetRolContext(this.Condition.Context).UserID;
          LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
          this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
        }
      }
      else
      {
        // The normal path records a modification only for a floating region with tracing on, a row
        // marked Modify in DataRowOperateType, and a row different from the last one recorded.
        if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || !this.DataRowOperateType.ContainsKey(dataRow.GetHashCode()) || this.DataRowOperateType[dataRow.GetHashCode()] != OperateType.Modify || (!this.IsTracer || this._rowKey != null && this._rowKey.Equals((object) dataRow.RowKeys)))
          return;
        IDataQuery queryByRowKeys = this.GetQueryByRowKeys(dataRow.RowKeys, FloadDataChangeTracer.RunTimeViewController);
        if (queryByRowKeys == null)
          return;
        using (IDataTable dataTable1 = queryByRowKeys.ExecuteQuery(this.Condition.Context))
        {
          if (dataTable1 == null || dataTable1.Count < 1)
            return;
          FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataTable1[0], this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, dataRow.RowKeys, OperateType.Modify, this.Condition.CaptionLookupColumn);
          this._floatDataIncrmtDefines.Add(incrmtDefine);
          this._rowKey = dataRow.RowKeys;
          FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
          DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
          string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) dataRow.RowKeyData);
          int userId = Context.GetRolContext(this.Condition.Context).UserID;
          LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
          this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
        }
      }
    }
    public override void OnFormulaModify(INameValueProvider masterKeys, INameValueProvider rowKeys, DataLinkDefine dataLink, FieldDefine fieldDefine, object newValue)
    {
    }
    public override void OnDataCommit()
    {
    }
    /// <summary>
    /// Sends the whole main list to the multi-version service and resets _rowKey, so the next
    /// batch's first edit of any row is recorded again.
    /// </summary>
    public override void Save()
    {
      if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || !this.IsTracer)
        return;
      IDataMultiVerServices serviceInstance = DataMultiVerFactory.GetDataMultiVerServiceInstance();
      serviceInstance.InsertFloatTableIncrmtDefines(this.Condition.Context, this._floatDataIncrmtDefines);
      this._rowKey = (DimValueSet) null;
    }
    /// <summary>
    /// Order-field save path. The steps are: build insert records for the parked rows, turn each
    /// delete-then-insert pair on the same row keys into a single Modify, save the main list, then
    /// save the order-field list.
    /// </summary>
    public void SaveOderField()
    {
      if (this.Condition.DataRegionKind != DataRegionKind.FLOATREGION || !this.IsTracer)
        return;
      IDataMultiVerServices serviceInstance = DataMultiVerFactory.GetDataMultiVerServiceInstance();
      if (this._dataRows.Count > 0)
      {
        for (int index = 0; index < this._dataRows.Count; ++index)
        {
          // Each parked row is re-read by its row keys so the record holds its stored values; rows
          // that yield no query or no result are skipped without logging.
          IDataQuery queryByRowKeys = this.GetQueryByRowKeys(this._dataRows[index].RowKeys, FloadDataChangeTracer.RunTimeViewController);
          if (queryByRowKeys != null)
          {
            using (IDataTable dataTable = queryByRowKeys.ExecuteQuery(this.Condition.Context))
            {
              if (dataTable != null && dataTable.Count >= 1)
              {
                FloatDataIncrmtDefine incrmtDefine = DataInputCommon.GetFloatDataIncrmtDefine(dataTable[0], this.Condition.DataAreaCode, this.Condition.TaskId, this.Condition.FormId, this.Condition.DataRegId, this.Condition.Ver, this.Condition.Context, this._dataRows[index].RowKeys, OperateType.Insert, this.Condition.CaptionLookupColumn);
                this._floatDataIncrmtDefinesForOrderField.Add(incrmtDefine);
                FormDefine form = FloadDataChangeTracer.RunTimeViewController.QueryFormById(this.Condition.FormId);
                DataRegionDefine dataRegion = FloadDataChangeTracer.RunTimeViewController.QueryDataRegionDefine(this.Condition.DataRegId);
                string str = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] RowKeyData：{5}", (object) this.Condition.MasterKeys, (object) form.Title, (object) this.Condition.FormId, (object) dataRegion.Title, (object) this.Condition.DataRegId, (object) this._dataRows[index].RowKeyData);
                int userId = Context.GetRolContext(this.Condition.Context).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.System_35, "浮动区域增量记录", str, userId, "数据多版本", this.Condition.TaskId, this.Condition.DataAreaCode);
                this.Condition.Context.LogInsideTransaction<LogInfo>(logInfo);
              }
            }
          }
        }
      }
      // Example: if row R was deleted (Delete in the main list) and then re-inserted with an order
      // field (Insert here), the Delete is removed and this Insert becomes Modify, leaving one
      // Modify record for R.
      foreach (FloatDataIncrmtDefine floatDataIncrmtDefine1 in this._floatDataIncrmtDefinesForOrderField)
      {
        bool flag = false;
        int index = 0;
        // Only the first matching Delete is found for each order-field record. Because the loop
        // breaks there, index still points at it when RemoveAt runs.
        for (int count = this._floatDataIncrmtDefines.Count; index < count; ++index)
        {
          FloatDataIncrmtDefine floatDataIncrmtDefine2 = this._floatDataIncrmtDefines[index];
          if (floatDataIncrmtDefine1.RowKeys.Equals(floatDataIncrmtDefine2.RowKeys) && floatDataIncrmtDefine1.OperateType == OperateType.Insert && floatDataIncrmtDefine2.OperateType == OperateType.Delete)
          {
            flag = true;
            break;
          }
        }
        if (flag)
        {
          this._floatDataIncrmtDefines.RemoveAt(index);
          floatDataIncrmtDefine1.OperateType = OperateType.Modify;
        }
      }
      // Save writes the main list after the matched deletes are removed, and the order-field list
      // is written next only if it is non-empty.
      this.Save();
      if (this._floatDataIncrmtDefinesForOrderField == null || this._floatDataIncrmtDefinesForOrderField.Count <= 0)
        return;
      serviceInstance.InsertFloatTableIncrmtDefines(this.Condition.Context, this._floatDataIncrmtDefinesForOrderField);
    }
    /// <summary>
    /// The owning table is taken from the row's field at index 0 only. A row with no field info, or
    /// no field there, counts as having no order field.
    /// </summary>
    private bool HasOderField(IDataRow dataRow)
    {
      FieldDefine fieldDefine = (FieldDefine) null;
      if (dataRow.FieldsInfo != null)
        fieldDefine = dataRow.FieldsInfo.GetFieldDefine(0);
      if (fieldDefine == null)
        return false;
      TableDefine tableDefine = this._dataDefinitionsRuntimeController.QueryTableDefine(fieldDefine.OwnerTableID);
      // The dimension fields are resolved for the row's master keys and that table's code; any
      // dimension of order value type makes the insert deferred.
      foreach (KeyValuePair<string, FieldDefine> keyValuePair in DataInputCommon.DimensionFieldDefine(_dataDefinitionsRuntimeController, Condition.Context, (INameValueProvider)dataRow.MasterKeys, tableDefine.Code))
      {
        if (keyValuePair.Value.ValueType == FieldValueType.FieldValueType_Order)
          return true;
      }
      return false;
    }
    /// <summary>
    /// Maps field code to data-link ID for links in the region whose expression parses as a
    /// positive integer field ID. Example: a link with ID 7 and expression "15" maps field 15's
    /// code to 7.
    /// </summary>
    private Dictionary<string, int> GetFieldDataLinkKeyValue(int dataRegId)
    {
      Dictionary<string, int> keyValue = new Dictionary<string, int>();
      IList<DataLinkDefine> allLinksInRegion = RunTimeViewController.GetAllLinksInRegion(dataRegId);
      foreach (DataLinkDefine dataLinkDefine in (IEnumerable<DataLinkDefine>) allLinksInRegion)
      {
        if (!string.IsNullOrEmpty(dataLinkDefine.LinkExpression))
        {
          int result = 0;
          try
          {
            // A non-numeric expression makes the parse fail; the exception is swallowed and result
            // stays 0, so the link is skipped.
            result = int.Parse(dataLinkDefine.LinkExpression);
          }
          catch
          {
          }
          if (result > 0)
          {
            FieldDefine fieldDefine = this._dataDefinitionsRuntimeController.QueryFieldDefine(result);
            // Dictionary.Add throws if two links point to fields with the same code.
            keyValue.Add(fieldDefine.Code, dataLinkDefine.ID);
          }
        }
      }
      return keyValue;
    }
    /// <summary>
    /// Builds a query for the region's area, task and master keys, with every data link in the
    /// region as a column, filtered to one row by the given row keys. The first table whose key
    /// expression is non-null supplies the filter; if none does, null is returned.
    /// </summary>
    private IDataQuery GetQueryByRowKeys(INameValueProvider rowKeys, IRunTimeViewController runTimeViewController)
    {
      IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(this.Condition.Context);
      dataQuery.DataAreaCode = this.Condition.DataAreaCode;
      dataQuery.DefaultTaskId = this.Condition.TaskId;
      dataQuery.MasterKeys = this.Condition.MasterKeys;
      foreach (DataLinkDefine dataLinkDefine in (IEnumerable<DataLinkDefine>) runTimeViewController.GetAllLinksInRegion(this.Condition.DataRegId))
        dataQuery.AddColumn(dataLinkDefine);
      foreach (TableDefine tableDefine in (IEnumerable<TableDefine>) runTimeViewController.GetAllTableDefineInRegion(this.Condition.DataRegId))
      {
        Dictionary<string, string> keyValues = new Dictionary<string, string>();
        Dictionary<string, FieldDefine> dictionary = DataInputCommon.DimensionFieldDefine(this._dataDefinitionsRuntimeController, this.Condition.Context, (INameValueProvider) this.Condition.MasterKeys, tableDefine.Code);
        // Only row-key names that match one of the table's dimension fields and have a non-null
        // value go into the filter.
        for (int index = 0; index < rowKeys.Count; ++index)
        {
          string name = rowKeys.GetName(index);
          foreach (KeyValuePair<string, FieldDefine> keyValuePair in dictionary)
          {
            if (name == keyValuePair.Key && rowKeys[index] != null)
            {
              string str = rowKeys[index].ToString();
              // Values of fields that are not int, string or datetime are wrapped in double quotes
              // before being put into the filter expression.
              if (keyValuePair.Value.Type != FieldType.FieldType_Int && keyValuePair.Value.Type != FieldType.FieldType_String && keyValuePair.Value.Type != FieldType.FieldType_DateTime)
                str = "\"" + str + "\"";
              keyValues.Add(keyValuePair.Value.Code, str);
            }
          }
        }
        string rowFilter = DataInputCommon.KeyValueSetToExp(keyValues, tableDefine.Code);
        if (rowFilter != null)
        {
          dataQuery.RowFilter = rowFilter;
          return dataQuery;
        }
      }
      return (IDataQuery) null;
    }
    /// <summary>
    /// Builds row keys from master keys by leaving out the period dimension and the main entity
    /// dimension named by the task's master entities. If there are several of either kind, the last
    /// one in MasterEntitiesID wins.
    /// </summary>
    private NameValueSet GetDataRowKeys(INameValueProvider masterKeys)
    {
      TaskDefine taskDefine = FloadDataChangeTracer.RunTimeViewController.QueryTaskDefine(this.Condition.TaskId);
      IEntityViewRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
      string empty1 = string.Empty;
      string empty2 = string.Empty;
      foreach (int masterEntitiesId in taskDefine.MasterEntitiesID)
      {
        EntityViewDefine entityView = runtimeController.QueryEntityView(masterEntitiesId);
        ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(this.Condition.Context);
        if (simpleAccess.IsPeriodEntity(entityView.TableID))
          empty1 = simpleAccess.GetMasterDimensionName(entityView.ID);
        else
          empty2 = simpleAccess.GetMasterDimensionName(entityView.ID);
      }
      string empty3 = string.Empty;
      for (int index = 0; index < masterKeys.Count; ++index)
      {
        string name = masterKeys.GetName(index);
        if (!(name == empty1) && !(name == empty2))
        {
          string str = masterKeys[name].ToString();
          // Example: master keys {PERIOD:p1, ORG:A, PROJ:X}, where PERIOD and ORG are the task's
          // master dimensions, give "PROJ:X,", which is then parsed into a NameValueSet.
          empty3 += string.Format("{0}:{1},", (object) name, (object) str);
        }
      }
      // If no master keys remain, null is returned and AfterFieldModify records nothing.
      if (string.IsNullOrEmpty(empty3))
        return (NameValueSet) null;
      NameValueSet nameValueSet = new NameValueSet();
      nameValueSet.ParseString(empty3);
      return nameValueSet;
    }
  }
}

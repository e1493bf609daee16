/*
 * Records change increments for fixed (top-fix) data regions while a data table is edited, then
 * stores them in one batch. Row deletions, field edits and formula recalculations each build a
 * FixedDataIncrmtDefine holding the prior value, append it to an in-memory list and write a log
 * entry inside the current transaction. Save later inserts the whole list through the
 * multi-version service. Every active handler does nothing unless Condition says the region is
 * top-fix and the base class's IsTracer flag is set. Insert and commit events are ignored.
 */
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Condition, IsTracer and the overridden hooks come from AbsDataChangeTracer; this class reads
    /// Condition for form, region, keys, version and context.
    /// </summary>
    public class FixDataChangeTracer : AbsDataChangeTracer
    {
        /// <summary>
        /// The controller is static, so it is resolved once and shared by all tracer instances.
        /// </summary>
        private static readonly IRunTimeViewController RunTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private static readonly IDataDefinitionsRuntimeController DataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// This holds the increments collected by the handlers until Save writes them. It belongs
        /// to this instance only.
        /// </summary>
        private List<FixedDataIncrmtDefine> _fixedDataIncrmtDefines = new List<FixedDataIncrmtDefine>();

        /// <summary>
        /// Inserted rows have no prior value, so nothing is recorded for them.
        /// </summary>
        public override void OnRecordInsert(IDataTable dataTable, IDataRow dataRow)
        {

        }

        /// <summary>
        /// On deletion, each linked field's current value becomes the recorded original, since the
        /// row is about to disappear.
        /// </summary>
        public override void OnRecordDelete(IDataTable dataTable, IDataRow dataRow)
        {
            //固定数据区修改轨迹
            if (Condition.DataRegionKind == DataRegionKind.TABLE_DATA_REGION_TOP_FIX)
            {
                if (!IsTracer)
                {
                    return;
                }
                // A missing row or missing field info means there is nothing to record.
                if (dataRow == null || dataRow.FieldsInfo == null)
                    return;
                // The field count comes from the row, but data links are read from the table's
                // FieldsInfo by the same index.
                for (int fieldIndex = 0; fieldIndex < dataRow.FieldsInfo.FieldCount; fieldIndex++)
                {
                    DataLinkDefine dataLinkDefine = dataTable.FieldsInfo.GetDataLink(fieldIndex);
                    if (dataLinkDefine == null)
                        continue;
                    // Fields whose link belongs to a region other than top-fix are skipped, even
                    // inside a top-fix table.
                    DataRegionDefine dataRegionDefine = RunTimeViewController.QueryDataRegionDefine(dataLinkDefine.DataRegionID);
                    if (dataRegionDefine.RegionKind != DataRegionKind.TABLE_DATA_REGION_TOP_FIX)
                        continue;
                    string originalData = dataRow.GetAsString(dataLinkDefine);
                    // Only links mapped in FieldDataLinksIndex are tracked; each entry lists the
                    // links to record for that field's link.
                    if (!Condition.FieldDataLinksIndex.ContainsKey(dataLinkDefine.ID))
                        continue;
                    // Null values are skipped, so deleting an empty cell leaves no increment.
                    if (null == originalData)
                        continue;
                    foreach (DataLinkDefine dataLink in Condition.FieldDataLinksIndex[dataLinkDefine.ID])
                    {
                        int num = 0;
                        // LinkExpression must parse as a positive integer. For example, "2" is
                        // recorded, while "0", "-1" or any non-numeric text leave num at 0 or
                        // below and the link is skipped.
                        int.TryParse(dataLink.LinkExpression, out num);
                        if (num <= 0)
                            continue; //非增量记录公式，默认为0

                        // The helper builds the model from Condition's keys and version.
                        // OriginalData is then assigned again on the next line so it matches the
                        // deleted value.
                        FixedDataIncrmtDefine fixedDataIncrmtDefine = DataInputCommon.GetFixDataIncrmtDefine(Condition.FormId, Condition.DataRegId, Condition.MasterKeys, dataTable, dataLink, Condition.Ver, originalData, Condition.CaptionLookupColumn);
                        fixedDataIncrmtDefine.OriginalData = originalData;
                        _fixedDataIncrmtDefines.Add(fixedDataIncrmtDefine);
                        //增加日志
                        FormDefine formDefine = RunTimeViewController.QueryFormById(Condition.FormId);
                        DataRegionDefine regionDefine = RunTimeViewController.QueryDataRegionDefine(Condition.DataRegId);
                        string formatLog = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] 【数据链接】：{5}[{6}]",
                            Condition.MasterKeys, formDefine.Title, Condition.FormId, regionDefine.Title,
                            Condition.DataRegId, dataLink.Title, dataLink.ID);
                        int createUserId = Context.GetRolContext(Condition.Context).UserID;
                        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FIX_DATA_LINK_MODIFY, "固定区域增量记录", formatLog, createUserId, "数据多版本", Condition.TaskId, Condition.DataAreaCode);
                        // The log is written inside the current transaction, so it commits or
                        // rolls back with the data change.
                        Condition.Context.LogInsideTransaction(logInfo);

                    }
                }
            }
        }

        /// <summary>
        /// 数据修改之前触发
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="dataRow"></param>
        /// <param name="fieldIndex"></param>
        /// <param name="newValue"></param>
        public override void BeforeFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object newValue)
        { 
         
        }

        /// <summary>
        /// 数据修改之后触发
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="dataRow"></param>
        /// <param name="fieldIndex"></param>
        /// <param name="oldValue"></param>
        public override void AfterFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object oldValue)
        {
            // After a field edit, the old value is recorded. This path has no LinkExpression
            // check, so every mapped link is recorded.
            if (Condition.DataRegionKind == DataRegionKind.TABLE_DATA_REGION_TOP_FIX)
            {
                if (!IsTracer)
                {
                    return;
                }
                // An empty cell's old value is recorded as a null original.
                string originalData = null == oldValue ? null : oldValue.ToString();
                // The field's data link is tried first; without one, the field definition is used
                // to find links instead.
                DataLinkDefine dataLinkDefine = dataTable.FieldsInfo.GetDataLink(fieldIndex);
                FieldDefine fieldDefine = dataTable.FieldsInfo.GetFieldDefine(fieldIndex);
                if (dataLinkDefine != null)
                {
                    // Links absent from FieldDataLinksIndex are not tracked, and the method
                    // returns without logging.
                    if (!Condition.FieldDataLinksIndex.ContainsKey(dataLinkDefine.ID))
                        return;
                    foreach (DataLinkDefine dataLink in Condition.FieldDataLinksIndex[dataLinkDefine.ID])
                    {
                        // Unlike the delete path, a null original is recorded here.
                        FixedDataIncrmtDefine fixedDataIncrmtDefine = DataInputCommon.GetFixDataIncrmtDefine(Condition.FormId, Condition.DataRegId, Condition.MasterKeys, dataTable, dataLink, Condition.Ver, originalData, Condition.CaptionLookupColumn);
                        fixedDataIncrmtDefine.OriginalData = originalData;
                        _fixedDataIncrmtDefines.Add(fixedDataIncrmtDefine);
                        //增加日志
                        FormDefine formDefine = RunTimeViewController.QueryFormById(Condition.FormId);
                        DataRegionDefine regionDefine = RunTimeViewController.QueryDataRegionDefine(Condition.DataRegId);
                        string formatLog = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] 【数据链接】：{5}[{6}]",
                            Condition.MasterKeys, formDefine.Title, Condition.FormId, regionDefine.Title,
                            Condition.DataRegId, dataLink.Title, dataLink.ID);
                        int createUserId = Context.GetRolContext(Condition.Context).UserID;
                        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FIX_DATA_LINK_MODIFY, "固定区域增量记录", formatLog, createUserId, "数据多版本", Condition.TaskId, Condition.DataAreaCode);
                        Condition.Context.LogInsideTransaction(logInfo);

                    }

                }
                else if (fieldDefine != null)
                {
                    // Without a direct link, the field's links are looked up for this task, and
                    // one record is built per returned link.
                    List<FieldDefine> fieldDefines = new List<FieldDefine>(){fieldDefine};
                    Dictionary<int, List<DataLinkDefine>> dict = RunTimeViewController.GetDataLinkByField(fieldDefines, Condition.TaskId);
                    // The dictionary is keyed by field ID, and only this field's entry is read.
                    foreach (DataLinkDefine dataLink in dict[fieldDefine.ID])
                    {
                        FixedDataIncrmtDefine fixedDataIncrmtDefine = DataInputCommon.GetFixDataIncrmtDefine(Condition.FormId, Condition.DataRegId, Condition.MasterKeys, dataTable, dataLink, Condition.Ver, originalData, Condition.CaptionLookupColumn);
                        fixedDataIncrmtDefine.OriginalData = originalData;
                        _fixedDataIncrmtDefines.Add(fixedDataIncrmtDefine);
                        //增加日志
                        FormDefine formDefine = RunTimeViewController.QueryFormById(Condition.FormId);
                        DataRegionDefine regionDefine = RunTimeViewController.QueryDataRegionDefine(Condition.DataRegId);
                        string formatLog = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] 【数据链接】：{5}[{6}]",
                            Condition.MasterKeys, formDefine.Title, Condition.FormId, regionDefine.Title,
                            Condition.DataRegId, dataLink.Title, dataLink.ID);
                        int createUserId = Context.GetRolContext(Condition.Context).UserID;
                        LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FIX_DATA_LINK_MODIFY, "固定区域增量记录", formatLog, createUserId, "数据多版本", Condition.TaskId, Condition.DataAreaCode);
                        Condition.Context.LogInsideTransaction(logInfo);

                    }
                }
            }
        }

        /// <summary>
        /// For formula results, the original value comes from Condition.FieldOriginalData, captured
        /// earlier, because the row itself is not supplied.
        /// </summary>
        public override void OnFormulaModify(INameValueProvider masterKeys, INameValueProvider rowKeys, DataLinkDefine dataLink, FieldDefine fieldDefine, object newValue)
        {

            //固定数据区修改轨迹
            if (Condition.DataRegionKind == DataRegionKind.TABLE_DATA_REGION_TOP_FIX)
            {

                if (!IsTracer)
                {
                    return;
                }
                // Links with no captured original are skipped.
                if (!Condition.FieldOriginalData.ContainsKey(dataLink.ID))
                {
                    return;
                }
                string originalData = Condition.FieldOriginalData[dataLink.ID];
                // The model is filled directly instead of through DataInputCommon; DimensionData
                // is the master-key string.
                FixedDataIncrmtDefine fixedDataIncrmtDefine = new FixedDataIncrmtDefine();

                fixedDataIncrmtDefine.FormId = Condition.FormId;
                fixedDataIncrmtDefine.DataRegionId = Condition.DataRegId;
                fixedDataIncrmtDefine.DimensionData = Condition.MasterKeys.ToString();
                fixedDataIncrmtDefine.DataLinkId = dataLink.ID;
                fixedDataIncrmtDefine.VersionId = Condition.Ver;
                fixedDataIncrmtDefine.OriginalData = originalData;
                _fixedDataIncrmtDefines.Add(fixedDataIncrmtDefine);
                //增加日志
                FormDefine formDefine = RunTimeViewController.QueryFormById(Condition.FormId);
                DataRegionDefine regionDefine = RunTimeViewController.QueryDataRegionDefine(Condition.DataRegId);
                string formatLog = string.Format("【业务主键】：{0} 【表单】：{1}[{2}] 【数据区域】：{3}[{4}] 【数据链接】：{5}[{6}]",
                    Condition.MasterKeys, formDefine.Title, Condition.FormId, regionDefine.Title,
                    Condition.DataRegId, dataLink.Title, dataLink.ID);
                int createUserId = Context.GetRolContext(Condition.Context).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FIX_DATA_LINK_MODIFY, "固定区域增量记录", formatLog, createUserId, "数据多版本", Condition.TaskId, Condition.DataAreaCode);
                // One log entry is written per formula change, inside the transaction.
                Condition.Context.LogInsideTransaction(logInfo);

            }
        }

        /// <summary>
        /// No work is done at commit; records are stored only by Save.
        /// </summary>
        public override void OnDataCommit()
        {
        }

        /// <summary>
        /// 保留入库
        /// </summary>
        public override void Save()
        {
            // Save follows the same region-kind and IsTracer gate as the handlers.
            if (Condition.DataRegionKind == DataRegionKind.TABLE_DATA_REGION_TOP_FIX)
            {
                if (!IsTracer)
                {
                    return;
                }
                IDataMultiVerServices dataMultiVerService = DataMultiVerFactory.GetDataMultiVerServiceInstance();
                // With no collected records, the service is not called.
                if (_fixedDataIncrmtDefines != null && _fixedDataIncrmtDefines.Count > 0)
                {
                    // The whole list goes in one batch insert with the current context. The list
                    // is not cleared afterwards.
                    dataMultiVerService.InsertFixedTableIncrmtDefines(Condition.Context, _fixedDataIncrmtDefines);
                }
            }
        }

    }
}

/*
 * Copies report data from a source period into the current period for a chosen set of entities and
 * forms, and builds a text report of whatever failed. Pickup works through each entity, then each
 * form, then each data region of that form. It reads source rows through a condition keyed to the
 * source period and writes target rows through Condition, which it changes as it goes. CopyData,
 * UpdateData and MergeData do the row-level work and share the same FilterFields/SetFields column
 * rules. Pickup and GetConditionInfo use Condition, EntityList and FormIdList without null checks,
 * so these must be set first.
 */
using com.miletra.expression.common;
using System.Collections.Generic;
using System;
using CaltaFen.ROL.DataAccess;
using System.Text;
using CaltaFen.ROL.Definitions;
using System.Data;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.DataState;
using com.miletra.authority;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    public class DataPickup
    {
        /// <summary>
        /// Target condition: its Context, TaskId, DataAreaCode and Period choose where data is
        /// written. Pickup overwrites its EntityKeys for each entity and its FormId for each form
        /// it processes.
        /// </summary>
        public DataInputCondition Condition { get; set; }

        /// <summary>
        /// 覆盖首页选择时间
        /// </summary>
        public DataInputCondition PerCondition { get; set; }

        /// <summary>
        /// 单位是否上报
        /// </summary>
        public EntityIsUploaded EntityIsUploaded { get; set; }

        /// <summary>
        /// 单位视图ID
        /// </summary>
        public int EntityViewID { get; set; }

        /// <summary>
        /// 待提取历史数据的单位code
        /// </summary>
        public IList<string> EntityList { get; set; }

        /// <summary>
        /// 待提取历史数据的表单ID
        /// </summary>
        public IList<string> FormIdList { get; set; }



        /// <summary>
        /// 是否覆盖数据
        /// </summary>
        public bool IsReplaceData { get; set; }

        /// <summary>
        /// 过滤字段列表
        /// </summary>
        public IList<FieldDefine> FilterFields { get; set; }
        /// <summary>
        /// 设置字段列表
        /// </summary>
        public IList<FieldDefine> SetFields { get; set; }

        /// <summary>
        /// 具名区域筛选条件
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> FmlItems { get; set; }

        /// <summary>
        /// Created once per instance and used for form lookups in Pickup and GetConditionInfo, and
        /// for listing the regions of a form.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// Returns either the collected failure text or, when nothing failed, a success message. A
        /// failure for one entity, form or region is recorded, and the loops carry on with the
        /// rest.
        /// </summary>
        public string Pickup()
        {
            StringBuilder sb = new StringBuilder();

            IDataDefinitionsRuntimeController drController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            // The boolean picks the period field key (true) or the entity field key (false). Both
            // keys are joined into the key strings built below.
            string dwKey = DataInputCommon.GetEntityFieldKey(Condition.Context, Condition.TaskId, false);
            string periodKey = DataInputCommon.GetEntityFieldKey(Condition.Context, Condition.TaskId, true);
            foreach (string entity in EntityList)
            {
                bool isUploaded = false;
                if (EntityIsUploaded != null)
                {
                    isUploaded = EntityIsUploaded(entity);
                }
                if (isUploaded)
                {
                    sb.AppendFormat(@"单位【{0}】数据提取失败，原因：数据已" + StaticName.Upload + @"。" + "\r\n", entity);
                    continue;
                }
                // With dwKey K1, entity A01, periodKey K2 and Condition.Period P1, this yields
                // K1:"A01",K2:"P1", which GetEntityKeys parses into the target keys.
                string entityKeys = string.Format(@"{0}:""{1}"",{2}:""{3}"",", dwKey, entity, periodKey, Condition.Period);

                NameValueSet nvs = GetEntityKeys(entityKeys);
                // Condition now carries the target keys for this entity. GetDataTable and
                // GetDataUpdator read them later for every region of every form.
                Condition.EntityKeys = nvs;

                // Write permission is checked once per entity. When it fails, every form of that
                // entity is skipped with a single message.
                bool isDiscreditEntity = CheckEntityAuth(Condition.Context, Condition.DataAreaCode, nvs, Condition.TaskId);
                if (isDiscreditEntity)
                {
                    sb.AppendFormat(@"单位【{0}】数据提取失败，原因：当前用户对该单位没有填报权限。" + "\r\n", entity);
                    continue;
                }

                // sbForm gathers the form-level messages for this entity. formTables records the
                // table names of forms where a region had an empty target and got a full copy; the
                // merge branch reads it later.
                StringBuilder sbForm = new StringBuilder();
                IList<string> formTables = new List<string>();
                foreach (string formId in FormIdList)
                {
                    FormDefine taskForm = DataInputCommon.GetCoverFormInTask(Condition.TaskId);
                    int taskFormId;
                    // A non-numeric ID leaves taskFormId at 0. Such an ID still passes through the
                    // checks below, but the period test further down then skips it.
                    int.TryParse(formId, out taskFormId);
                    FormDefine coverForm = _runTimeViewControl.QueryFormById(taskFormId);
                    // The cover form of the task is exempt from the summary-unit check that
                    // follows.
                    bool isCover = taskForm != null && taskForm.ID == taskFormId;
                    //7张表和HZ表汇总单位不提取数据
                    if (isCover == false && DataInputCommon.Is7orHTable(Condition.Context, Condition.TaskId, entityKeys, Condition.DataAreaCode))
                    {
                        sbForm.AppendFormat("表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, "汇总单位");
                        continue;
                    }


                    string formErrorMsg;
                    // A true result means the form is blocked, and formErrorMsg holds the reason.
                    bool isDiscreditForm = CheckFormAuth(Condition.Context, Condition.TaskId, Condition.DataAreaCode, entity, Condition.Period, taskFormId, out formErrorMsg);
                    if (isDiscreditForm)
                    {
                        sbForm.AppendFormat("表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, formErrorMsg);
                        continue;
                    }

                    // The source period comes from GetPerPeriod, unless PerCondition supplies a
                    // non-empty Period, which overrides it.
                    string period = DataInputCommon.GetPerPeriod(Condition.TaskId, Condition.Context, Condition.Period);
                    if (PerCondition != null && !string.IsNullOrEmpty(PerCondition.Period))
                    {
                        period = PerCondition.Period;
                    }

                    // An empty source period or a form ID of zero or less skips the form with no
                    // message.
                    if (!string.IsNullOrEmpty(period) && taskFormId > 0)
                    {
                        bool containsEntityTable = false;
                        var tableDefines = drController.QueryTableDefineByForm(taskFormId);
                        // A form that has any Entity or EntityInfo table is skipped entirely, and
                        // no message is written for it.
                        foreach (TableDefine table in tableDefines)
                        {
                            if (table.Kind == TableKind.Entity || table.Kind == TableKind.EntityInfo)
                            {
                                containsEntityTable = true;
                                break;
                            }
                        }

                        //不提取实体表/实体信息表
                        if (!containsEntityTable)
                        {
                            // int.Parse cannot fail here, because the TryParse above already
                            // produced a positive value from the same string.
                            Condition.FormId = int.Parse(formId);

                            var dataRegions = _runTimeViewControl.GetAllRegionsInForm(taskFormId);
                            try
                            {
                                foreach (DataRegionDefine region in dataRegions)
                                {
                                    bool isMultiDim = false;
                                    // Only simple-grid regions are tested for
                                    // multi-dimensionality. Every other region kind goes to the
                                    // updator branches below whatever this flag says.
                                    if (region.RegionKind == DataRegionKind.DataRegionSimpleGrid)
                                    {
                                        isMultiDim = MultiDimHelper.IsMultiDimRegion(region.ID);
                                    }

                                    // The clone lets the Period, EntityKeys and FloatRegionFilter
                                    // changes below leave Condition, the target, untouched.
                                    DataInputCondition condition = (DataInputCondition)Condition.Clone();
                                    condition.Period = period;
                                    if (PerCondition != null && !string.IsNullOrEmpty(PerCondition.Period))
                                    {
                                        // When PerCondition is used, the clone is discarded. The
                                        // EntityKeys and FloatRegionFilter assignments below are
                                        // then made on PerCondition itself.
                                        condition = PerCondition;
                                        period = PerCondition.Period;
                                    }
                                    // Same shape as the target key string, but with the source
                                    // period, so GetData reads the source rows.
                                    string entityKeys1 = string.Format(@"{0}:""{1}"",{2}:""{3}"",", dwKey, entity, periodKey, period);
                                    condition.EntityKeys = GetEntityKeys(entityKeys1);

                                    string filter = string.Empty;

                                    //提取具名区域
                                    if (FmlItems != null && FmlItems.ContainsKey(formId))
                                    {
                                        Dictionary<string, string> tableConditions = FmlItems[formId];
                                        // A named-region filter applies only to a region bound to
                                        // one table (SingleTableID > 0) whose table code appears
                                        // in this form's dictionary.
                                        if (region.SingleTableID > 0)
                                        {
                                            TableDefine table = drController.QueryTableDefine(region.SingleTableID);
                                            if (tableConditions.ContainsKey(table.Code))
                                            {
                                                filter = tableConditions[table.Code];
                                            }
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(filter))
                                    {
                                        condition.FloatRegionFilter[region.ID] = filter;
                                    }

                                    // The source is read through condition (source period); the
                                    // target is read through Condition (target period).
                                    IReadonlyTable srcData = DataInputCommon.GetData(condition, region);
                                    // When the source is empty, nothing is written and the target
                                    // region is left as it was.
                                    bool emptySrc = srcData == null || srcData.Count < 1;
                                    IDataTable tagData = DataInputCommon.GetDataTable(Condition, region);
                                    try
                                    {
                                        if (!emptySrc && tagData != null)
                                        {
                                            #region 拷贝

                                            // An empty target gets a plain copy, whether or not
                                            // IsReplaceData is set.
                                            if (tagData.Count == 0)
                                            {
                                                int taskFormIdTemp;
                                                int.TryParse(formId, out taskFormIdTemp);
                                                string tableName = GetTableNameByFormId(taskFormIdTemp);
                                                if (!string.IsNullOrEmpty(tableName))
                                                {
                                                    formTables.Add(tableName);
                                                }

                                                // Each updator is used in the same order: copy rows,
                                                // CommitChanges, then Dispose.
                                                IDataUpdator updator = DataInputCommon.GetDataUpdator(Condition, region);
                                                if (updator != null)
                                                {
                                                    CopyData(srcData, updator);
                                                    updator.CommitChanges();
                                                    updator.Dispose();
                                                }
                                            }
                                            #endregion
                                            #region 替换
                                            else if (IsReplaceData)
                                            {
                                                // Replace for non-grid or multi-dimensional regions:
                                                // one updator deletes all rows and commits. A fresh
                                                // updator then copies in the source, so there are
                                                // two separate commits.
                                                if (region.RegionKind != DataRegionKind.DataRegionSimpleGrid || isMultiDim)
                                                {
                                                    IDataUpdator updator = DataInputCommon.GetDataUpdator(Condition, region);
                                                    if (updator != null)
                                                    {
                                                        updator.DeleteAll();
                                                        updator.CommitChanges();
                                                        updator.Dispose();
                                                    }

                                                    updator = DataInputCommon.GetDataUpdator(Condition, region);
                                                    if (updator != null)
                                                    {
                                                        CopyData(srcData, updator);
                                                        updator.CommitChanges();
                                                        updator.Dispose();
                                                    }
                                                }
                                                else if (tagData != null)
                                                {
                                                    // A plain simple grid is replaced in place: rows
                                                    // whose keys match are overwritten. Source rows with
                                                    // no match are not added.
                                                    UpdateData(srcData, tagData);
                                                    tagData.CommitChanges(true);
                                                }
                                            }
                                            #endregion
                                            #region 合并
                                            else
                                            {
                                                if (region.RegionKind != DataRegionKind.DataRegionSimpleGrid || isMultiDim)
                                                {
                                                    // The false flag goes to GetDataUpdator, and tagData
                                                    // is passed as the comparison set. Source rows whose
                                                    // keys already exist in the target are therefore not
                                                    // inserted.
                                                    IDataUpdator updator = DataInputCommon.GetDataUpdator(Condition, region, false);
                                                    if (updator != null)
                                                    {
                                                        MergeData(srcData, updator, tagData);
                                                        updator.CommitChanges();
                                                        updator.Dispose();
                                                    }
                                                }
                                                else
                                                {
                                                    int taskFormIdTemp;
                                                    int.TryParse(formId, out taskFormIdTemp);
                                                    // A simple grid is merged only when formTables
                                                    // already holds this form's table name. For example,
                                                    // if an earlier region of this form had an empty
                                                    // target and was copied, this grid is then updated
                                                    // in place; otherwise it is left unchanged.
                                                    string tableName = GetTableNameByFormId(taskFormIdTemp);
                                                    if (formTables.Contains(tableName) && tagData != null)
                                                    {
                                                        UpdateData(srcData, tagData);
                                                        tagData.CommitChanges(true);
                                                    }
                                                }
                                            }
                                            #endregion
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A region failure is recorded with a hint about filtered
                                        // key fields. The loop continues with the next region, and
                                        // the disposal below still runs.
                                        sbForm.AppendFormat("\r\n表单【Code：{0}，标题：{1}】的数据区域【ID：{2}，标题：{3}】数据提取失败：\r\n{4}\r\n{5}\r\n", coverForm.Code, coverForm.Title, region.ID, region.Title, ex.Message, "请检查该区域的主键指标是否已被过滤！");
                                    }

                                    // Disposal happens after the inner try/catch, so both tables
                                    // are released whether or not the write failed.
                                    if (srcData != null)
                                    {
                                        srcData.Dispose();
                                    }

                                    if (tagData != null)
                                    {
                                        tagData.Dispose();
                                    }
                                }
                            }
                            catch (InvalidStringFormatException ex)
                            {
                                // Exceptions that escape the region loop land in these handlers.
                                // Each records one line for the form and ends the remaining
                                // regions of that form.
                                sbForm.AppendFormat("\r\n表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, ex.Message);
                            }
                            catch (InvalidDataValueException ex)
                            {
                                sbForm.AppendFormat("\r\n表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, ex.Message);
                            }
                            catch (AuthorizationException ex)
                            {
                                sbForm.AppendFormat("\r\n表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, ex.Message);
                            }
                            catch (Exception ex)
                            {
                                sbForm.AppendFormat("\r\n表单【Code：{0}，标题：{1}】数据提取失败原因：{2}" + "\r\n", coverForm.Code, coverForm.Title, ex.Message);
                            }
                        }
                    }
                }

                // The entity header line is added only when at least one of its forms reported a
                // failure.
                if (sbForm.Length > 0)
                {
                    sb.AppendFormat("单位【{0}】提取历史数据完成，部分表单提取失败。" + "\r\n", entity);
                    sb.Append(sbForm.ToString());
                }
            }

            // If any entity or form failed, only the failure text is returned, with no success
            // message.
            if (sb.Length > 0)
            {
                return sb.ToString();
            }
            else
            {
                string msg = "\r\n执行结果：数据提取成功!\r\n";
                // The success note states whether existing data was cleared (replace) or merged
                // with the extracted rows.
                msg += IsReplaceData ? "由于选择了【覆盖现有数据】选项，原有数据已都被清除。" : "由于不选择【覆盖现有数据】选项，对【浮动表】已将提取数据与原有数据合并。";
                return msg;
            }
        }

        /// <summary>
        /// 表单权限
        /// 不允许填报或者表单状态为已上报
        /// </summary>
        /// <param name="context"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        private bool CheckFormAuth(IContext context, int taskId, string dataAreaCode, string dwzdm, string period, int formId, out string errorMsg)
        {
            // errorMsg stays empty whenever the method returns false.
            errorMsg = string.Empty;

            // Write permission is tested first. The upload state is only looked up for forms the
            // user can write.
            bool isReadonly = !DataAuthority.CanWriteForm(context, formId);
            if (isReadonly)
            {
                errorMsg = "当前用户对该表单无填报权限。";
                return true;
            }

            RolDataState state = DataUploadManager.Instance.GetCurrentState(taskId, formId, period, dataAreaCode, dwzdm);
            // Either the uploaded state or the confirmed state blocks extraction; all other states
            // allow it.
            if (state == RolDataState.RsUpload || state == RolDataState.RsConfirm)
            {
                // The message names the confirmed state or the uploaded state, depending on which
                // one blocked the form.
                errorMsg = string.Format("当前表单上报状态为已{0}，无法提取数据。", state == RolDataState.RsConfirm ? "确认" : "上报");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 仅判断是否有时间类注册权限
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="entityKeys"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private bool CheckEntityAuth(IContext context, string dataAreaCode, NameValueSet entityKeys, int taskId)
        {
            // Returns true when the user cannot write the entity keys, meaning the entity is
            // blocked.
            bool isReadonly = !DataAuthority.CanWriteEntitys(context, dataAreaCode, entityKeys, taskId);
            if (isReadonly)
            {
                return true;
            }
            return false;
        }

        private string GetTableNameByFormId(int formId)
        {
            // Uses the design-time controller. Returns the TableName of the first table on the
            // form, or null if the form has no tables.
            IDataDefinitionsDesignController designController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            List<TableDefine> tables = designController.QueryTableDefineByForm(formId);
            if (tables.Count != 0)
            {
                return tables[0].TableName;
            }

            return null;
        }

        private void CopyData(IReadonlyTable srcData, IDataUpdator tagData)
        {
            // An empty source or a null updator makes this a no-op.
            if (srcData == null || srcData.Count < 1)
            {
                return;
            }

            if (tagData == null)
            {
                return;
            }

            // One inserted row is added for each source row.
            for (int i = 0; i < srcData.Count; i++)
            {
                IDataRow newRow = tagData.AddInsertedRow();

                for (int j = 0; j < newRow.FieldsInfo.FieldCount; j++)
                {
                    // Example: with fields A, B and C, FilterFields {C} and SetFields {B}, only B
                    // is copied. With SetFields empty, A and B are both copied.
                    FieldDefine field = newRow.FieldsInfo.GetFieldDefine(j);
                    if (field != null && FilterFields != null)
                    {
                        if (FilterFields.Contains(field))
                        {
                            continue;
                        }
                    }
                    if (field != null && SetFields != null && SetFields.Count > 0)
                    {
                        if (!SetFields.Contains(field))
                        {
                            continue;
                        }
                    }
                    // The value is read by the same index j, so the source and target field
                    // layouts are expected to line up; both come from the same region.
                    if (newRow.FieldsInfo.GetCanWrite(j, true))
                    {
                        object value = srcData[i].GetValue(j);
                        newRow.SetValue(j, value);
                    }
                }

                // Each new row is validated after all its fields are set.
                newRow.ValidateAll();
            }
        }

        private void UpdateData(IReadonlyTable srcData, IDataTable tagData)
        {
            if (srcData == null || srcData.Count < 1)
            {
                return;
            }

            if (tagData == null)
            {
                return;
            }

            for (int i = 0; i < srcData.Count; i++)
            {
                IDataRow rowInSrc = srcData[i];
                // The target row is looked up by the source row's keys. Source rows with no
                // matching target row are skipped, not inserted.
                IDataRow rowInTag = tagData.FindRow(rowInSrc.RowKeys);
                if (rowInTag != null)
                {
                    // Authority is modified on the matched row before any field is written to it.
                    rowInTag.ModifyAuthority(true, true);

                    for (int j = 0; j < rowInTag.FieldsInfo.FieldCount; j++)
                    {
                        FieldDefine field = rowInTag.FieldsInfo.GetFieldDefine(j);
                        if (field != null && FilterFields != null)
                        {
                            if (FilterFields.Contains(field))
                            {
                                continue;
                            }
                        }
                        if (field != null && SetFields != null && SetFields.Count > 0)
                        {
                            if (!SetFields.Contains(field))
                            {
                                continue;
                            }
                        }
                        // The write check passes false here, unlike the true passed by CopyData
                        // and MergeData.
                        if (rowInTag.FieldsInfo.GetCanWrite(j, false))
                        {
                            // The value is fetched through the field's data link rather than by
                            // position, so field order may differ between source and target.
                            DataLinkDefine dataLink = rowInTag.FieldsInfo.GetDataLink(j);
                            object value = rowInSrc.GetValue(dataLink);
                            rowInTag.SetValue(j, value);
                        }
                    }

                    rowInTag.ValidateAll();
                }
            }
        }

        /// <summary>
        /// 区分源表与目标表判断重复
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="tagData"></param>
        /// <param name="compareData"></param>
        private void MergeData(IReadonlyTable srcData, IDataUpdator tagData, IReadonlyTable compareData)
        {
            if (srcData == null || srcData.Count < 1)
            {
                return;
            }

            if (tagData == null)
            {
                return;
            }

            // With no comparison table, every source row is inserted, as in CopyData.
            if (compareData == null)
            {
                CopyData(srcData, tagData);
                return;
            }

            // Each source row is compared with every target row, so the cost grows with source
            // count times target count.
            for (int i = 0; i < srcData.Count; i++)
            {
                bool isExistingRow = false;
                for (int j = 0; j < compareData.Count; j++)
                {
                    if (compareData[j].RowKeyData.Equals(srcData[i].RowKeyData))
                    {
                        // A matching key means the source row already exists, so it is skipped.
                        isExistingRow = true;
                        break;
                    }
                }

                if (isExistingRow == false)
                {
                    IDataRow newRow = tagData.AddInsertedRow();
                    for (int j = 0; j < newRow.FieldsInfo.FieldCount; j++)
                    {
                        FieldDefine field = newRow.FieldsInfo.GetFieldDefine(j);
                        if (field != null && FilterFields != null)
                        {
                            if (FilterFields.Contains(field))
                            {
                                continue;
                            }
                        }
                        if (field != null && SetFields != null && SetFields.Count > 0)
                        {
                            if (!SetFields.Contains(field))
                            {
                                continue;
                            }
                        }
                        if (newRow.FieldsInfo.GetCanWrite(j, true))
                        {
                            object value = srcData[i].GetValue(j);
                            newRow.SetValue(j, value);
                        }
                    }

                    newRow.ValidateAll();
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty string; otherwise returns the parsed name/value set.
        /// </summary>
        private NameValueSet GetEntityKeys(string entityKeys)
        {
            if (!string.IsNullOrEmpty(entityKeys))
            {
                NameValueSet entityKeysRes = new NameValueSet();
                entityKeysRes.ParseString(entityKeys);
                return entityKeysRes;
            }
            return null;
        }

        /// <summary>
        /// Builds a readable description of the selected entities and their forms. Returns null
        /// when Condition is null or nothing was written.
        /// </summary>
        public string GetConditionInfo()
        {
            if (Condition == null)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            foreach (string item in EntityList)
            {
                IEntityQuery ent = DefaultDataAccessProvider.NewEntityQuery(Condition.Context);
                // When EntityViewID is below 1, no entity writes any lines, so the method returns
                // null.
                if (EntityViewID >= 1)
                {
                    EntityViewDefine viewDefine = DataInputCommon.GetEntityViewDefine(EntityViewID);
                    IEntityTable table = DataInputCommon.GetEntityTable(Condition.Context, viewDefine, false);
                    ent.QueryVersionDate = TableDefine.DateVersionForAll;
                    ent.FilterRowByAuthority = false;
                    // The entity is found by its code in the view's entity table, and the row
                    // caption is used as its name.
                    IDataRow row = table.FindByEntityKey(item);
                    string entityDesc = row.RowCaption;
                    sb.AppendFormat("单位信息：【代码：{0}，名称：{1}】\r\n", item, entityDesc);

                    StringBuilder sbForm = new StringBuilder();
                    // The same form lines are repeated under every entity. IDs that do not parse
                    // to a positive number are left out.
                    foreach (string str in FormIdList)
                    {
                        int formId;
                        int.TryParse(str, out formId);
                        if (formId > 0)
                        {
                            FormDefine form = _runTimeViewControl.QueryFormById(formId);
                            string formDesc = form.Title;
                            sbForm.AppendFormat("表单信息：【Code：{0}，名称：{1}】\r\n", form.Code, formDesc);
                        }
                    }
                    sb.Append(sbForm.ToString());
                }
            }

            if (sb.Length > 0)
            {
                return sb.ToString();
            }

            return null;
        }
    }
}

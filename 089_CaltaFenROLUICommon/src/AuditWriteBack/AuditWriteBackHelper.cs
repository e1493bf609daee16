/*
 * Writes audit outcomes back into the audit record table of a reporting task, and supplies the
 * lookups that job needs. A save call first narrows the requested units through the final-accounts
 * service's budget-unit and authority filters. It then builds a data query over the store table
 * found under the SHJLB key, holding the entity key field, the calling model's write-back fields
 * and, when asked, fields that carry default values. Existing rows are updated or new rows
 * appended, reference values are turned into keys of the referenced entity view, and the changes
 * are committed and logged. Other helpers map model names to display titles, build column headers
 * and render per-unit formula errors as a single-quoted text array.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Xml.Xsl;
using System.Xml.XPath;

using CaltaFen.Nep;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Authority;


namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    /// <summary>
    /// 审核回写帮助
    /// </summary>
    public sealed class AuditWriteBackHelper
    {
        /// <summary>
        /// Maps the three known invoke model names to their display titles. Any other string,
        /// including null, falls through the switch and yields an empty string.
        /// </summary>
        public static string GetModelName(string invokeModel)
        {
            string modelName = string.Empty;
            switch (invokeModel)
            {
                case "IntegrityCheck":
                    modelName = "整表检查";
                    break;
                case "EntityCheckUp":
                    modelName = "户数核对";
                    break;
                case "BatchCheck":
                    modelName = "公式审核";
                    break;
            }
            return modelName;
        }

        public static AuditModels GetAuditModel(string invokeModel)
        {
            // This value, cast from -1, is returned unchanged when the string matches none of the
            // three cases. Callers can therefore compare against it to detect an unrecognised
            // model name.
            AuditModels auditModel = (AuditModels)(-1);
            switch (invokeModel)
            {
                case "IntegrityCheck":
                    auditModel = AuditModels.IntegrityCheck;
                    break;
                case "EntityCheckUp":
                    auditModel = AuditModels.EntityCheckUp;
                    break;
                case "BatchCheck":
                    auditModel = AuditModels.BatchCheck;
                    break;
            }
            return auditModel;
        }

        /// <summary>
        /// Returns the key itself for the three recognised audit field keys and an empty string for
        /// anything else. For example, "AuditResult" gives "AuditResult" and "Other" gives "".
        /// </summary>
        public static string GetFieldIdentity(string fKey)
        {
            string fieldIdentity = string.Empty;
            switch (fKey)
            {
                case "AuditPerson":
                    fieldIdentity = "AuditPerson";
                    break;
                case "AuditResult":
                    fieldIdentity = "AuditResult";
                    break;
                case "AuditInfo":
                    fieldIdentity = "AuditInfo";
                    break;
            }
            return fieldIdentity;
        }

        /// <summary>
        /// 【审核结果表】回写的相应指标
        /// </summary>
        /// <param name="writeBackFields"></param>
        /// <returns></returns>
        public static string[] GetFieldTitles(Dictionary<string, FieldDefine> writeBackFields)
        {
            // The two extra slots hold the fixed sequence-number and unit headers ahead of the
            // field titles. For example, three write-back fields give an array of five titles.
            string[] fieldTitles = new string[writeBackFields.Count + 2];

            int index = 0;
            fieldTitles[index++] = "序号";
            fieldTitles[index++] = "单位";

            // Titles follow the dictionary's enumeration order, so the header columns line up with
            // any code that walks the same dictionary. A key unknown to GetFieldTitle leaves an
            // empty header in its slot.
            foreach (KeyValuePair<string, FieldDefine> pair in writeBackFields)
            {
                fieldTitles[index++] = GetFieldTitle(pair.Key);
            }

            return fieldTitles;
        }

        /// <summary>
        /// Display title for one write-back field key. An unrecognised key gives an empty string.
        /// </summary>
        private static string GetFieldTitle(string fieldKey)
        {
            string fieldTitle = string.Empty;
            switch (fieldKey)
            {
                case "AuditPerson":
                    fieldTitle = "审核人";
                    break;
                case "AuditResult":
                    fieldTitle = "审核结果";
                    break;
                case "AuditInfo":
                    // The reason column's title is built by prefixing the shared StaticName.Return
                    // text.
                    fieldTitle = StaticName.Return + "原因";
                    break;
            }
            return fieldTitle;
        }

        /// <summary>
        /// 根据任务获取要回写的录入表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="isGetPeriodView"></param>
        /// <returns></returns>
        public EntityViewDefine GetViewDefineByTask(IContext context, int taskId, bool isGetPeriodView)
        {
            // Resolves the task, then scans its master entity views in declared order. The first
            // view whose table's period status matches the flag is returned. The result is null
            // when the task is unknown or no view matches.
            IRunTimeViewController rtView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = rtView.QueryTaskDefine(taskId);

            if (taskDefine == null)
            {
                return null;
            }

            IEntityViewRuntimeController entityViewRtCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            foreach (int viewID in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityView = entityViewRtCtrl.QueryEntityView(viewID);
                // Asks the data layer whether the view's table carries the period dimension. The
                // flag then selects either the first periodic view or the first non-periodic one.
                bool isPeriodView = simpleAccess.IsPeriodEntity(entityView.TableID);
                if (isGetPeriodView)
                {
                    if (isPeriodView)
                        return entityView;
                }
                else
                {
                    if (!isPeriodView)
                        return entityView;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取查询对象
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea">需要过滤的地区</param>
        public IEntityQuery GetEnityQuery(IContext context, int taskId, string period, string dataArea, EntityViewDefine entityView, string rowFilter)
        {
            // Builds an entity query for one task and period. The period goes under the "时期"
            // master key, and both the data area and the row filter are passed through unchanged.
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.DefaultTaskId = taskId;
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.MasterKeys["时期"] = period;
            entityQuery.LoadMode = EntityLoadMode.DEFAULT;
            // Rows are limited to what the current user is authorised to see. Units outside the
            // user's authority therefore never appear in the result.
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = entityView;
            entityQuery.DataAreaCode = dataArea;
            entityQuery.RowFilter = rowFilter;
            return entityQuery;
        }

        public Dictionary<string, FieldDefine> GetWriteBackFields(IContext context, string invokeModel)
        {
            // The final-accounts service decides which fields a model writes back. An empty or
            // null map is turned into an ExecuteException, so every caller can rely on receiving
            // at least one field.
            IFinalAccounts finalAccountsServer = FinalAccountsFactory.GetServiceForFinalAccounts();
            Dictionary<string, FieldDefine> writeBackFields = finalAccountsServer.GetWriteBackFieldsForUserDefineModel(context, invokeModel);
            if (writeBackFields == null || writeBackFields.Count == 0)
            {
                throw new ExecuteException("无法获取回写指标！");
            }
            return writeBackFields;
        }

        internal IDataQuery GetDataQuery(IContext context, int taskId, string period, string dataArea, List<string> entityList, string invokeModel, bool addDefValueFields, out FieldDefine entityField,
                                         ref List<FieldDefine> fieldDefines, ref Dictionary<int, int> captionLookupColumn)
        {
            // Builds the query over the audit record store table for one task, period and area.
            // The entity key field found for that table is returned through entityField. The
            // selected fields and the caption lookup column indexes are refilled through the ref
            // lists.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = taskId;
            NameValueSet nameValueSet = new NameValueSet();
            nameValueSet["时期"] = period;
            dataQuery.MasterKeys = nameValueSet;
            dataQuery.DataAreaCode = dataArea;

            //【审核结果表】存储表编码
            string storeTable = FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"];
            // The storage table needs a business-key field on the first non-period master
            // dimension, because entityField.Code is read below whenever an entity list is given.
            entityField = GetEntityFieldInTable(context, taskId, storeTable);
            AddFieldToDataQuery(dataQuery, context, taskId, invokeModel, addDefValueFields, storeTable, entityField, ref fieldDefines, ref captionLookupColumn);

            // With no entity list the query is left unfiltered, so it returns every row in the
            // area for the period.
            if (entityList == null || entityList.Count == 0)
                return dataQuery;

            // Restricts the query to the given entity keys through an inList expression on the
            // entity field. See GetFilterStr for the exact text produced.
            string rowFilter = GetFilterStr(storeTable, entityField.Code, entityList);
            if (!string.IsNullOrEmpty(rowFilter))
            {
                dataQuery.RowFilter = rowFilter;
            }

            return dataQuery;
        }

        /// <summary>
        /// Returns null when the code is empty or no table with that code exists in the task.
        /// Because the field list is cast with as, a collection of a different type also yields
        /// null, and the caller then adds no columns.
        /// </summary>
        private static IEnumerable<FieldDefine> GetAllFieldsInTable(string tableCode, int taskId)
        {
            if (string.IsNullOrEmpty(tableCode)) return null;

            IDataDefinitionsRuntimeController definitionCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            TableDefine tableDefine = definitionCtrl.QueryTableDefineByCodeInTask(taskId, tableCode);
            if (tableDefine == null) return null;

            return definitionCtrl.GetAllFieldsInTable(tableDefine.ID) as IList<FieldDefine>;
        }

        /// <summary>
        /// Chooses the columns of the store table and adds them to the query. A field is taken when
        /// it is the entity field, when it is one of the model's write-back fields, or, when
        /// addDefValueFields is set, when it has a default value. Reference fields also get a
        /// caption lookup column.
        /// </summary>
        internal void AddFieldToDataQuery(IDataQuery dataQuery, IContext context, int taskId, string invokeModel, bool addDefValueFields, string tableCode, FieldDefine entityField,
                                          ref List<FieldDefine> fieldDefines, ref Dictionary<int, int> captionLookupColumn)
        {
            IEnumerable<FieldDefine> allFields = GetAllFieldsInTable(tableCode, taskId);
            Dictionary<string, FieldDefine> writeBackFields = GetWriteBackFields(context, invokeModel);

            if (allFields == null || writeBackFields == null)
                return;

            IDataDefinitionsRuntimeController definitionCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IEntityViewRuntimeController runtimeCtrlr = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            // Both ref collections are cleared first. A second call on the same lists therefore
            // replaces their contents instead of appending, which SaveSingleAuditResult relies on
            // when it widens the field set.
            fieldDefines.Clear();
            captionLookupColumn.Clear();
            foreach (FieldDefine fieldDefine in allFields)
            {
                // ContainsValue compares by FieldDefine.Equals, so a write-back field matches
                // through the definition's own equality rather than through its dictionary key.
                if (fieldDefine.Equals(entityField) || writeBackFields.ContainsValue(fieldDefine) ||
                    (addDefValueFields && !string.IsNullOrEmpty(fieldDefine.DefaultValue)))
                {
                    dataQuery.AddColumn(fieldDefine);
                    //这里通过值获取Key
                    if (fieldDefine.ReferField != 0)
                    {
                        // For a field that points at another field, the caption lookup is resolved
                        // through the default entity view of the referenced field's table.
                        FieldDefine referField = definitionCtrl.QueryFieldDefine(fieldDefine.ReferField);
                        EntityViewDefine refEntityView = runtimeCtrlr.GetDefaultEntityViewByTable(referField.OwnerTableID);
                        int captionColumn = dataQuery.AddCaptionLookupColumn(fieldDefine, refEntityView.ID);
                        // Maps the field ID to the index of the caption column the query added for
                        // it. Callers use this to find a reference field's display text.
                        captionLookupColumn.Add(fieldDefine.ID, captionColumn);
                    }

                    fieldDefines.Add(fieldDefine);
                }
            }
        }

        /// <summary>
        /// Builds an inList expression over the entity field. For table T, field F and keys a and
        /// b, the text is inList(T[F],"a","b"): the keys are joined with "," and the outer quotes
        /// are then added at both ends.
        /// </summary>
        private static string GetFilterStr(string tableCode, string fieldCode, List<string> entityList)
        {
            StringBuilder filter = new StringBuilder();
            filter.Append("inList(").Append(tableCode).Append(string.Format("[{0}]", fieldCode)).Append(",");
            StringBuilder sTemp = new StringBuilder(string.Join("\",\"", entityList.ToArray()));
            sTemp.Append("\"");
            sTemp.Insert(0, "\"");
            filter.Append(sTemp.ToString()).Append(")");
            return filter.ToString();
        }

        /// <summary>
        /// 【审核结果表】指标的默认值
        /// </summary>
        /// <param name="dataQuery"></param>
        /// <param name="context"></param>
        /// <param name="fieldDefines"></param>
        /// <returns></returns>
        public static IDictionary<int, string> GetFieldsDefaultValue(IDataQuery dataQuery, IContext context, IList<FieldDefine> fieldDefines)
        {
            // Finds the default value of each field by adding a fresh insert row through an
            // updator and reading each defaulted field back as a string. A null field list gives
            // an empty map.
            Dictionary<int, string> valueDic = new Dictionary<int, string>();
            if (fieldDefines == null)
                return valueDic;
            using (IDataUpdator dataUpdator = dataQuery.OpenForUpdate(context))
            {
                // A newly inserted row is used only so that the data layer fills in its defaults.
                // The updator is disposed by the using block once the values have been read.
                IDataRow insertedRow = dataUpdator.AddInsertedRow();
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    string defValueStr = null;
                    // Only fields that declare a default are read. A field whose read-back string
                    // is null is left out of the map, so a lookup miss means the field has no
                    // default.
                    if (!string.IsNullOrEmpty(fieldDefine.DefaultValue))
                        defValueStr = insertedRow.GetAsString(fieldDefine);
                    if (defValueStr != null)
                    {
                        valueDic.Add(fieldDefine.ID, defValueStr);
                    }
                }
            }

            return valueDic;
        }

        /// <summary>
        /// Builds master keys for a single unit. The entity key goes under the first non-period
        /// master dimension of the task, and the period goes under "时期".
        /// </summary>
        public NameValueSet GetMasterKeys(IContext context, int taskId, string entityKey, string period)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            DimensionSet masterDimsExceptPeriod = simpleAccess.GetMasterDimensionsExceptPeriod(taskId);
            NameValueSet masterKeys = new NameValueSet();
            // Only the first non-period dimension is filled. A task with further non-period master
            // dimensions leaves those keys unset here.
            masterKeys[masterDimsExceptPeriod[0]] = entityKey;
            masterKeys["时期"] = period;
            return masterKeys;
        }

        /// <summary>
        /// Returns the business-key field of the named table that sits on the task's first
        /// non-period master dimension. An empty code gives null, an unknown table throws
        /// ArgumentOutOfRangeException, and a table with no such field gives null.
        /// </summary>
        private static FieldDefine GetEntityFieldInTable(IContext context, int taskId, string tableCode)
        {
            if (string.IsNullOrEmpty(tableCode))
            {
                return null;
            }

            IDataDefinitionsRuntimeController defCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            DimensionSet dimensionsExceptPeriod = simpleAccess.GetMasterDimensionsExceptPeriod(taskId);

            TableDefine table = defCtrl.QueryTableDefineByCodeInTask(taskId, tableCode);
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableCode", string.Format("无法获取【{0}】对应的存储表！", tableCode));
            }

            // Business keys are checked in declared order, and the first field whose dimension
            // name matches wins.
            foreach (int fieldId in table.BizKeyFieldsID)
            {
                FieldDefine field = defCtrl.QueryFieldDefine(fieldId);
                string fieldDimName = simpleAccess.GetFieldDimensionName(field);

                if (dimensionsExceptPeriod[0].Equals(fieldDimName))
                {
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据指标值获取枚举Key
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="fieldDefine"></param>
        /// <param name="inputValue"></param>
        public string GetEnumValue(IContext rolContext, FieldDefine fieldDefine, string inputValue)
        {
            // Turns a user-entered value for a reference field into the matching keys of the
            // referenced entity view. Empty input, a non-reference field, a missing referenced
            // field or a table with no views all return the input unchanged.
            if (string.IsNullOrEmpty(inputValue) || fieldDefine.ReferField == 0)
                return inputValue;

            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine enumField = controller.QueryFieldDefine(fieldDefine.ReferField);
            if (enumField == null)
                return inputValue;

            IEntityViewRuntimeController runtimeCtrlr = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            List<EntityViewDefine> lstViews = runtimeCtrlr.GetEntityViewByTable(enumField.OwnerTableID);
            if (lstViews == null || lstViews.Count == 0)
                return inputValue;

            // Only the first entity view of the referenced table is read. It is read as of the
            // current time and without the authority row filter, so every code of the enumeration
            // is available for matching.
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.DEFAULT;
            entityQuery.EntityView = lstViews[0];
            entityQuery.QueryVersionDate = System.DateTime.Now;
            entityQuery.FilterRowByAuthority = false;

            Dictionary<string, object> keyDic, isLeafDic, titleDic;

            // Builds three lookups from the rows that have a key: key to caption, key to leaf
            // flag, and trimmed caption to raw key. A key with no child rows counts as a leaf.
            using (IEntityTable entityTable = entityQuery.ExecuteReader(rolContext) as IEntityTable)
            {
                keyDic = new Dictionary<string, object>();
                isLeafDic = new Dictionary<string, object>();
                titleDic = new Dictionary<string, object>();
                ICollection<IDataRow> allRows = entityTable.GetAllRows();
                foreach (IDataRow dataRow in allRows)
                {
                    string key = null;
                    if (!string.IsNullOrEmpty(dataRow.EntityKeyData))
                    {
                        key = dataRow.EntityKeyData.Trim(' ');
                    }
                    if (!string.IsNullOrEmpty(key))
                    {
                        keyDic.Add(key, dataRow.RowCaption);
                        IList<IDataRow> childRows = entityTable.GetChildRows(key);
                        bool isLeaf = childRows != null && childRows.Count > 0 ? false : true;
                        isLeafDic.Add(key, isLeaf);
                        string title = null;
                        if (!string.IsNullOrEmpty(dataRow.RowCaption))
                        {
                            title = dataRow.RowCaption.Trim(' ');
                        }
                        // When several rows share a caption, the first one keeps the title mapping
                        // and the later ones are ignored.
                        if (!string.IsNullOrEmpty(title) && !titleDic.ContainsKey(title))
                        {
                            titleDic.Add(title, dataRow.EntityKeyData);
                        }
                    }
                }
            }

            string new_value = string.Empty;
            // Input is a semicolon-separated list of items. Non-breaking-space entities become
            // spaces, and the outer semicolons are trimmed before splitting.
            string inputValueTemp = inputValue.Replace("&nbsp;", " ");
            string value = inputValueTemp.Trim(';');
            // The multi-select check below uses this item count, which includes empty items. For
            // example, "a;;b" counts as three items even though only two are written.
            List<string> values = value.Split(';').ToList();
            foreach (string item in values)
            {
                // Each item may look like "code|caption". Outer bars are trimmed and only the part
                // before the first bar is kept, so "001|Office" becomes "001".
                string tempValue = item.Trim('|');
                if (tempValue.Split('|').Count() > 1)
                {
                    tempValue = tempValue.Split('|')[0];
                }
                if (!string.IsNullOrEmpty(tempValue))
                {
                    tempValue = tempValue.Trim(' ');
                    // More than one item is rejected unless the field allows multiple selection.
                    // The message starts with an HTML line break so that it displays on its own
                    // line.
                    if (values.Count > 1 && !fieldDefine.AllowMultSelect)
                    {
                        throw new Exception(String.Format("<br />指标【{0} | {1}】不允许枚举多选", fieldDefine.ID, fieldDefine.Title));
                    }
                    //存在的时候
                    bool flag = true;
                    // Codes are matched first. A code that is a non-leaf node is rejected when the
                    // field forbids non-leaf references.
                    if (keyDic.ContainsKey(tempValue))
                    {
                        if (!fieldDefine.AllowNotLeafNodeRefer && isLeafDic.ContainsKey(tempValue) && !(bool)isLeafDic[tempValue])
                        {
                            throw new Exception(String.Format("<br />指标【{0} | {1}】不允许选择非叶子节点", fieldDefine.ID, fieldDefine.Title));
                        }
                        new_value = new_value + tempValue + ';';
                        flag = false;
                    }
                    else if (titleDic.ContainsKey(tempValue))
                    {
                        // When no code matches, the item is treated as a caption and replaced by
                        // the stored key of the row carrying that caption.
                        new_value = new_value + titleDic[tempValue] + ';';
                        flag = false;
                    }
                    if (flag)
                    {
                        // An item that matches neither a code nor a caption is kept as typed, but
                        // only if the field's AllowUndDeineCode flag is set. Otherwise an
                        // exception naming the value is thrown.
                        if (!fieldDefine.AllowUndDeineCode)
                        {
                            throw new Exception(string.Format("<br />指标【{0} | {1}】不允许自定义编码，当前值为【{2}】", fieldDefine.ID, fieldDefine.Title, tempValue));

                        }
                        new_value = new_value + tempValue + ';';
                    }
                }
            }
            // Accepted items are joined with semicolons. For example, input "001|A;Office" with
            // "Office" captioning key 002 gives "001;002".
            return new_value.TrimEnd(';');
        }

        /// <summary>
        /// 过滤单位
        /// </summary>
        public List<String> FilterWriteBackEntityKeys(IContext context, int taskId, string period, string dataArea,
               IList<string> entityKeys, out IList<string> filterUnits, out IList<string> filterEntitys, out Dictionary<string, List<string>> dicEntityKeys, out Dictionary<string, string> writeBackEntityInfo, out Dictionary<string, string> entitysInfo)
        {
            // Every out collection is created before any early return, so callers always receive
            // non-null collections, even for empty input.
            filterUnits = new List<string>();
            filterEntitys = new List<string>();
            dicEntityKeys = new Dictionary<string, List<string>>();
            writeBackEntityInfo = new Dictionary<string, string>();
            entitysInfo = new Dictionary<string, string>();

            if (entityKeys == null || entityKeys.Count == 0)
            {
                return new List<string>();
            }
            IFinalAccounts finalAccountsServer = FinalAccountsFactory.GetServiceForFinalAccounts();

            //过滤不是预算单位(一级单位)
            string modelCode = FinalAccountsHelper.GetAuditRoleForUser(Context.GetRolContext(context).UserID);

            // For users whose audit role code is JCDW the keys pass through unchanged. For
            // everyone else the service keeps only level-one budget units and reports the removed
            // ones through filterUnits.
            IList<string> accessEntitys = modelCode == "JCDW" ? entityKeys : finalAccountsServer.FilterLevelOneBudgetUnits(context, entityKeys, taskId, period, dataArea, ref filterUnits);

            //审核单位和实体过滤
            IList<string> unFilterEntityKeys = finalAccountsServer.FilterAuthorityEntitys(context, accessEntitys, taskId, period, dataArea, ref filterEntitys);
            // The authority filter then drops units the user cannot audit and reports them in
            // filterEntitys. If nothing survives, the method returns an empty list.
            if (unFilterEntityKeys == null || unFilterEntityKeys.Count == 0)
            {
                return new List<string>();
            }

            //准备过滤下级不合法的实体
            EntityViewDefine entityView = GetViewDefineByTask(context, taskId, false);
            //调用审核模块的解析实体树的接口
            IEntityQuery entityQuery = GetEnityQuery(context, taskId, period, string.Empty, entityView, string.Empty);

            // The unit tree of the task's non-periodic master view is read for every area, and it
            // is used to attach captions and descendants to the requested keys.
            using (IEntityTable entityTable = entityQuery.ExecuteReader(context) as IEntityTable)
            {

                // Walks the original keys, not the filtered ones. Every requested unit found in
                // the tree gets a caption in entitysInfo and a descendant list in dicEntityKeys.
                foreach (string entityKey in entityKeys)
                {
                    IDataRow dataRow = entityTable.FindByEntityKey(entityKey);

                    if (dataRow != null)
                    {
                        // writeBackEntityInfo receives only units that survived both filters,
                        // keyed by unit with the unit's caption. The key checks keep repeated keys
                        // from throwing on Add.
                        if (unFilterEntityKeys.Contains(entityKey) && !writeBackEntityInfo.ContainsKey(entityKey))
                        {
                            writeBackEntityInfo.Add(entityKey, dataRow.RowCaption);
                        }

                        if (!entitysInfo.ContainsKey(entityKey))
                        {
                            entitysInfo.Add(entityKey, dataRow.RowCaption);
                        }

                        if (!dicEntityKeys.ContainsKey(entityKey))
                        {
                            // Collects the keys of all descendant rows, not just direct children,
                            // and skips rows with an empty key.
                            IList<IDataRow> dataRows = entityTable.GetAllChildRows(entityKey);

                            List<string> childEntitys = new List<string>();

                            foreach (IDataRow childRow in dataRows)
                            {
                                if (!string.IsNullOrEmpty(childRow.EntityKeyData))
                                {
                                    childEntitys.Add(childRow.EntityKeyData);
                                }
                            }
                            dicEntityKeys.Add(entityKey, childEntitys);
                        }
                    }
                }
            }
            // The returned list holds the keys that passed both filters.
            return unFilterEntityKeys.ToList();
        }

        /// <summary>
        /// 获取已经回写的单位的主键信息
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string[] GetWriteBackEntityKeys(IContext context)
        {
            string[] entityKeys = new string[0];
            // Looks up the current user's latest check run and returns the keys of units recorded
            // with errors for it. When there is no error information at all, an empty array is
            // returned.
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(AppUtils.CurrentContext.Dao);
            Guid checkId = checkDataAccess.GetLatestCheckId(Context.GetRolContext(context).UserID);
            IEntityErrorManager entityErrorManager = checkDataAccess.GetEntityErrorInfo(new EntityErrorDetailQueryCondition(context.Dao.DatabaseType, checkId, null, -1, -1, true, true, true, false));
            if (entityErrorManager == null || entityErrorManager.EntityErrorInfo == null || entityErrorManager.EntityErrorInfo.Count == 0)
            {
                return entityKeys;
            }
            return entityErrorManager.EntityErrorInfo.Keys.ToArray();
        }

        /// <summary>
        /// 获取审批表所有单位的审批公式错误信息
        /// </summary>
        /// <returns>
        ///   单位错误公式信息数组：每个单位含 EntityKey、EntityTitle、ErrorFmlCount 及 ErrorFormulas（Code、OwnScheme、OwnForm、Expression）
        /// </returns>
        public string GetErrorFmlsInfo(IContext context, int taskId, string period, string dataArea, List<string> entityList, int schemeId)
        {
            // Returns an empty string when no entity list is given, when the scheme ID is zero, or
            // when no unit has error formulas.
            string errorInfoJson = string.Empty;
            if (entityList == null || schemeId.Equals(0))
            {
                return errorInfoJson;
            }
            //获取校验错误公式信息
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            IRunTimeViewCtlWithAuthority runtimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            IRunTimFormulaWithAuthority runTimeFml = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(context);
            List<int> disabledFmlSchemeIDs;
            // Maps each unit key to the formulas it failed under the scheme. The IDs of disabled
            // schemes are also returned but are not used in this method.
            IDictionary<string, List<FormulaDefine>> dicEntityErrorFormulas = checkDataAccess.GetVerifyErrorFormula(context, taskId, period, dataArea, entityList, schemeId, out disabledFmlSchemeIDs);
            if (dicEntityErrorFormulas == null ||
                dicEntityErrorFormulas.Count == 0)
            {
                return errorInfoJson;
            }

            //获取单位标题
            Dictionary<string, string> dicEntityTitle = GetEntityTitle(context, taskId, period, dataArea, entityList);

            int i = 0;
            // Units with no failed formulas are skipped. The counter i counts units already
            // written, so a comma is placed only between entries.
            foreach (KeyValuePair<string, List<FormulaDefine>> item in dicEntityErrorFormulas)
            {
                if (item.Value == null || item.Value.Count == 0)
                {
                    continue;
                }
                string entityTitle;
                // When a unit has no title in the current view, its key is shown in place of the
                // title.
                if (!dicEntityTitle.TryGetValue(item.Key, out entityTitle))
                {
                    entityTitle = item.Key;
                }
                if (i > 0)
                    errorInfoJson += ",";
                // Builds one unit entry with single-quoted names and values, for example
                // {'EntityKey':'A','EntityTitle':'Unit
                // A','ErrorFmlCount':'2','ErrorFormulas':[...]}.
                errorInfoJson = errorInfoJson + "{'EntityKey':'" + EscapeQuote(item.Key) + "','EntityTitle':'" + EscapeQuote(entityTitle) + "','ErrorFmlCount':'" + item.Value.Count + "','ErrorFormulas':[";
                int j = 0;
                foreach (FormulaDefine formula in item.Value)
                {
                    FormDefine form = runtimeView.QueryFormById(formula.FormID);
                    // A formula with no owning form is labelled as an inter-table formula.
                    // Otherwise the label is the form code in brackets followed by the form title.
                    string ownForm = form == null ? "表间公式" : "[" + form.Code + "]" + form.Title;
                    FormulaSchemeDefine fmlScheme = runTimeFml.QueryFormulaScheme(formula.SchemeID);
                    string ownScheme = fmlScheme != null ? fmlScheme.Title : formula.SchemeID.ToString();
                    if (j > 0)
                        errorInfoJson += ",";
                    // A formula without a code gets a fixed system-formula label, and the scheme
                    // title falls back to the scheme ID when the scheme is not found.
                    string code = string.IsNullOrEmpty(formula.Code) ? "[系统公式]" : formula.Code;
                    // The expression is HTML-decoded before escaping, so it appears in readable
                    // form inside the quoted value.
                    errorInfoJson = errorInfoJson + "{'Code':'" + EscapeQuote(code) + "','OwnScheme':'" + EscapeQuote(ownScheme) + "','OwnForm':'" + EscapeQuote(ownForm)  + "','Expression':'" + EscapeQuote(HttpUtility.HtmlDecode(formula.Expression)) + "'}";
                    j++;
                }
                errorInfoJson += "]}";
                i++;
            }
            // The unit entries are wrapped in square brackets to make an array.
            if (!string.IsNullOrEmpty(errorInfoJson))
            {
                return "[" + errorInfoJson + "]";
            }
            return string.Empty;
        }

        /// <summary>
        /// Escapes text for a single-quoted value. Backslashes are doubled first so the escapes
        /// added for quotes are not doubled again; for example, a'b\c becomes a\'b\\c. Null or
        /// empty text is returned as is.
        /// </summary>
        private static string EscapeQuote(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return text.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Maps each requested unit key to its caption, read from the task's non-periodic master
        /// view in the given area. Keys not found in the view are left out.
        /// </summary>
        private Dictionary<string, string> GetEntityTitle(IContext context, int taskId, string period, string dataArea, List<string> entityList)
        {
            Dictionary<string, string> dicEntityTitle = new Dictionary<string, string>();
            if (entityList == null || entityList.Count == 0)
            {
                return dicEntityTitle;
            }
            EntityViewDefine entityView = GetViewDefineByTask(context, taskId, false);

            IEntityQuery entityQuery = GetEnityQuery(context, taskId, period, dataArea, entityView, null);
            using (IEntityTable entityTable = entityQuery.ExecuteReader(context) as IEntityTable)
            {
                // An empty or missing unit table gives an empty map. Callers then show the keys in
                // place of titles.
                if (entityTable == null || entityTable.Count == 0)
                {
                    return dicEntityTitle;
                }

                foreach (string item in entityList)
                {
                    IDataRow dataRow = entityTable.FindByEntityKey(item);
                    if (dataRow == null)
                    {
                        continue;
                    }
                    if (!dicEntityTitle.ContainsKey(item))
                    {
                        dicEntityTitle.Add(item, dataRow.RowCaption);
                    }
                }
            }
            return dicEntityTitle;
        }

        /// <summary>
        /// 保存审核结果到审核记录表
        /// 
        /// 注意：调用此重载方法回执的审核结果的“模块来源”始终为传值为空。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="auditModel"></param>
        /// <param name="schemeId"></param>
        /// <param name="auditResultInfos"></param>
        public bool SaveAuditResult(IContext context, int taskId, string period, string areaCode,
                                    AuditModels auditModel, int schemeId, IList<AuditResultInfo> auditResultInfos)
        {
            // Empty input is treated as nothing to save and reports success before any argument is
            // checked.
            if (auditResultInfos == null || auditResultInfos.Count == 0)
                return true;

            if (context == null)
                throw new ArgumentNullException("context");

            if (taskId < 1)
                throw new ArgumentOutOfRangeException("taskId");

            if (string.IsNullOrEmpty(period))
                throw new ArgumentOutOfRangeException("period");

            IFinalAccounts finalAccountsServer = FinalAccountsFactory.GetServiceForFinalAccounts();
            // The scheme ID is passed with a null title, so the module-source text comes only from
            // the audit model.
            string invokeModel = finalAccountsServer.GetModeCodeForWriteBackModel(auditModel, taskId, schemeId, null);

            // A single result goes through the single-unit path. Several results go through the
            // batch path with scheme ID 0 and the model code already resolved here.
            if (auditResultInfos.Count == 1)
            {
                return SaveSingleAuditResult(context, taskId, period, areaCode, invokeModel, auditResultInfos[0]);
            }
            else
            {
                return SaveAuditResult(context, taskId, period, areaCode, invokeModel, 0, auditResultInfos);
            }
        }

        /// <summary>
        /// 保存审核结果到审核记录表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="auditModel">
        /// 审核模式：整表检查，公式审核，户数核对传值<see cref="AuditModels.IntegrityCheck"/> ，<see cref="AuditModels.BatchCheck"/>，<see cref="AuditModels.EntityCheckUp"/>。
        /// 自定义模块传值<see cref="AuditModels.ControlInvokeModel"/>。
        /// </param>
        /// <param name="queryModalTitle">自定义模式中，调用控件的窗口标题（“审核模式”显示调用方模块，当“模块来源”传值<see cref="AuditModels.ControlInvokeModel"/>且传值不为空时，回执审核结果的“模块来源”会显示此处传入的值。）</param>
        /// <param name="auditResultInfos"></param>
        public bool SaveAuditResult(IContext context, int taskId, string period, string areaCode, AuditModels auditModel, string queryModalTitle, IList<AuditResultInfo> auditResultInfos)
        {
            // Same checks and dispatch as the scheme-based overload. The only difference is that
            // the window title, not a scheme ID, is passed when the model code is resolved.
            if (auditResultInfos == null || auditResultInfos.Count == 0)
                return true;

            if (context == null)
                throw new ArgumentNullException("context");

            if (taskId < 1)
                throw new ArgumentOutOfRangeException("taskId");

            if (string.IsNullOrEmpty(period))
                throw new ArgumentOutOfRangeException("period");

            IFinalAccounts finalAccountsServer = FinalAccountsFactory.GetServiceForFinalAccounts();
            string invokeModel = finalAccountsServer.GetModeCodeForWriteBackModel(auditModel, taskId, 0, queryModalTitle);

            if (auditResultInfos.Count == 1)
            {
                return SaveSingleAuditResult(context, taskId, period, areaCode, invokeModel, auditResultInfos[0]);
            }
            else
            {
                return SaveAuditResult(context, taskId, period, areaCode, invokeModel, 0, auditResultInfos);
            }
        }

        /// <summary>
        /// Batch save. It filters the units, reads their existing rows, appends rows for the units
        /// that have none and writes each result's fields, then commits once and logs success.
        /// </summary>
        internal bool SaveAuditResult(IContext context, int taskId, string period, string areaCode, string invokeModel, int schemeId, IList<AuditResultInfo> auditResultInfos)
        {
            if (auditResultInfos == null || auditResultInfos.Count == 0)
                return true;

            if (context == null)
                throw new ArgumentNullException("context");

            if (taskId < 1)
                throw new ArgumentOutOfRangeException("taskId");

            if (string.IsNullOrEmpty(period))
                throw new ArgumentOutOfRangeException("period");

            //加入权限判断
            try
            {
                // Units the user may not write back are removed here. When none remain, an
                // ArgumentException explains why; its wording depends on whether the user takes
                // part in the audit workflow.
                List<string> filterEntitys = FilterWriteBackEntities(auditResultInfos, context, taskId, period, areaCode);
                if (filterEntitys == null || filterEntitys.Count == 0)
                {
                    string message = FinalAccountsHelper.IsAuditWorkFlowUser(Context.GetRolContext(context).UserID) ?
                                     "单位已被过滤,请检查单位是否为一级预算单位或者是否已经审核完成！" : "请确认是否有权限回写当前单位！";

                    throw new ArgumentException(message);
                }

                FieldDefine entityField;
                List<FieldDefine> fieldDefines = new List<FieldDefine>();
                Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();
                // Defaults are requested, so the query also holds fields that have default values.
                // These are used to fill rows that are appended below.
                IDataQuery dataQuery = GetDataQuery(context, taskId, period, areaCode, filterEntitys, invokeModel, true, out entityField, ref fieldDefines, ref captionLookupColumn);
                Dictionary<string, FieldDefine> writeBackFields = GetWriteBackFields(context, invokeModel);

                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                string fieldDemName = simpleAccess.GetFieldDimensionName(entityField);
                using (IDataTable dTable = dataQuery.ExecuteQuery(context))
                {
                    if (dTable == null)
                    {
                        return false;
                    }

                    // Existing rows are indexed by their entity key. Default values are computed
                    // only when some filtered unit has no row. For example, three units with two
                    // rows trigger the lookup.
                    Dictionary<string, IDataRow> dicEntityKeyDataRow = GetEntityDataRows(dTable, entityField);
                    IDictionary<int, string> tableFieldDefaultValues = null;
                    if (dicEntityKeyDataRow.Count != filterEntitys.Count)
                    {
                        tableFieldDefaultValues = GetFieldsDefaultValue(dataQuery, context, fieldDefines);
                    }

                    foreach (AuditResultInfo resultInfo in auditResultInfos)
                    {
                        // Results for units removed by the filter are skipped silently.
                        if (filterEntitys.Contains(resultInfo.EntityKey))
                        {
                            string entityKey = resultInfo.EntityKey;
                            bool isBlankRow = false;
                            IDataRow dataRow;
                            if (!dicEntityKeyDataRow.TryGetValue(entityKey, out dataRow))
                            {
                                isBlankRow = true;
                                DimValueSet masterKeys = new DimValueSet(dTable.RowDimensions);
                                masterKeys.ParseString(entityKey);
                                // A missing row is appended with master keys parsed from the
                                // entity key, and the entity dimension is then set explicitly to
                                // that key.
                                masterKeys[fieldDemName] = entityKey;
                                dataRow = dTable.AppendRow(masterKeys);
                            }
                            // The row is marked modifiable before writing, and columns the table
                            // reports as read-only are skipped.
                            dataRow.ModifyAuthority(true, true);
                            foreach (FieldDefine fieldDefine in fieldDefines)
                            {
                                int columnIndex = dTable.FieldsInfo.IndexOf(fieldDefine);
                                bool canWrite = dTable.FieldsInfo.GetCanWrite(columnIndex, false);
                                if (!canWrite)
                                {
                                    continue;
                                }
                                string value = string.Empty;
                                // The value of a write-back field is picked by the ending of its
                                // title. A write-back field whose title ends in none of the three
                                // suffixes keeps an empty string.
                                bool isWriteBackField = writeBackFields.ContainsValue(fieldDefine);
                                if (isWriteBackField)
                                {
                                    // An empty auditor falls back to the current user's title. The
                                    // audit result is written as the numeric value of its enum.
                                    if (fieldDefine.Title.EndsWith("审核人"))
                                        value = string.IsNullOrEmpty(resultInfo.Auditor) ? Context.GetRolContext(context).UserTitle : resultInfo.Auditor;
                                    if (fieldDefine.Title.EndsWith("审核结果"))
                                        value = ((int)resultInfo.AuditResult).ToString();
                                    if (fieldDefine.Title.EndsWith("详细信息"))
                                        value = resultInfo.AuditDetail;
                                }

                                // On a new row, a field that is not a write-back field takes its
                                // default, and a field without a default is left untouched.
                                if (isBlankRow && tableFieldDefaultValues != null && !isWriteBackField)
                                {
                                    string defValue;
                                    tableFieldDefaultValues.TryGetValue(fieldDefine.ID, out defValue);
                                    if (string.IsNullOrEmpty(defValue))
                                        continue;
                                    else
                                        value = defValue;
                                }
                                // On an existing row, only write-back fields are changed, so the
                                // other columns keep their stored values.
                                if (!isBlankRow && !isWriteBackField)
                                    continue;
                                // Reference fields are converted to keys through GetEnumValue and
                                // are skipped when empty. A plain field is written even when the
                                // value is empty, which clears it.
                                if (fieldDefine.ReferField != 0)
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        string new_value = GetEnumValue(context, fieldDefine, value);
                                        dataRow.SetAsString(fieldDefine, new_value);
                                    }
                                }
                                else
                                {
                                    dataRow.SetAsString(fieldDefine, value);
                                }

                            }
                            // Each row is validated after it is filled, and all rows are committed
                            // together at the end.
                            dataRow.ValidateAll();
                        }
                    }
                    dTable.CommitChanges(true);
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.INFO, "审核记录表回写成功", string.Empty, Context.GetRolContext(context).UserID, "审核记录表回写",
                        taskId, areaCode));

                }
                return true;
            }
            catch (ArgumentException)
            {
                // Argument errors, including the filter messages above, are rethrown without being
                // logged. Any other exception is marked on the context, logged with its stack
                // trace and rethrown.
                throw;
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EXCEPTION, "审核记录表回写失败", "错误信息：" + ex.Message + "\r\n" + "错误堆栈：" + ex.StackTrace,
                                              Context.GetRolContext(context).UserID, "审核记录表回写", taskId, areaCode));
                throw;
            }
        }

        /// <summary>
        /// 回写单个单位的审核结果
        /// </summary>
        internal bool SaveSingleAuditResult(IContext context, int taskId, string period, string areaCode, string invokeModel, AuditResultInfo auditResultInfo)
        {
            // Single-unit save. It runs the same filter, and throws unless this unit survives.
            List<AuditResultInfo> resultInfos = new List<AuditResultInfo>() { auditResultInfo };
            List<string> filterEntitys = FilterWriteBackEntities(resultInfos, context, taskId, period, areaCode);
            if (filterEntitys == null || !filterEntitys.Contains(auditResultInfo.EntityKey))
            {
                string message = FinalAccountsHelper.IsAuditWorkFlowUser(Context.GetRolContext(context).UserID) ?
                                 "单位已被过滤,请检查单位是否为一级预算单位或者是否已经审核完成！" : "请确认是否有权限回写当前单位！";

                throw new ArgumentException(message);
            }

            FieldDefine entityField;
            List<FieldDefine> filterFieldDefines = new List<FieldDefine>();
            Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();
            // This first query holds only fields equal to the entity field or found among the
            // write-back fields, because defaults are not requested yet.
            IDataQuery dataQuery = GetDataQuery(context, taskId, period, areaCode, filterEntitys, invokeModel, false, out entityField, ref filterFieldDefines, ref captionLookupColumn);

            Dictionary<string, FieldDefine> writeBackFields = GetWriteBackFields(context, invokeModel);

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            string fieldDemName = simpleAccess.GetFieldDimensionName(entityField);
            // The table is not inside a using block. It is disposed explicitly after the commit
            // and in the catch block.
            IDataTable dTable = dataQuery.ExecuteQuery(context);
            if (dTable == null)
            {
                return false;
            }
            try
            {
                // An empty result means the unit has no row yet. Only then are defaults read, from
                // the field list as it stands before the query is widened.
                bool isBlankTable = dTable.Count == 0;
                IDictionary<int, string> tableFieldDefaultValues = null;

                if (isBlankTable)
                {
                    tableFieldDefaultValues = GetFieldsDefaultValue(dataQuery, context, filterFieldDefines);

                    string storeTable = FinalAccountsParasHelper.GetInstace().AuditTableInfos["SHJLB"];

                    // The same query is widened to include fields with defaults, which refills the
                    // field list, and it is then run again so the new row has every column.
                    AddFieldToDataQuery(dataQuery, context, taskId, invokeModel, true, storeTable, entityField, ref filterFieldDefines, ref captionLookupColumn);

                    dTable = dataQuery.ExecuteQuery(context);
                }

                string entityKey = auditResultInfo.EntityKey;
                IDataRow dataRow;
                if (isBlankTable)
                {
                    DimValueSet masterKeys = new DimValueSet(dTable.RowDimensions);
                    masterKeys.ParseString(entityKey);
                    masterKeys[fieldDemName] = entityKey;
                    dataRow = dTable.AppendRow(masterKeys);
                }
                else
                {
                    // The query is filtered to this one unit, so an existing row is taken to be
                    // the first row.
                    dataRow = dTable[0];
                }
                dataRow.ModifyAuthority(true, true);
                foreach (FieldDefine fieldDefine in filterFieldDefines)
                {
                    int columnIndex = dTable.FieldsInfo.IndexOf(fieldDefine);
                    bool canWrite = dTable.FieldsInfo.GetCanWrite(columnIndex, false);
                    if (!canWrite)
                    {
                        continue;
                    }
                    // Values are chosen as in the batch path. On an existing row no field is
                    // skipped for not being a write-back field, because the field list there holds
                    // no other fields.
                    string value = string.Empty;
                    bool isWriteBackField = writeBackFields.ContainsValue(fieldDefine);
                    if (isWriteBackField)
                    {
                        if (fieldDefine.Title.EndsWith("审核人"))
                            value = string.IsNullOrEmpty(auditResultInfo.Auditor) ? Context.GetRolContext(context).UserTitle : auditResultInfo.Auditor;
                        if (fieldDefine.Title.EndsWith("审核结果"))
                            value = ((int)auditResultInfo.AuditResult).ToString();
                        if (fieldDefine.Title.EndsWith("详细信息"))
                            value = auditResultInfo.AuditDetail;
                    }

                    // On a new row, non-write-back fields take the defaults captured earlier, and
                    // fields without one are left untouched.
                    if (isBlankTable && tableFieldDefaultValues != null && !isWriteBackField)
                    {
                        string defValue;
                        tableFieldDefaultValues.TryGetValue(fieldDefine.ID, out defValue);
                        if (string.IsNullOrEmpty(defValue))
                            continue;
                        else
                            value = defValue;
                    }

                    if (fieldDefine.ReferField != 0)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            string new_value = GetEnumValue(context, fieldDefine, value);
                            dataRow.SetAsString(fieldDefine, new_value);
                        }
                    }
                    else
                    {
                        dataRow.SetAsString(fieldDefine, value);
                    }
                }
                dataRow.ValidateAll();
                dTable.CommitChanges(true);
                // The table is disposed after the commit and before the success log entry.
                dTable.Dispose();
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.INFO, "审核记录表回写成功", string.Empty, Context.GetRolContext(context).UserID, "审核记录表回写",
                    taskId, areaCode));
                return true;
            }
            catch (Exception)
            {
                // The table is disposed on failure too, and the original exception is rethrown
                // without being logged.
                dTable.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 获取过滤后的单位标识符
        /// </summary>
        private List<string> FilterWriteBackEntities(IEnumerable<AuditResultInfo> auditResultInfos, IContext context, int taskId, string period, string areaCode)
        {
            // Collects the distinct unit keys in first-seen order, runs them through
            // FilterWriteBackEntityKeys, and returns only the keys that survive. The other outputs
            // of that call are discarded.
            if (auditResultInfos == null)
                return null;
            List<string> entityKeys = new List<string>();
            foreach (AuditResultInfo resultInfo in auditResultInfos)
            {
                if (!entityKeys.Contains(resultInfo.EntityKey))
                {
                    entityKeys.Add(resultInfo.EntityKey);
                }
            }

            IList<string> unFilterEntityKeys;
            IList<string> filterUnitKeys;
            Dictionary<string, List<string>> dicEntityKeysAndSub;
            Dictionary<string, string> writeBackEntityInfo, allEntityInfo;
            List<string> filterEntitys = FilterWriteBackEntityKeys(context, taskId, period,
                         areaCode, entityKeys, out unFilterEntityKeys, out filterUnitKeys,
                         out dicEntityKeysAndSub, out writeBackEntityInfo, out allEntityInfo);

            return filterEntitys;
        }

        /// <summary>
        /// Indexes rows by the string value of the entity field. When several rows share a key,
        /// only the first is kept. A null or empty table gives an empty map.
        /// </summary>
        internal static Dictionary<string, IDataRow> GetEntityDataRows(IDataTable dTable, FieldDefine entityField)
        {
            Dictionary<string, IDataRow> dicEntityKeyDataRow = new Dictionary<string, IDataRow>();
            if (dTable == null || dTable.Count < 1)
            {
                return dicEntityKeyDataRow;
            }
            for (int i = 0; i < dTable.Count; i++)
            {
                string entityKey = dTable[i].GetAsString(entityField);
                if (!dicEntityKeyDataRow.ContainsKey(entityKey))
                {
                    dicEntityKeyDataRow.Add(entityKey, dTable[i]);
                }
            }
            return dicEntityKeyDataRow;
        }
    }
}

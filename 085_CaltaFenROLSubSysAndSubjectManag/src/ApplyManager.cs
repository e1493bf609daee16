/*
 * Pushes subsystem and subject settings into report form data for a unit and all of its child
 * units, and keeps a per-period apply-state table in step with stored data. Each public call first
 * stores its apply code and period in instance fields. The private properties parse the
 * dash-separated apply code to find the task, the form and the configured fields. The entity
 * helpers pick the unit rows whose filter-expression column equals the code's first part, plus
 * their child rows, and GetMasterKeys turns each row into master keys for a data query.
 * GetDataQuery records column indexes in _fieldDefineIndex, which UpdateFormData and
 * UpdateFieldData read to check write rights, so a query must be built just before it is written.
 * InitApplyState rebuilds apply states from stored data, and ApplyAllItem then applies every
 * subsystem for twelve periods of a year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using com.miletra.authority;
using com.miletra.expression.common;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class ApplyManager
    {
        /// <summary>
        /// Set by each public method from its applyCode argument and read by the properties below.
        /// It is dash-separated: part 0 is an entity code, part 1 a task code, part 2 a form code,
        /// and part 3 (used by the subject methods) a table-and-field link such as TB[FD].
        /// </summary>
        private string _applyCode;
        /// <summary>
        /// Period string of the current public call, which GetMasterKeys places into the period
        /// entity view's master dimension.
        /// </summary>
        private string _period;
        /// <summary>
        /// Column index of the configured filter expression added in GetEntityQuery; GetEntityRows
        /// compares this column with the entity code.
        /// </summary>
        private int _expressionIndex;
        /// <summary>
        /// Maps a query column index to a field ID for the most recent GetDataQuery call; the
        /// update methods search it by field ID to find the column whose write right they check.
        /// </summary>
        private Dictionary<int, int> _fieldDefineIndex = new Dictionary<int, int>();
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Backing value for DWResKey, shared by all instances; an empty string means it has not
        /// been computed yet.
        /// </summary>
        private static string _dwResKey = string.Empty;

        public ApplyManager()
        {
        }



        /// <summary>
        /// Resolves the task from part 1 of the apply code on every read; nothing is cached, so
        /// each access queries the view controller again.
        /// </summary>
        private TaskDefine TaskDefine
        {
            get
            {
                var taskCode = _applyCode.Split('-')[1];
                return _runTimeViewController.QueryTaskDefineByCode(taskCode);
            }
        }

        /// <summary>
        /// Looks up the form by part 2 of the apply code within the current task; because it reads
        /// TaskDefine, each access also queries the task again.
        /// </summary>
        private FormDefine FormDefine
        {
            get
            {
                return _runTimeViewController.QueryFormByCodeInTask(TaskDefine.ID, _applyCode.Split('-')[2]);
            }
        }

        /// <summary>
        /// True when the form's code is in the comma-separated list configured for the task's
        /// TaskSign; for example, a value of F1,F2 with form F2 gives true.
        /// </summary>
        private bool HasBusinessMode
        {
            get
            {
                var configureManager = new ConfigureManager();
                var businessModeForms = configureManager.GetBusinessModeForms();
                return businessModeForms[TaskDefine.TaskSign].Split(',').Contains(FormDefine.Code);
            }
        }

        /// <summary>
        /// Reads the apply-field entry for the task code, a string split on '|' whose first part is
        /// the subsystem field code, and resolves that field in the current form. It throws when
        /// the configuration or entry is null or the field is not found, so it never returns null.
        /// </summary>
        private FieldDefine SubSystemField
        {
            get
            {
                var configureManager = new ConfigureManager();
                var applyFields = configureManager.GetApplyField();
                var taskCode = _applyCode.Split('-')[1];
                if (applyFields == null || applyFields[taskCode] == null)
                    throw new Exception("未找到应用时子系统及过滤对应的指标！");
                var subSystemCode = applyFields[taskCode].Split('|')[0];
                var commonMethod = new CommonMethod();
                var @field = commonMethod.GetFieldDefineInForm(FormDefine.ID, subSystemCode);
                if (@field == null)
                    throw new Exception("未找到应用时子系统对应的指标！");
                return @field;
            }
        }

        /// <summary>
        /// Field that the subsystem field refers to, used by the public methods as the name of an
        /// extra master dimension. SubSystemField throws instead of returning null, so this always
        /// queries the referred field; each read resolves SubSystemField twice.
        /// </summary>
        private FieldDefine SubSysRefField
        {
            get
            {
                if (SubSystemField != null)
                    return _dataDefinitionsRuntimeController.QueryFieldDefine(SubSystemField.ReferField);
                return null;
            }
        }

        /// <summary>
        /// Same lookup as SubSystemField but takes the second '|' part; for example, an entry S|B|F
        /// gives B.
        /// </summary>
        private FieldDefine BusinessModeField
        {
            get
            {
                var configureManager = new ConfigureManager();
                var applyFields = configureManager.GetApplyField();
                var taskCode = _applyCode.Split('-')[1];
                if (applyFields == null || applyFields[taskCode] == null)
                    throw new Exception("未找到应用时子系统及过滤对应的指标！");
                var businessModeCode = applyFields[taskCode].Split('|')[1];
                var commonMethod = new CommonMethod();
                var @field = commonMethod.GetFieldDefineInForm(FormDefine.ID, businessModeCode);
                if (@field == null)
                    throw new Exception("未找到应用时业务模式对应的指标！");
                return @field;
            }
        }

        /// <summary>
        /// Takes the third '|' part of the same entry, so S|B|F gives F. ApplySubSystem writes 0
        /// into this field and UnapplySubSystem writes 1.
        /// </summary>
        private FieldDefine FilterField
        {
            get
            {
                var configureManager = new ConfigureManager();
                var applyFields = configureManager.GetApplyField();
                var taskCode = _applyCode.Split('-')[1];
                if (applyFields == null || applyFields[taskCode] == null)
                    throw new Exception("未找到应用时子系统及过滤对应的指标！");
                var filterCode = applyFields[taskCode].Split('|')[2];
                var commonMethod = new CommonMethod();
                var @field = commonMethod.GetFieldDefineInForm(FormDefine.ID, filterCode);
                if (@field == null)
                    throw new Exception("未找到应用时过滤对应的指标！");
                return @field;
            }
        }

        private IDataQuery GetDataQuery(IContext context, NameValueSet masterKeys, IList<FieldDefine> fieldDefines, string filterExp)
        {
            // Reset on each call so indexes from an earlier query never mix with this one; the
            // update methods rely on this map matching the query they are given.
            _fieldDefineIndex = new Dictionary<int, int>();
            var dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
            dataQuery.DefaultTaskId = TaskDefine.ID;
            dataQuery.DataAreaCode = string.Empty;
            dataQuery.MasterKeys = masterKeys;
            if (fieldDefines != null)
            {
                foreach (var fieldDefine in fieldDefines)
                {
                    var index = dataQuery.AddColumn(fieldDefine);
                    // If a field is listed twice, only its first column index is kept.
                    if (!_fieldDefineIndex.Values.Contains(fieldDefine.ID))
                        _fieldDefineIndex.Add(index, fieldDefine.ID);
                }
            }
            if (!String.IsNullOrEmpty(filterExp))
            {
                dataQuery.RowFilter = filterExp;
            }
            return dataQuery;
        }

        /// <summary>
        /// Builds an entity query over the task's unit entity view with authority row filtering
        /// turned off, the configured filter expression as an extra column, and every field of the
        /// view's table as a column; it throws when the table's fields can't be read.
        /// </summary>
        private IEntityQuery GetEntityQuery(IContext context, string filterExp)
        {
            var entityManager = new EntityManager();
            var entityViewDefine = entityManager.GetUnitEntityView(context, TaskDefine);
            var entityQuery = entityManager.GetEntityQuery(context, entityViewDefine);
            entityQuery.FilterRowByAuthority = false;
            // The returned index is stored for GetEntityRows, which matches unit rows on this
            // column.
            _expressionIndex = entityQuery.AddExpressionColumn(new ConfigureManager().GetDWDMFilterExp());
            var fields = _dataDefinitionsRuntimeController.GetAllFieldsInTable(entityViewDefine.TableID);
            if (fields == null)
                throw new Exception("获取存储表中的指标时出错！");
            foreach (var fieldDefine in fields)
            {
                entityQuery.AddColumn(fieldDefine);
            }
            if (!String.IsNullOrEmpty(filterExp))
            {
                entityQuery.RowFilter = filterExp;
            }
            return entityQuery;
        }
        /// <summary>
        /// Entity table that GetEntityTable keeps for the life of the instance.
        /// </summary>
        private IEntityTable _entityTable;
        /// <summary>
        /// Runs the query only when nothing is cached yet, so every later call on this instance
        /// gets the first result, whatever query is passed in.
        /// </summary>
        private IEntityTable GetEntityTable(IContext context, IEntityQuery entityQuery)
        {
            if (_entityTable == null)
            {
                _entityTable = entityQuery.ExecuteReader(context);
            }
            return _entityTable;
        }
        /// <summary>
        /// Builds master keys: the unit dimension gets the entity key, and the period entity view's
        /// dimension gets _period. Each extra dimension is then copied in, replacing any value
        /// already set under the same name. The result is a NameValueSet, which callers cast back.
        /// </summary>
        private INameValueProvider GetMasterKeys(IContext context, string entityKeyData, Dictionary<string, string> dimensions)
        {
            var entityManager = new EntityManager();
            var entityViewDefine = entityManager.GetUnitEntityView(context, TaskDefine);
            var perEntityViewDefine = entityManager.GetPeriodEntityView(context, TaskDefine);
            var simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            var unitDimName = simpleAccess.GetMasterDimensionName(entityViewDefine.ID);
            var dwDimName = simpleAccess.GetMasterDimensionName(perEntityViewDefine.ID);
            var masterKeys = new NameValueSet();
            masterKeys[unitDimName] = entityKeyData;
            masterKeys[dwDimName] = _period;
            if (dimensions != null)
            {
                foreach (var dimension in dimensions)
                {
                    masterKeys[dimension.Key] = dimension.Value;
                }
            }
            return masterKeys;
        }

        /// <summary>
        /// Parses part 3 of the code, so TB[FD] gives table TB and field FD. It returns the first
        /// data link of that field in the task that is also among the form's links, or null when
        /// there is none.
        /// </summary>
        private DataLinkDefine GetDataLinkByCode(string subjectCode)
        {
            var linkCode = subjectCode.Split('-')[3];
            var tableCode = linkCode.Split('[');
            var tableDefine = _dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode[0]);
            var fieldCode = tableCode[1].Split(']')[0];
            var fieldDefine = _dataDefinitionsRuntimeController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
            var dataLinkCache = _runTimeViewController.GetDataLinkByField(new List<FieldDefine>() { fieldDefine }, TaskDefine.ID);
            var formDataLinks = _runTimeViewController.GetAllLinksInForm(FormDefine.ID);
            foreach (var dataLinkDefine in dataLinkCache[fieldDefine.ID])
            {
                foreach (var formDataLink in formDataLinks)
                {
                    if (formDataLink.ID == dataLinkDefine.ID)
                        return dataLinkDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the rows whose expression column, read as a string, equals entityCode, then
        /// returns each match followed by all of its child rows. If nothing matches, the list is
        /// empty.
        /// </summary>
        private ICollection<IDataRow> GetEntityRows(IEntityTable entityTable, string entityCode)
        {
            var dataRows = new List<IDataRow>();
            var currentRows = new List<IDataRow>();
            var dataRowCollection = entityTable.GetAllRows();
            foreach (var dataRow in dataRowCollection)
            {
                if (dataRow.GetAsString(_expressionIndex).Equals(entityCode))
                    currentRows.Add(dataRow);
            }
            foreach (var dataRow in currentRows)
            {
                dataRows.Add(dataRow);
                dataRows.AddRange(entityTable.GetAllChildRows(dataRow.EntityKeyData));
            }
            return dataRows;
        }

        /// <summary>
        /// Saves the current sys_fields and DW authority tickets and installs a fresh
        /// AuthorityTicketImpl for both. The returned two-element array, with sys_fields first,
        /// must be passed to ClearCanAct to put the originals back.
        /// </summary>
        private static Object GetSuperRolContext(IContext context)
        {
            var resourceAuthentication = context.GetRolContext().GetAuthorityTicket("sys_fields");
            var dwAuthentication = context.GetRolContext().GetAuthorityTicket(DWResKey);
            context.GetRolContext().SetAuthorityTicket("sys_fields", new AuthorityTicketImpl());
            context.GetRolContext().SetAuthorityTicket(DWResKey, new AuthorityTicketImpl());
            return new Object[] { resourceAuthentication, dwAuthentication };
        }

        /// <summary>
        /// Restores the tickets saved by GetSuperRolContext; the argument must be the array that
        /// method returned, or the casts fail.
        /// </summary>
        private static void ClearCanAct(IContext context, Object currentresKey)
        {
            context.GetRolContext().SetAuthorityTicket("sys_fields", (AuthorityTicket)((object[])currentresKey)[0]);
            context.GetRolContext().SetAuthorityTicket(DWResKey, (AuthorityTicket)((object[])currentresKey)[1]);
        }

        /// <summary>
        /// Computed once per process from the default entity view of the table with code DW, as et_
        /// followed by that view's ID; for example, view ID 12 gives et_12.
        /// </summary>
        private static String DWResKey
        {
            get
            {
                if (string.IsNullOrEmpty(_dwResKey))
                {
                    var viewManager = DataDefinitionsManagerFactory.NewInstance();
                    var taskController = viewManager.GetRuntimeController();
                    var tableDefine = taskController.QueryTableDefineByCode("DW");
                    var entityViewController = viewManager.GetEntityViewRuntimeController();
                    var defaultEntityViewByTable = entityViewController.GetDefaultEntityViewByTable(tableDefine.ID);
                    _dwResKey = "et_" + defaultEntityViewByTable.ID;
                }
                return _dwResKey;
            }
        }

        /// <summary>
        /// Returns the entity keys of unit rows that match the filter configured for the task's
        /// TaskSign, without authority filtering. It returns an empty list when the task has no
        /// configured filter.
        /// </summary>
        private IList<string> GetProvEntityKeys(IContext context, TaskDefine taskDefine)
        {
            var provEntityKeys = new List<string>();
            var dicFilterExps = new ConfigureManager().GetProvFilterExps();
            if (!dicFilterExps.ContainsKey(taskDefine.TaskSign))
            {
                return provEntityKeys;
            }
            var entityManager = new EntityManager();
            var entityViewDefine = entityManager.GetUnitEntityView(context, taskDefine);
            var entityQuery = entityManager.GetEntityQuery(context, entityViewDefine);
            entityQuery.FilterRowByAuthority = false;
            entityQuery.RowFilter = dicFilterExps[taskDefine.TaskSign];
            using (var entityTable = entityQuery.ExecuteReader(context))
            {
                var dataRows = entityTable.GetAllRows();
                foreach (var dataRow in dataRows)
                {
                    provEntityKeys.Add(dataRow.EntityKeyData);
                }
                return provEntityKeys;
            }
        }

        /// <summary>
        /// Writes fieldValue into the query's rows according to operateType, then commits. Add
        /// inserts one row, Edit adds one modified row per existing row, and Delete marks every
        /// existing row as deleted. Each field's column is found in _fieldDefineIndex, so dataQuery
        /// must come from the last GetDataQuery call, and fieldValue needs an entry for every
        /// written field. Early returns inside the switch skip CommitChanges, so an Edit or Delete
        /// with no rows writes nothing.
        /// </summary>
        private void UpdateFormData(IContext context, IDataQuery dataQuery, IList<FieldDefine> fieldDefines, Dictionary<int, string> fieldValue, CommonMethod.OperateType operateType)
        {
            using (var dataUpdator = dataQuery.OpenForUpdate(context))
            {
                // Without an updater nothing can be written, so the method returns.
                if (dataUpdator == null)
                    return;
                switch (operateType)
                {
                    case CommonMethod.OperateType.Add:
                        // Tickets are raised for the write and restored in finally, even if
                        // setting a value throws.
                        var addData = GetSuperRolContext(context);
                        try
                        {
                        var insetedRow = dataUpdator.AddInsertedRow();
                        foreach (var fieldDefine in fieldDefines)
                        {
                            // Stays 0 when no recorded column holds this field.
                            var fieldIndex = 0;
                            foreach (var dataRef in _fieldDefineIndex)
                            {
                                if (dataRef.Value == fieldDefine.ID)
                                {
                                    fieldIndex = dataRef.Key;
                                    break;
                                }
                            }
                            // Fields whose column is not writable are skipped and keep no value.
                            var canWrite = dataUpdator.FieldsInfo.GetCanWrite(fieldIndex, true);
                            if (canWrite)
                            {
                                var value = fieldValue[fieldDefine.ID];
                                insetedRow.SetAsString(fieldDefine, value);
                            }
                        }
                        insetedRow.ValidateAll();
                        }
                        finally
                        {
                        ClearCanAct(context, addData);
                        }
                        break;
                    case CommonMethod.OperateType.Edit:
                        using (var dataTable = dataQuery.ExecuteReader(context))
                        {
                            // Returning here leaves both using blocks without committing.
                            if (dataTable.Count < 1)
                                return;
                            var editData = GetSuperRolContext(context);
                            try
                            {
                            for (var rowIndex = 0; rowIndex < dataTable.Count; rowIndex++)
                            {
                                // Keyed by each existing row's RowKeys, so the change targets that
                                // row instead of inserting a new one.
                                var editRow = dataUpdator.AddModifiedRow(dataTable[rowIndex].RowKeys);
                                foreach (var fieldDefine in fieldDefines)
                                {
                                    var fieldIndex = 0;
                                    foreach (var dataRef in _fieldDefineIndex)
                                    {
                                        if (dataRef.Value == fieldDefine.ID)
                                        {
                                            fieldIndex = dataRef.Key;
                                            break;
                                        }
                                    }
                                    var canWrite = dataUpdator.FieldsInfo.GetCanWrite(fieldIndex, true);
                                    if (canWrite)
                                    {
                                        var value = fieldValue[fieldDefine.ID];
                                        editRow.SetAsString(fieldDefine, value);
                                    }
                                }
                                editRow.ValidateAll();
                            }
                            }
                            finally
                            {
                            ClearCanAct(context, editData);
                            }
                        }
                        break;
                    case CommonMethod.OperateType.Delete:
                        using (var dataTable = dataQuery.ExecuteReader(context))
                        {
                            if (dataTable.Count < 1)
                                return;
                            var delData = GetSuperRolContext(context);
                            for (var rowIndex = 0; rowIndex < dataTable.Count; rowIndex++)
                            {
                                // Every row the query returns is marked for deletion; callers
                                // narrow it with the subsystem row filter.
                                dataUpdator.AddDeletedRow(dataTable[rowIndex].RowKeys);
                            }
                            ClearCanAct(context, delData);
                        }
                        break;
                }
                // Reached only when no case returned early.
                dataUpdator.CommitChanges();
            }
        }

        /// <summary>
        /// Writes values through an editable query table instead of an updater. When the query
        /// returns no rows, it appends one row keyed by the table's row dimensions, so a unit with
        /// no data still gets the values. It then sets each writable field on every row. Like
        /// UpdateFormData, it reads column indexes from _fieldDefineIndex.
        /// </summary>
        private void UpdateFieldData(IContext context, IDataQuery dataQuery, IList<FieldDefine> fieldDefines, Dictionary<int, string> fieldValue)
        {
            using (var dataTable = dataQuery.ExecuteQuery(context))
            {
                if (dataTable == null)
                    return;
                var updData = GetSuperRolContext(context);
                try
                {
                if (dataTable.Count < 1)
                {
                    // The new row takes the table's row dimensions, which come from the master
                    // keys of the query.
                    dataTable.AppendRow(new DimValueSet(dataTable.RowDimensions));
                }
                for (var rowIndex = 0; rowIndex < dataTable.Count; rowIndex++)
                {
                    foreach (var fieldDefine in fieldDefines)
                    {
                        var fieldIndex = 0;
                        foreach (var dataRef in _fieldDefineIndex)
                        {
                            if (dataRef.Value == fieldDefine.ID)
                            {
                                fieldIndex = dataRef.Key;
                                break;
                            }
                        }
                        var canWrite = dataTable[rowIndex].FieldsInfo.GetCanWrite(fieldIndex, false);
                        if (canWrite)
                        {
                            var value = fieldValue[fieldDefine.ID];
                            dataTable[rowIndex].SetAsString(fieldDefine, value);
                        }
                    }
                }
                }
                finally
                {
                ClearCanAct(context, updData);
                }
                // The commit runs after ClearCanAct has restored the original tickets.
                dataTable.CommitChanges(true);
            }
        }

        /// <summary>
        /// 应用子系统
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool ApplySubSystem(IContext context, string applyCode, string period)
        {
            // Stored first, because every property used below parses these fields.
            _applyCode = applyCode;
            _period = period;
            ISubSystemManager subSystemManager = new SubSystemManager(context);
            var subSystemDefine = subSystemManager.QuerySubSystem(applyCode);
            // An unknown subsystem returns false before any data is touched.
            if (subSystemDefine == null)
                return false;
            // Row filter selecting rows whose subsystem field holds the apply code; for example,
            // table T, field C and code X give T[C]="X".
            var filterExp = SubSystemField.TableName + "[" + SubSystemField.Code + "]=\"" + applyCode + "\"";
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            // Each matching unit and each of its child units is written under its own master keys.
            foreach (var dataRow in GetEntityRows(entityTable, applyCode.Split('-')[0]))
            {
                // The field that the subsystem field refers to becomes an extra master dimension,
                // set to the apply code.
                var masterKeys = GetMasterKeys(context, dataRow.EntityKeyData, new Dictionary<string, string>() { { SubSysRefField.Code, applyCode } });
                var fieldDefines = new List<FieldDefine>() { FilterField };
                var valueDefines = new Dictionary<int, string>();
                // 0 marks the subsystem as applied for this unit; UnapplySubSystem writes 1.
                valueDefines.Add(FilterField.ID, "0");
                if (HasBusinessMode)
                {
                    fieldDefines.Add(BusinessModeField);
                    // The business mode is written only for forms listed in the task's
                    // business-mode configuration.
                    valueDefines.Add(BusinessModeField.ID, subSystemDefine.BusinessMode.ToString());
                }
                // Built after fieldDefines is final, so _fieldDefineIndex covers every field
                // written below.
                var dataQuery = GetDataQuery(context, (NameValueSet)masterKeys, fieldDefines, filterExp);
                bool hasNoRows;
                // A separate read decides whether to insert or edit; the reader is disposed before
                // UpdateFormData opens its own.
                using (var dataTable = dataQuery.ExecuteReader(context))
                {
                    hasNoRows = dataTable == null || dataTable.Count < 1;
                }
                if (hasNoRows)
                {
                    UpdateFormData(context, dataQuery, fieldDefines, valueDefines, CommonMethod.OperateType.Add);
                }
                else
                {
                    UpdateFormData(context, dataQuery, fieldDefines, valueDefines, CommonMethod.OperateType.Edit);
                }
            }
            return true;
        }

        /// <summary>
        /// 取消应用子系统
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool UnapplySubSystem(IContext context, string applyCode, string period)
        {
            _applyCode = applyCode;
            _period = period;
            // Only the filter field is written, with the value 1. Rows are edited and never added,
            // so a unit with no matching row stays unchanged.
            var filterFields = new List<FieldDefine>() { FilterField };
            var filterValues = new Dictionary<int, string>();
            filterValues.Add(FilterField.ID, "1");
            // Same filter as ApplySubSystem, so only rows holding this subsystem code are changed.
            var filterExp = SubSystemField.TableName + "[" + SubSystemField.Code + "]=\"" + applyCode + "\"";
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            foreach (var dataRow in GetEntityRows(entityTable, applyCode.Split('-')[0]))
            {
                var masterKeys = GetMasterKeys(context, dataRow.EntityKeyData, new Dictionary<string, string>() { { SubSysRefField.Code, applyCode } });
                var dataQuery = GetDataQuery(context, (NameValueSet)masterKeys, filterFields, filterExp);
                UpdateFormData(context, dataQuery, filterFields, filterValues, CommonMethod.OperateType.Edit);
            }
            return true;
        }

        /// <summary>
        /// 删除应用子系统
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool DeleteApplyData(IContext context, string applyCode, string period)
        {
            _applyCode = applyCode;
            _period = period;
            ISubSystemManager subSystemManager = new SubSystemManager(context);
            // The subsystem is read only for its business mode.
            var subSystemDefine = subSystemManager.QuerySubSystem(applyCode);
            var filterFields = new List<FieldDefine>() { FilterField };
            var filterValues = new Dictionary<int, string>();
            filterValues.Add(FilterField.ID, "0");
            if (HasBusinessMode)
            {
                filterFields.Add(BusinessModeField);
                filterValues.Add(BusinessModeField.ID, subSystemDefine.BusinessMode.ToString());
            }
            var filterExp = SubSystemField.TableName + "[" + SubSystemField.Code + "]=\"" + applyCode + "\"";
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            // For every matching unit and child unit, the rows holding this subsystem code are
            // deleted.
            foreach (var dataRow in GetEntityRows(entityTable, applyCode.Split('-')[0]))
            {
                var masterKeys = GetMasterKeys(context, dataRow.EntityKeyData, new Dictionary<string, string>() { { SubSysRefField.Code, applyCode } });
                var dataQuery = GetDataQuery(context, (NameValueSet)masterKeys, filterFields, filterExp);
                UpdateFormData(context, dataQuery, filterFields, filterValues, CommonMethod.OperateType.Delete);
            }
            return true;
        }
        /// <summary>
        /// 下发科目数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool ApplySubject(IContext context, string applyCode, string period)
        {
            _applyCode = applyCode;
            _period = period;
            ISubjectManager subjectManager = new SubjectManager(context);
            var subjectDefine = subjectManager.QuerySubject(applyCode);
            // A subject without a title is handled like a missing one and returns false.
            if (subjectDefine == null || String.IsNullOrEmpty(subjectDefine.Title))
                return false;
            var linkCode = applyCode.Split('-')[3];
            // For example, part 3 TB[FD] gives table TB and field FD; anything after the first
            // closing bracket is dropped.
            var tableCode = linkCode.Split(']')[0].Split('[')[0];
            var tableDefine = _dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode);
            var fieldCode = linkCode.Split(']')[0].Split('[')[1];
            var fieldDefine = _dataDefinitionsRuntimeController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
            if (fieldDefine == null)
                return false;
            var fieldDefines = new List<FieldDefine>() { fieldDefine };
            var valueDefines = new Dictionary<int, string>();
            valueDefines.Add(fieldDefine.ID, subjectDefine.Title);
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            // The subject's title is written into the linked field for each matching unit and each
            // of its children.
            foreach (var dataRow in GetEntityRows(entityTable, applyCode.Split('-')[0]))
            {
                // No extra dimensions here, so the keys hold only the unit and the period.
                var masterKeys = GetMasterKeys(context, dataRow.EntityKeyData, null);
                var dataQuery = GetDataQuery(context, (NameValueSet)masterKeys, fieldDefines, string.Empty);
                // UpdateFieldData creates a row when the unit has none, so every unit gets the
                // title.
                UpdateFieldData(context, dataQuery, fieldDefines, valueDefines);
            }
            return true;
        }

        /// <summary>
        /// 取消下发科目数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool UnapplySubject(IContext context, string applyCode, string period)
        {
            _applyCode = applyCode;
            _period = period;
            var linkCode = applyCode.Split('-')[3];
            var tableCode = linkCode.Split(']')[0].Split('[')[0];
            var tableDefine = _dataDefinitionsRuntimeController.QueryTableDefineByCode(tableCode);
            var fieldCode = linkCode.Split(']')[0].Split('[')[1];
            var fieldDefine = _dataDefinitionsRuntimeController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
            if (fieldDefine == null)
                return false;
            ISubjectInfoManager subjectInfoManager = new SubjectInfoManager();
            List<FieldDefine> fieldDefines;
            Dictionary<int, string> valueDefines;
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            foreach (var dataRow in GetEntityRows(entityTable, applyCode.Split('-')[0]))
            {
                var masterKeys = GetMasterKeys(context, dataRow.EntityKeyData, null);
                fieldDefines = new List<FieldDefine>() { fieldDefine };
                valueDefines = new Dictionary<int, string>();
                // Writing an empty string into the linked field undoes what ApplySubject wrote for
                // this unit.
                valueDefines.Add(fieldDefine.ID, string.Empty);
                UpdateFieldData(context, GetDataQuery(context, (NameValueSet)masterKeys, fieldDefines, string.Empty), fieldDefines, valueDefines);
                // Linked fields are cleared only when an apply state exists for this subject and
                // period; the check and the link lookup repeat for every unit row.
                if (new ApplyStateManager().IsApplyStateExist(applyCode, ApplyKind.Subject, period))
                {
                    var dataLinkDefine = GetDataLinkByCode(applyCode);
                    if (dataLinkDefine != null)
                    {
                        // LinkFields is a semicolon-separated list of data link IDs, each parsed
                        // with int.Parse, which throws on a non-numeric entry.
                        var linkFields = subjectInfoManager.QuerySubjectInfo(dataLinkDefine.ID).LinkFields;
                        if (!string.IsNullOrEmpty(linkFields))
                        {
                            var regionFields = new Dictionary<int, string>();
                            foreach (var applyField in linkFields.Split(';'))
                            {
                                var fieldDefineCache = _runTimeViewController.QueryDataLinkDefine(int.Parse(applyField));
                                int linkRange;
                                // A non-numeric or zero link expression leaves linkRange at 0, and
                                // that link is skipped; nonzero values are later resolved as field
                                // IDs.
                                int.TryParse(fieldDefineCache.LinkExpression, out linkRange);
                                if (linkRange != 0)
                                {
                                    // Groups the values by data region; for example, expressions
                                    // 101 and 102 in region 5 and 103 in region 7 give {5:
                                    // "101;102", 7: "103"}.
                                    if (!regionFields.ContainsKey(fieldDefineCache.DataRegionID))
                                    {
                                        regionFields.Add(fieldDefineCache.DataRegionID, linkRange.ToString());
                                    }
                                    else
                                    {
                                        var value = regionFields[fieldDefineCache.DataRegionID];
                                        value += ";" + linkRange;
                                        regionFields[fieldDefineCache.DataRegionID] = value;
                                    }
                                }
                            }
                            foreach (var regionField in regionFields)
                            {
                                fieldDefines = new List<FieldDefine>();
                                valueDefines = new Dictionary<int, string>();
                                var value = regionField.Value.TrimEnd(';');
                                if (!string.IsNullOrEmpty(value))
                                {
                                    foreach (var item in value.Split(';').ToList())
                                    {
                                        // IDs that don't resolve to a field are dropped, and a
                                        // region with no resolved field is skipped.
                                        var fieldDefineCache = _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(item));
                                        if (fieldDefineCache != null)
                                            fieldDefines.Add(fieldDefineCache);
                                    }
                                    if (fieldDefines.Count >= 1)
                                    {
                                        foreach (var fieldDefineCache in fieldDefines)
                                        {
                                            valueDefines.Add(fieldDefineCache.ID, string.Empty);
                                        }
                                        var regionCache = _runTimeViewController.QueryDataRegionDefine(regionField.Key);
                                        // Regions of kind simple field gather go through
                                        // UpdateFieldData, which adds a row when needed; in other
                                        // regions only existing rows are edited.
                                        if (regionCache.RegionKind == DataRegionKind.DATA_REGION_SIMPLE_FIELD_GATHER)
                                        {
                                            UpdateFieldData(context, GetDataQuery(context, (NameValueSet)masterKeys, fieldDefines, string.Empty), fieldDefines, valueDefines);
                                        }
                                        else
                                        {
                                            UpdateFormData(context, GetDataQuery(context, (NameValueSet)masterKeys, fieldDefines, string.Empty), fieldDefines, valueDefines, CommonMethod.OperateType.Edit);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 是否已经上报
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool IsFormUploaded(IContext context, string applyCode, string period)
        {
            _applyCode = applyCode;
            _period = period;
            // With no form for the apply code, the answer is false.
            if (FormDefine == null)
                return false;
            var entityQuery = GetEntityQuery(context, string.Empty);
            var entityTable = GetEntityTable(context, entityQuery);
            var dataRows = GetEntityRows(entityTable, _applyCode.Split('-')[0]);
            // No matching unit rows means there is nothing to be uploaded.
            if (dataRows.Count < 1)
                return false;
            var entityKeys = dataRows.Select(dataRow => dataRow.EntityKeyData).ToList();
            var dataStates = DataUploadManager.Instance.GetFormStateInEntities(TaskDefine.ID, _period, string.Empty, entityKeys, FormDefine.ID);
            // True when any matched unit or child has the form locked by submission or by audit.
            return dataStates.Any(dataState => dataState.Value == RolDataState.LockedBySubmitted || dataState.Value == RolDataState.LockedByAudited);
        }

        /// <summary>
        /// 初始化应用表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskDefine"></param>
        /// <returns></returns>
        public bool InitApplyState(IContext context, TaskDefine taskDefine)
        {
            try
            {
                var configureManager = new ConfigureManager();
                var applyFields = configureManager.GetApplyField();
                // Keyed here by the task's TaskSign, while the properties above key the same
                // configuration by the task code taken from the apply code.
                if (applyFields == null || applyFields[taskDefine.TaskSign] == null)
                    throw new Exception("未找到应用时子系统及过滤对应的指标！");
                var subSystemCode = applyFields[taskDefine.TaskSign].Split('|')[0];
                // Every field with this code is returned, and each is handled with the table that
                // owns it.
                var subsystemFields = _dataDefinitionsRuntimeController.QueryFieldByCode(subSystemCode);
                IApplyStateManager applyStateManager = new ApplyStateManager();
                //应用状态表内所有子系统单位数据
                var applyStateDefines = applyStateManager.QueryApplyState(ApplyKind.SubSystem);
                //省级单位数据
                var entityKeyDatas = GetProvEntityKeys(context, taskDefine);
                // The file name carries the time to the minute, so two runs in the same minute use
                // the same name.
                var fileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm") + " InitApplyState.log";
                var exportContent = "开始时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                exportContent += "初始化子系统：" + applyStateDefines.Count + "\r\n";
                var addCount = 0;
                var dataCount = 0;
                var updateCount = 0;
                foreach (var fieldDefine in subsystemFields)
                {
                    var subsystemTableDefine = _dataDefinitionsRuntimeController.QueryTableDefine(fieldDefine.OwnerTableID);
                    // Tables without a field coded GLZB are skipped; that field's value decides
                    // the apply state below.
                    var receiveField = _dataDefinitionsRuntimeController.QueryFieldByCodeInTable("GLZB", subsystemTableDefine.ID);
                    if (receiveField != null)
                    {
                        var queryFields = new List<FieldDefine>() { receiveField };
                        // These stay empty FieldDefine objects when no period key or no key
                        // referring to the DW-kind table is found.
                        var perDefine = new FieldDefine();
                        var dwDefine = new FieldDefine();
                        foreach (var fieldID in subsystemTableDefine.BizKeyFieldsID)
                        {
                            var fieldDefineCache = _dataDefinitionsRuntimeController.QueryFieldDefine(fieldID);
                            if (fieldDefineCache != null)
                            {
                                queryFields.Add(fieldDefineCache);
                                // Among the table's business key fields, the period field is
                                // recorded, and a key that refers to a field in a BASE_DATA_DW
                                // table becomes the unit column for the filter.
                                if (fieldID == subsystemTableDefine.PeriodFieldID)
                                {
                                    perDefine = fieldDefineCache;
                                }
                                else if (fieldDefineCache.ReferField != 0)
                                {
                                    var dwFieldDefine = _dataDefinitionsRuntimeController.QueryFieldDefine(fieldDefineCache.ReferField);
                                    if (dwFieldDefine != null)
                                    {
                                        var tableDefine = _dataDefinitionsRuntimeController.QueryTableDefine(dwFieldDefine.OwnerTableID);
                                        if (tableDefine != null && tableDefine.Kind == TableKind.BASE_DATA_DW)
                                        {
                                            dwDefine = fieldDefineCache;
                                        }
                                    }
                                }
                            }
                        }
                        var dataQuery = DefaultDataAccessProvider.NewDataQuery(context);
                        // This sets the task ID as DefaultTaskId.
                        dataQuery.DefaultTaskId = taskDefine.ID;
                        dataQuery.DataAreaCode = string.Empty;
                        dataQuery.MasterKeys = new NameValueSet();
                        var format = new StringBuilder();
                        // Builds INLIST over the unit column and the quoted unit keys; for
                        // example, table T, column U and keys A and B give INLIST(T[U],"A","B").
                        // With no keys, the list is a single empty string.
                        format.Append("INLIST(").Append(subsystemTableDefine.Code).Append(string.Format("[{0}]", dwDefine.Code)).Append(",");
                        var arrayOut = new StringBuilder(String.Join("\",\"", entityKeyDatas.ToArray()));
                        arrayOut.Append("\"");
                        arrayOut.Insert(0, "\"");
                        format.Append(arrayOut.ToString()).Append(")");
                        dataQuery.RowFilter = format.ToString();
                        foreach (var queryFieldDefine in queryFields)
                        {
                            dataQuery.AddColumn(queryFieldDefine);
                        }
                        var dataTable = dataQuery.ExecuteReader(context);
                        // Tables with no matching rows add nothing to the counts or the log.
                        if (dataTable == null || dataTable.Count < 1)
                            continue;
                        dataCount += dataTable.Count;
                        exportContent += "—存储表：【" + subsystemTableDefine.Code + " | " + subsystemTableDefine.Title + "】省级单位数据：" + dataTable.Count + "\r\n";
                        for (var indexItem = 0; indexItem < dataTable.Count; indexItem++)
                        {
                            // Rows without a subsystem code or a period are skipped.
                            var subsystemCode = dataTable[indexItem].GetAsString(fieldDefine);
                            if (subsystemCode == null)
                                continue;
                            var period = dataTable[indexItem].GetAsString(perDefine);
                            if (period == null)
                                continue;
                            var isApplied = dataTable[indexItem].GetAsString(receiveField);
                            // A stored value of 1 means not applied, as written by
                            // UnapplySubSystem; any other value, including null, counts as
                            // applied.
                            var applyValue = true;
                            if (isApplied != null && isApplied.Equals("1"))
                            {
                                applyValue = false;
                            }
                            var isStateExist = applyStateManager.IsApplyStateExist(subsystemCode, ApplyKind.SubSystem, period);
                            if (isStateExist)
                            {
                                var applyStateCache = applyStateManager.QueryApplyState(subsystemCode, ApplyKind.SubSystem, period);
                                // Taking the state out of the preloaded list keeps it from the
                                // stale-state deletion below.
                                applyStateDefines.Remove(applyStateCache);
                                // Only states whose applied flag differs from the data are written
                                // and counted.
                                if (!applyStateCache.IsApplied.Equals(applyValue))
                                {
                                    applyStateCache.IsApplied = applyValue;
                                    applyStateManager.UpdateApplyState(applyStateCache);
                                    updateCount++;
                                    exportContent += "——更新应用状态：子系统编码：" + subsystemCode + " / 时期：" + period + "\r\n";
                                }
                            }
                            else
                            {
                                // A state missing for this code and period is created under the
                                // current task.
                                var applyStateCache = new ApplyStateDefine();
                                applyStateCache.Code = subsystemCode;
                                applyStateCache.ApplyKind = ApplyKind.SubSystem;
                                applyStateCache.TaskId = taskDefine.ID;
                                applyStateCache.Period = period;
                                applyStateCache.IsApplied = applyValue;
                                applyStateManager.AddApplyState(applyStateCache);
                                addCount++;
                                exportContent += "——新增应用状态：子系统编码：" + subsystemCode + " / 时期：" + period + "\r\n";
                            }
                        }
                    }
                }
                exportContent += ">>>>省级单位数据总数：" + dataCount + " / 新增状态：" + addCount + " / 更新状态：" + updateCount + "<<<<\r\n";
                // The stale section header is logged only when states are left over.
                if (applyStateDefines.Count > 0)
                {
                    exportContent += "\r\n清除子系统应用状态脏数据(" + applyStateDefines.Count + ")：\r\n";
                }
                // States never removed in the scan above are treated as stale and deleted by code
                // and period.
                foreach (var applyStateDefine in applyStateDefines)
                {
                    // Deletes only the stale state's own period.
                    if (applyStateManager.DeleteApplyState(applyStateDefine.Code, ApplyKind.SubSystem, applyStateDefine.Period))
                    {
                        exportContent += "—删除应用状态：子系统编码：" + applyStateDefine.Code + " / 时期：" + applyStateDefine.Period + "\r\n";
                    }
                }
                exportContent += "结束时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The whole run is logged at once at the end, so a run that throws writes no log.
                CommonMethod.WriteLogToFile(fileName, exportContent);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 下发所有子系统
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyYear"></param>
        /// <param name="taskDefine"></param>
        /// <returns></returns>
        public bool ApplyAllItem(IContext context, int applyYear, TaskDefine taskDefine)
        {
            try
            {
                // Apply states are first rebuilt from stored data, so the loop below sees current
                // states.
                var initState = InitApplyState(context, taskDefine);
                if (!initState)
                    return false;
                ISubSystemManager subSystemManager = new SubSystemManager(context);
                IApplyStateManager applyStateManager = new ApplyStateManager();
                var subSystemInfos = subSystemManager.GetAllSubSystems();
                var fileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm") + " ApplyAllItem.log";
                var exportContent = "开始时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
                var addCount = 0;
                var updateCount = 0;
                // Covers twelve periods of applyYear, built by PeriodWrapper with period numbers 1
                // to 12.
                for (var period = 1; period <= 12; period++)
                {
                    var perString = new com.miletra.period.PeriodWrapper(applyYear, 4, period).ToString();
                    exportContent += "时期：" + perString + "\r\n";
                    foreach (var subSystemDefine in subSystemInfos)
                    {
                        var isStateExist = applyStateManager.IsApplyStateExist(subSystemDefine.Code, ApplyKind.SubSystem, perString);
                        if (isStateExist)
                        {
                            var applyStateDefine = applyStateManager.QueryApplyState(subSystemDefine.Code, ApplyKind.SubSystem, perString);
                            // Subsystems already marked applied are left alone; only unapplied
                            // ones are applied again and marked applied.
                            if (!applyStateDefine.IsApplied)
                            {
                                // A state is updated only when ApplySubSystem returns true; a
                                // subsystem it can't find leaves the state as it was.
                                if (ApplySubSystem(context, subSystemDefine.Code, perString))
                                {
                                    updateCount++;
                                    exportContent += "——应用子系统：子系统编码：" + subSystemDefine.Code + " / 时期：" + perString + "\r\n";
                                    applyStateDefine.IsApplied = true;
                                    applyStateManager.UpdateApplyState(applyStateDefine);
                                    exportContent += "——更新应用状态：子系统编码：" + subSystemDefine.Code + " / 时期：" + perString + "\r\n";
                                }
                            }
                        }
                        else
                        {
                            // With no state yet, a state is created as applied only after
                            // ApplySubSystem succeeds.
                            if (ApplySubSystem(context, subSystemDefine.Code, perString))
                            {
                                addCount++;
                                exportContent += "——应用子系统：子系统编码：" + subSystemDefine.Code + " / 时期：" + perString + "\r\n";
                                var applyStateDefine = new ApplyStateDefine();
                                applyStateDefine.Code = subSystemDefine.Code;
                                applyStateDefine.ApplyKind = ApplyKind.SubSystem;
                                applyStateDefine.TaskId = taskDefine.ID;
                                applyStateDefine.Period = perString;
                                applyStateDefine.IsApplied = true;
                                applyStateManager.AddApplyState(applyStateDefine);
                                exportContent += "——新建应用状态：子系统编码：" + subSystemDefine.Code + " / 时期：" + perString + "\r\n";
                            }
                        }
                    }
                }
                exportContent += ">>>>新增状态：" + addCount + " / 更新状态：" + updateCount + "<<<<\r\n";
                exportContent += "结束时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                CommonMethod.WriteLogToFile(fileName, exportContent);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

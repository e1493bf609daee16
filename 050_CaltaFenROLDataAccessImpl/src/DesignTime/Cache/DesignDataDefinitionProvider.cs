/*
 * Keeps design-time lookup caches for storage tables and their fields, filled from
 * IDataDefinitionsDesignController and IEntityViewDesigntimeController. The constructor indexes
 * every table once by name, by ID and by upper-cased code or title. Per-table run info, field
 * lists and default entity views are fetched lazily on first request and kept for the life of the
 * instance; nothing here ever removes an entry. A table name or ID resolves to a TableDefine,
 * which CreateDesignTableRunInfoAndInitFieldDic turns into a cached DesignTableRunInfo while also
 * registering its fields by ID. The class also allocates unique dimension names for fields and
 * decides whether a field may be written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache
{
    /// <summary>
    /// 数据定义的运行时信息
    /// </summary>
    internal class DesignDataDefinitionProvider
    {
        /// <summary>
        /// Field ID to definition. Whole tables are added when their run info is built, and
        /// FindField adds the other fields of the found field's owner table.
        /// </summary>
        private readonly Dictionary<int, FieldDefine> _fieldId2FieldDefineDic;
        /// <summary>
        /// Per field sign, the union of code and title matches with duplicate IDs removed; two or
        /// more entries mean the sign is ambiguous.
        /// </summary>
        private readonly Dictionary<string, IList<FieldDefine>> _fieldCodeTitle2FieldDefines;
        /// <summary>
        /// Raw controller results per exact code string. Empty lists are cached as well, so a code
        /// with no match is queried only once.
        /// </summary>
        private readonly Dictionary<string, IList<FieldDefine>> _fieldCodeFieldDic;
        private readonly Dictionary<string, IList<FieldDefine>> _fieldTitleFieldDic;
        /// <summary>
        /// A null default view from the controller is also stored, so a table without one is not
        /// queried again.
        /// </summary>
        private readonly Dictionary<int, EntityViewDefine> _tableIdToDefaultEntityViewDic;
        /// <summary>
        /// Each allocated dimension name maps to the field instance that owns it; GetDimensionName
        /// checks ownership by reference, not by ID.
        /// </summary>
        private readonly Dictionary<string, FieldDefine> _usedDimensionNames;
        private readonly IEntityViewDesigntimeController _entityController;
        /// <summary>
        /// Filled lazily, and only after BuildTableInfo has succeeded for that table.
        /// </summary>
        private readonly Dictionary<int, DesignTableRunInfo> _tableId2TableRunInfo;
        /// <summary>
        /// Keys are upper-cased codes and titles in one shared key space. A null value marks a
        /// title claimed by different tables.
        /// </summary>
        private readonly Dictionary<string, TableDefine> _tableCodeOrTitle2TableDefineDic;
        /// <summary>
        /// The key is TableName, or the ID as text when TableName is empty; the first table with a
        /// given key wins.
        /// </summary>
        private readonly Dictionary<string, TableDefine> _tableName2TableDefineDic;
        /// <summary>
        /// Filled with Dictionary.Add, so two tables with the same ID make the constructor throw
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<int, TableDefine> _tableId2TableDefineDic;

        /// <summary>
        /// 获取数据定义Controller
        /// </summary>
        internal IDataDefinitionsDesignController DataController { get; private set; }

        internal IEnumerable<string> TableNames
        {
            // Also contains the ID-as-text keys used for tables that have no TableName.
            get { return _tableName2TableDefineDic.Keys; }
        }

        internal DesignDataDefinitionProvider(IDataDefinitionsDesignController dataController,
            IEntityViewDesigntimeController entityController)
        {
            DataController = dataController;
            _entityController = entityController;

            _fieldCodeTitle2FieldDefines = new Dictionary<string, IList<FieldDefine>>();
            _fieldId2FieldDefineDic = new Dictionary<int, FieldDefine>();
            _tableId2TableRunInfo = new Dictionary<int, DesignTableRunInfo>();
            _fieldCodeFieldDic = new Dictionary<string, IList<FieldDefine>>();
            _fieldTitleFieldDic = new Dictionary<string, IList<FieldDefine>>();
            _usedDimensionNames = new Dictionary<string, FieldDefine>();

            // Table definitions are read only here, so tables added on the controller side later
            // are not visible to this instance.
            List<TableDefine> allTables = DataController.GetAllTableDefine();
            _tableCodeOrTitle2TableDefineDic = new Dictionary<string, TableDefine>(allTables.Count);
            _tableName2TableDefineDic = new Dictionary<string, TableDefine>(allTables.Count);
            _tableId2TableDefineDic = new Dictionary<int, TableDefine>(allTables.Count);
            _tableIdToDefaultEntityViewDic = new Dictionary<int, EntityViewDefine>();

            // The first pass registers the title and the code and nulls any key that two different
            // tables claim. Example: tables 1 and 2 both titled "SALES" leave "SALES" mapped to
            // null.
            foreach (TableDefine tableDefine in allTables)
            {
                AddTableNameDefineToTableDic(!string.IsNullOrEmpty(tableDefine.TableName) ? tableDefine.TableName : tableDefine.ID.ToString(), tableDefine);
                AddTableId2TableDefineDic(tableDefine.ID, tableDefine);
                AddTableInfoToCodeOrTitle2TableDefineDic(tableDefine.Code, tableDefine);
                AddTableInfoToCodeOrTitle2TableDefineDic(tableDefine.Title, tableDefine);
            }

            // The second pass assigns codes unconditionally, so a code always maps to its own
            // table even if the first pass nulled it for a title clash. When several tables share
            // a code, the last one in allTables wins.
            foreach (TableDefine tableDefine in allTables)
            {
                AddTableInfoToCode2TableDefineDic(tableDefine.Code, tableDefine);
            }
        }

        private void AddTableInfoToCodeOrTitle2TableDefineDic(string tableCodeOrTitle, TableDefine tableDefine)
        {
            if (string.IsNullOrEmpty(tableCodeOrTitle))
                return;

            // Upper-casing here makes the constructor and ParseSearchField match codes and titles
            // case-insensitively.
            tableCodeOrTitle = GetTableCodeOrTitle(tableCodeOrTitle);
            TableDefine td;

            if (!_tableCodeOrTitle2TableDefineDic.TryGetValue(tableCodeOrTitle, out td))
            {
                // 此前不存在
                _tableCodeOrTitle2TableDefineDic[tableCodeOrTitle] = tableDefine;
                return;
            }

            // When td is already null, the key was already found ambiguous and stays null. The
            // same table reaching a key twice (its code equals its title) changes nothing.
            if (td != null && td.ID != tableDefine.ID)
            {
                // 此前存在，且不是自身，则置为空
                _tableCodeOrTitle2TableDefineDic[tableCodeOrTitle] = null;
            }
        }

        private void AddTableInfoToCode2TableDefineDic(string tableCode, TableDefine tableDefine)
        {
            if (string.IsNullOrEmpty(tableCode))
                return;

            tableCode = GetTableCodeOrTitle(tableCode);
            // Uses the indexer rather than Add, because the first pass has already created most of
            // these keys.
            _tableCodeOrTitle2TableDefineDic[tableCode] = tableDefine;
        }

        private bool TryGetTableDefineByCode(string tableCode, out TableDefine tableDefine)
        {
            // Keys are stored upper-cased, but tableCode is used here without conversion, so only
            // upper-case input can match.
            return _tableCodeOrTitle2TableDefineDic.TryGetValue(tableCode, out tableDefine);
        }

        /// <summary>
        /// 根据指标代码查找存储表定义
        /// </summary>
        public TableDefine FindTableByCode(string tableCode)
        {
            TableDefine tableDefine;
            // A hit can still yield null when the key is an ambiguous title, so null means either
            // not found or ambiguous.
            if (TryGetTableDefineByCode(tableCode, out tableDefine))
                return tableDefine;

            return null;
        }

        private static string GetTableCodeOrTitle(string tableCodeOrTitle)
        {
            return tableCodeOrTitle.ToUpper();
        }

        internal string ParseSearchField(string tableSign, string fieldSign, string defaultTableName, out FieldDefine fieldDefine)
        {
            // Returns null on success with fieldDefine set, or otherwise an error message. With
            // neither tableSign nor defaultTableName, the field is searched by code and title
            // across all tables. Otherwise it is searched inside the resolved table through that
            // table's run info.
            fieldDefine = null;

            string tableCodeOrTitle = tableSign;
            if (string.IsNullOrEmpty(tableCodeOrTitle))
                tableCodeOrTitle = defaultTableName;

            if (string.IsNullOrEmpty(tableCodeOrTitle))
            {
                if (!TryGetFieldByFieldSign(fieldSign, out fieldDefine))
                    return string.Format("指标[{0}]不存在", fieldSign);
            }
            else
            {
                tableCodeOrTitle = GetTableCodeOrTitle(tableCodeOrTitle);
                TableDefine tableDefine;
                // The key may be a code or a title; table codes take precedence because the
                // constructor wrote them last.
                if (!_tableCodeOrTitle2TableDefineDic.TryGetValue(tableCodeOrTitle, out tableDefine))
                    return string.Format("存储表{0}不存在", tableSign);

                // A present key with a null value is a title shared by several tables.
                if (tableDefine == null)
                    return string.Format("有多个存储表匹配{0}，请使用没有歧义的名称", tableSign);

                DesignTableRunInfo designTableRunInfo;
                if (!TryGetTableRunInfoByDic(tableDefine.ID, out designTableRunInfo))
                {
                    // Builds and caches the run info on first use; this can throw
                    // ROLDataException.
                    designTableRunInfo = CreateDesignTableRunInfoAndInitFieldDic(tableDefine);
                }

                // The messages name tableSign, which is empty when defaultTableName was used
                // instead.
                if (!designTableRunInfo.ParseSearchField(fieldSign, out fieldDefine))
                    return string.Format("指标{0}[{1}]不存在", tableSign, fieldSign);
            }

            // Both lookup paths signal ambiguity by returning true with a null field, so this
            // single check covers both branches.
            if (fieldDefine == null)
                return string.Format("有多个指标匹配{0}[{1}]，请使用没有歧义的名称", tableSign, fieldSign);

            return null;
        }

        private DesignTableRunInfo CreateDesignTableRunInfoAndInitFieldDic(TableDefine tableDefine)
        {
            // Load the fields, construct the run info, register the fields by ID, build, then
            // cache. An error at either check throws before anything is stored in
            // _tableId2TableRunInfo.
            ICollection<FieldDefine> fieldDefines = DataController.GetAllFieldsInTable(tableDefine.ID);
            DesignTableRunInfo designTableRunInfo = new DesignTableRunInfo(tableDefine, fieldDefines);
            if (!string.IsNullOrEmpty(designTableRunInfo.ErrorMessage))
                throw new ROLDataException(designTableRunInfo.ErrorMessage);

            // Fields are registered before BuildTableInfo receives this provider, so any FindField
            // call made during the build is answered from the cache. If the build then fails,
            // these entries stay, no run info is stored, and the next request rebuilds it.
            AddFieldToFieldId2FieldDic(fieldDefines);
            designTableRunInfo.BuildTableInfo(this);
            if (!string.IsNullOrEmpty(designTableRunInfo.ErrorMessage))
                throw new ROLDataException(designTableRunInfo.ErrorMessage);

            AddTableRunInfoToDic(tableDefine.ID, designTableRunInfo);
            return designTableRunInfo;
        }

        private bool TryGetTableRunInfoByDic(int tableId, out DesignTableRunInfo designTableRunInfo)
        {
            return _tableId2TableRunInfo.TryGetValue(tableId, out designTableRunInfo);
        }

        private void AddTableRunInfoToDic(int tableId, DesignTableRunInfo designTableRunInfo)
        {
            // If an entry already exists, the first run info is kept and the new instance is only
            // returned to its caller.
            if (!_tableId2TableRunInfo.ContainsKey(tableId))
            {
                _tableId2TableRunInfo.Add(tableId, designTableRunInfo);
            }
        }

        private bool TryGetFieldByFieldSign(string fieldSign, out FieldDefine fieldDefine)
        {
            fieldDefine = null;
            // Example: the code "AMT" matches field 5 and the title "AMT" matches fields 5 and 7.
            // The merge gives {5, 7}, which is cached under "AMT", and the method returns true
            // with a null field, meaning ambiguous.
            if (_fieldCodeTitle2FieldDefines.ContainsKey(fieldSign))
            {
                return TryGetFieldInArray(_fieldCodeTitle2FieldDefines[fieldSign], out fieldDefine);
            }

            IList<FieldDefine> fieldCodes;
            // The boolean results are ignored; both lists are non-null here and may be empty.
            TryGetFieldDefinesByCode(fieldSign, out fieldCodes);
            IList<FieldDefine> fieldTitles;
            TryGetFieldDefinesByTitle(fieldSign, out fieldTitles);

            Dictionary<int, FieldDefine> idFieldDefineDic = new Dictionary<int, FieldDefine>(fieldCodes.Count + fieldTitles.Count);

            // Code matches go in first, then title matches whose ID is not yet present.
            foreach (FieldDefine fieldDefine1 in fieldCodes)
            {
                if (!idFieldDefineDic.ContainsKey(fieldDefine1.ID))
                    idFieldDefineDic.Add(fieldDefine1.ID, fieldDefine1);
            }

            foreach (FieldDefine fieldDefine1 in fieldTitles)
            {
                if (!idFieldDefineDic.ContainsKey(fieldDefine1.ID))
                    idFieldDefineDic.Add(fieldDefine1.ID, fieldDefine1);
            }

            // The merged result is cached whether it is empty, unique or ambiguous, so each sign
            // is resolved only once.
            AddFieldCodeTitleToDic(fieldSign, idFieldDefineDic.Values.ToArray());
            return TryGetFieldInArray(idFieldDefineDic.Values.ToList(), out fieldDefine);
        }

        private bool TryGetFieldInArray(IList<FieldDefine> fieldDefines, out FieldDefine fieldDefine)
        {
            fieldDefine = null;
            // Zero entries returns false. More than one returns true with a null field, which
            // callers read as ambiguous. Exactly one returns that field.
            if (fieldDefines.Count == 0)
                return false;

            if (fieldDefines.Count > 1)
                return true;

            fieldDefine = fieldDefines.ElementAt(0);
            return true;
        }

        private void AddFieldCodeTitleToDic(string fieldInfo, IList<FieldDefine> fieldDefines)
        {
            // The first list stored for a sign is kept.
            if (!_fieldCodeTitle2FieldDefines.ContainsKey(fieldInfo))
            {
                _fieldCodeTitle2FieldDefines.Add(fieldInfo, fieldDefines);
            }
        }

        private bool TryGetFieldDefinesByCode(string fieldCode, out IList<FieldDefine> fieldDefines)
        {
            // Matching uses the exact string, with no case conversion, unlike table codes.
            if (!_fieldCodeFieldDic.TryGetValue(fieldCode, out fieldDefines))
            {
                fieldDefines = DataController.QueryFieldDefinesByCode(fieldCode).ToList();
                _fieldCodeFieldDic.Add(fieldCode, fieldDefines);
            }

            if (fieldDefines.Count == 0)
                return false;

            return true;
        }

        private bool TryGetFieldDefinesByTitle(string fieldTitle, out IList<FieldDefine> fieldDefines)
        {
            if (!_fieldTitleFieldDic.TryGetValue(fieldTitle, out fieldDefines))
            {
                fieldDefines = DataController.QueryFieldDefinesByTitle(fieldTitle).ToList();
                _fieldTitleFieldDic.Add(fieldTitle, fieldDefines);
            }

            if (fieldDefines.Count == 0)
                return false;

            return true;
        }

        private void AddFieldToFieldId2FieldDic(IEnumerable<FieldDefine> fieldDefines)
        {
            // The lock covers only this batch insert, and an existing entry for an ID is never
            // replaced.
            lock (_fieldId2FieldDefineDic)
            {
                foreach (FieldDefine fieldDefine in fieldDefines)
                {
                    if (!_fieldId2FieldDefineDic.ContainsKey(fieldDefine.ID))
                    {
                        _fieldId2FieldDefineDic.Add(fieldDefine.ID, fieldDefine);
                    }
                }
            }
        }

        private bool TryGetFieldByFieldId2FieldDic(int fieldId, out FieldDefine fieldDefine)
        {
            return _fieldId2FieldDefineDic.TryGetValue(fieldId, out fieldDefine);
        }

        private void AddFieldToFieldId2FieldDic(int fieldId, FieldDefine fieldDefine)
        {
            // The sibling fields are loaded only when fieldId is new. They are written with the
            // indexer, so they overwrite cached sibling entries, while the passed field itself
            // stays as given. An OwnerTableID of 0 skips the sibling load.
            if (!_fieldId2FieldDefineDic.ContainsKey(fieldId))
            {
                _fieldId2FieldDefineDic.Add(fieldId, fieldDefine);

                if (fieldDefine.OwnerTableID != 0)
                {
                    ICollection<FieldDefine> allFieldInTable = DataController.GetAllFieldsInTable(fieldDefine.OwnerTableID);
                    foreach (FieldDefine fd in allFieldInTable)
                        if (fd.ID != fieldId)
                            _fieldId2FieldDefineDic[fd.ID] = fd;
                }
            }
        }

        private void AddTableId2TableDefineDic(int tableId, TableDefine tableDefine)
        {
            // Add throws on a duplicate ID, which is what makes the constructor fail for tables
            // sharing an ID.
            _tableId2TableDefineDic.Add(tableId, tableDefine);
        }

        private bool TryGetTableDefineByTableId(int tableId, out TableDefine tableDefine)
        {
            return _tableId2TableDefineDic.TryGetValue(tableId, out tableDefine);
        }

        private void AddTableNameDefineToTableDic(string tableName, TableDefine tableDefine)
        {
            // Keys keep their original case; the first table using a name keeps it.
            if (!_tableName2TableDefineDic.ContainsKey(tableName))
            {
                _tableName2TableDefineDic.Add(tableName, tableDefine);
            }
        }

        private bool TryGetTableDefineByTableName(string tableName, out TableDefine tableDefine)
        {
            return _tableName2TableDefineDic.TryGetValue(tableName, out tableDefine);
        }

        private bool TryGetDefaultEntityViewDefine(int tableId, out EntityViewDefine defaultEntityViewDefine)
        {
            EntityViewDefine evd;
            // A null view is cached and then reported as a miss.
            if (!_tableIdToDefaultEntityViewDic.TryGetValue(tableId, out evd))
            {
                evd = _entityController.GetDefaultEntityViewByTable(tableId);
                _tableIdToDefaultEntityViewDic.Add(tableId, evd);
            }

            defaultEntityViewDefine = evd;
            if (evd == null)
                return false;

            return true;
        }

        /// <summary>
        /// 根据指标定义的TableID获取默认视图定义
        /// </summary>
        /// <param name="tableId">存储表ID</param>
        /// <returns>视图定义</returns>
        internal EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            EntityViewDefine evd;
            if (TryGetDefaultEntityViewDefine(tableId, out evd))
                return evd;

            // A missing default view is reported as ArgumentException, not null.
            throw new ArgumentException(string.Format("存储表{0}对应的默认视图不存在", tableId));
        }

        /// <summary>
        /// 根据存储表名取得数据表定义
        /// </summary>
        /// <param name="tableName">存储表名</param>
        /// <returns>表定义</returns>
        internal TableRunInfo GetTableInfo(string tableName)
        {
            // The name must match a TableName exactly, or the ID text for a table without a name.
            // The run info is built lazily, as in the ID overload.
            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentException("存储表名为空");

            TableDefine tableDefine;
            if (!TryGetTableDefineByTableName(tableName, out tableDefine))
                throw new ArgumentException(string.Format("存储表{0}不存在", tableName));

            DesignTableRunInfo designTableRunInfo;
            if (!TryGetTableRunInfoByDic(tableDefine.ID, out designTableRunInfo))
            {
                designTableRunInfo = CreateDesignTableRunInfoAndInitFieldDic(tableDefine);
            }

            return designTableRunInfo;
        }

        /// <summary>
        /// 根据存储表标识查找数据表定义
        /// </summary>
        /// <param name="tableId">储存表ID</param>
        /// <returns>数据表定义</returns>
        internal TableRunInfo GetTableInfo(int tableId)
        {
            TableDefine tableDefine;
            // A missing ID throws before any run info is built.
            if (!TryGetTableDefineByTableId(tableId, out tableDefine))
                throw new ArgumentException(string.Format("储存表{0}不存在", tableId));

            // Resolved by id, so a table with an empty or shared TableName gets its own run info.
            DesignTableRunInfo designTableRunInfo;
            if (!TryGetTableRunInfoByDic(tableDefine.ID, out designTableRunInfo))
            {
                designTableRunInfo = CreateDesignTableRunInfoAndInitFieldDic(tableDefine);
            }

            return designTableRunInfo;
        }

        /// <summary>
        /// 根据指标定义标识查询指标定义
        /// </summary>
        /// <param name="fieldId">指标定义标识</param>
        /// <returns>指标定义</returns>
        public FieldDefine FindField(int fieldId)
        {
            FieldDefine fieldDefine;
            // On a miss the field is queried from the controller. A null answer is not cached, so
            // an unknown ID is queried again on every call.
            if (!TryGetFieldByFieldId2FieldDic(fieldId, out fieldDefine))
            {
                fieldDefine = DataController.QueryFieldDefine(fieldId);
                if (fieldDefine == null)
                    return null;

                // Caching one field also caches its table's other fields, so later FindField calls
                // for them avoid the controller.
                AddFieldToFieldId2FieldDic(fieldId, fieldDefine);
            }

            return fieldDefine;
        }

        /// <summary>
        /// 根据指标定义的代码查询指标定义
        /// </summary>
        /// <param name="fieldInfo">指标定义的代码</param>
        /// <returns></returns>
        public FieldDefine FindFieldByCode(string fieldInfo)
        {
            IList<FieldDefine> fieldDefines;
            // Returns the first field with this code even when several share it; unlike
            // ParseSearchField, there is no ambiguity check.
            if (!TryGetFieldDefinesByCode(fieldInfo, out fieldDefines))
                return null;

            return fieldDefines[0];
        }

        /// <summary>
        /// 根据指标定义的代码查询指标定义
        /// </summary>
        /// <param name="fieldInfo">指标定义代码</param>
        /// <returns></returns>
        public FieldDefine GetFieldByCode(string fieldInfo)
        {
            FieldDefine fieldDefine = FindFieldByCode(fieldInfo);
            if (fieldDefine == null)
                throw new NullReferenceException(string.Format("指标{0}不存在", fieldInfo));

            return fieldDefine;
        }

        /// <summary>
        /// 根据指标定义标识查询指标定义
        /// </summary>
        /// <param name="fieldId">指标定义标识</param>
        /// <returns></returns>
        public FieldDefine GetField(int fieldId)
        {
            FieldDefine fieldDefine = FindField(fieldId);
            if (fieldDefine == null)
                throw new ArgumentException(string.Format("指标{0}不存在", fieldId));

            return fieldDefine;
        }

        public FieldDefine GetFieldByColumnName(string tableName, string columnName)
        {
            // Throws ArgumentException first if the table name is unknown, and may build the
            // table's run info.
            TableRunInfo tableRunInfo = GetTableInfo(tableName);
            FieldDefine fieldDefine = tableRunInfo.FindByColumnName(columnName);
            if (fieldDefine == null)
            {
                throw new ArgumentException(string.Format("指标{0}[{1}]不存在", tableName, columnName));
            }

            return fieldDefine;
        }

        /// <summary>
        /// 根据储存表标识查找数据表定义
        /// </summary>
        /// <param name="tableId">储存表ID</param>
        /// <returns>数据表定义</returns>
        internal TableDefine GetTable(int tableId)
        {
            TableDefine tableDefine;
            // Reads only the constructor's ID index and never queries the controller.
            if (!TryGetTableDefineByTableId(tableId, out tableDefine))
                throw new ArgumentException(string.Format("存储表{0}不存在", tableId));

            return tableDefine;
        }

        /// <summary>
        /// 缓存主键所属的全部维度，提高查询“全部维度”的性能
        /// </summary>
        /// <param name="bizKeyFieldIds">主键指标编号</param>
        private void BuildBizKeyFieldDimension(int[] bizKeyFieldIds)
        {
            // The fields are resolved only so GetDimensionName reserves their names in
            // _usedDimensionNames; both its result and hasError are discarded. Missing fields are
            // skipped.
            if (bizKeyFieldIds == null || bizKeyFieldIds.Length == 0)
                return;

            foreach (int bizKeyFieldId in bizKeyFieldIds)
            {
                FieldDefine bizKeyField = FindField(bizKeyFieldId);
                if (bizKeyField != null)
                {
                    bool hasError;
                    GetDimensionName(bizKeyField, out hasError);
                }
            }
        }

        /// <summary>
        /// 根据指标编辑器里的<see cref="FieldDefine">指标定义</see>查找其变量名
        /// </summary>
        /// <param name="fieldDefine">指标定义</param>
        /// <param name="hasError">标记变量名是否出错..</param>
        /// <returns>字段变量名</returns>
        public string GetDimensionName(FieldDefine fieldDefine, out bool hasError)
        {
            // On failure, hasError is set and the returned string is an error message rather than
            // a name, so callers must check hasError. Sequence-number, period and the BZ1 case
            // return fixed names and reserve nothing.
            hasError = false;
            if (fieldDefine.ValueType == FieldValueType.TABLESEQNUM)
            {
                if (fieldDefine.ReferField > 0)
                {
                    hasError = true;
                    return "序号维度指标不能引用其他指标";
                }

                return "序号";
            }

            if (fieldDefine.ValueType == FieldValueType.PERIOD_ID)
            {
                return "时期";
            }

            // Matches only an IntProperty of size 2 whose FieldName is exactly "BZ1"
            // (case-sensitive).
            if ((fieldDefine.Type == FieldType.IntProperty && fieldDefine.Size == 2) && "BZ1".Equals(fieldDefine.FieldName))
            {
                return "BZ";
            }

            // 沿着indictor的引用找，最终被指向的是哪个indictor
            while (fieldDefine.ReferField > 0)
            {
                // Each step replaces fieldDefine with the referenced field, so the name comes from
                // the end of the reference chain. The error message names the field whose
                // reference could not be resolved.
                FieldDefine rindictorDef = FindField(fieldDefine.ReferField);
                if (rindictorDef == null)
                {
                    hasError = true;
                    return string.Format("{0}引用指标{1}无效", fieldDefine.ObjCaption, fieldDefine.ReferField);
                }

                fieldDefine = rindictorDef;
            }

            // Allocation example: field A with Code "AREA" takes "AREA". A different instance B
            // with Code "AREA" in table T2, FieldName F2, gets "T2__F2". A third field whose Code
            // and T2__F2 are both taken gets "dim__" plus its ID.
            string dimensionName = fieldDefine.Code;
            FieldDefine dimField;
            if (_usedDimensionNames.TryGetValue(dimensionName, out dimField))
            {
                // Identity is by reference, so the same field loaded as another object would not
                // be recognised; FindField returns the cached instance.
                if (ReferenceEquals(fieldDefine, dimField))
                {
                    return dimensionName;
                }

                dimensionName = fieldDefine.TableName + "__" + fieldDefine.FieldName;
                if (_usedDimensionNames.TryGetValue(dimensionName, out dimField))
                {
                    if (ReferenceEquals(fieldDefine, dimField))
                    {
                        return dimensionName;
                    }

                    // This fallback name is returned without being reserved.
                    return string.Format("dim__{0}", fieldDefine.ID);
                }
            }

            // Reached only when the candidate key is absent, so Add cannot hit a duplicate key.
            _usedDimensionNames.Add(dimensionName, fieldDefine);
            return dimensionName;
        }

        internal DimensionSet GetFieldDimensions(FieldDefine fieldDefine)
        {
            // Resolves through the field's TableName, so the owning table must be findable by
            // name.
            return GetTableDimensions(fieldDefine.TableName);
        }

        internal DimensionSet GetTableDimensions(string tableName)
        {
            TableRunInfo tableInfo = GetTableInfo(tableName);
            return tableInfo.Dimensions;
        }

        internal string GetTableDimension(int tableId)
        {
            TableDefine tableDefine = GetTable(tableId);
            // Goes from the ID to the TableName and then through the name index.
            return GetMasterDimensionName(tableDefine.TableName);
        }

        internal string GetMasterDimensionName(int masterEntityId)
        {
            // Maps the entity view to its storage table and then to that table's single dimension.
            EntityViewDefine ev = _entityController.QueryEntityView(masterEntityId);
            TableDefine masterTable = GetTable(ev.TableID);
            return GetMasterDimensionName(masterTable.TableName);
        }

        internal string GetMasterDimensionName(string tableName)
        {
            TableRunInfo tableInfo = GetTableInfo(tableName);
            // Only tables with a single master dimension are allowed here; with more than one the
            // method throws instead of choosing.
            if (tableInfo.Dimensions.Count > 1)
            {
                throw new IncorrectQueryException("主控维度多于一个，不能调用该方法");
            }

            return tableInfo.Dimensions[0];
        }

        internal bool IsFieldWritable(FieldDefine fieldDefine, bool insertMode)
        {
            // Defaults: key fields are not writable, and dictionary tables are writable.
            return IsFieldWritable(fieldDefine, insertMode, false, true);
        }

        internal bool IsFieldWritable(FieldDefine fieldDefine, bool insertMode, bool keyWritable, bool writeDictionary)
        {
            // Example: a key field in update mode with keyWritable false fails the last check and
            // returns false. CALC fields are never writable, even in insert mode.
            if (fieldDefine.ValueType == FieldValueType.CALC)
            {
                return false;
            }

            // In insert mode every non-CALC field is writable, so the table checks below apply
            // only to updates.
            if (insertMode)
                return true;

            TableRunInfo tableRunInfo = GetTableInfo(fieldDefine.TableName);
            // Dictionary tables are read-only on update unless writeDictionary is true.
            if (!writeDictionary && tableRunInfo.TableDefine.Kind == TableKind.DICTIONARY)
            {
                return false;
            }

            // The row ID field is never writable on update, whatever keyWritable says.
            if (ReferenceEquals(tableRunInfo.RowIDField, fieldDefine))
                return false;

            return keyWritable || !tableRunInfo.IsKeyField(fieldDefine);
        }

        public bool IsPeriodEntity(int tableId)
        {
            TableDefine tableDefine = GetTable(tableId);
            TableRunInfo tableInfo = GetTableInfo(tableDefine.TableName);

            // True only when the table has a single key field and that field holds a period ID.
            return tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ValueType == FieldValueType.PERIOD_ID;
        }

        public ICollection<FieldDefine> GetAllFieldInTable(int tableId)
        {
            // Resolves by ID, so this also works for tables without a TableName, and it builds the
            // run info if needed.
            TableRunInfo tableInfo = GetTableInfo(tableId);
            return tableInfo.Fields;
        }
    }
}

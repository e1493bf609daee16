/*
 * Caches table and field definitions from an IDataDefinitionsRuntimeController and answers lookups
 * by name, code, title and column. The constructor builds the indexes in one pass: tables by name
 * (or by ID text when unnamed), upper-cased parse keys where a clash collapses to null to mark
 * ambiguity, and a reverse map from each referenced field to the fields pointing at it. Find*
 * methods return null on a miss, and Get* methods throw ArgumentException. GetDimensionName
 * assigns dimension names into a registry that GetDimensionField reads back.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.period;
using CaltaFen.Library.Collection;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions {
public class DataDefinitionsCache  {
    public DataDefinitionsCache(IDataDefinitionsRuntimeController controller, IEntityViewRuntimeController entityViewController) {
        DataController = controller;
        EntityViewController = entityViewController;

        // An unnamed table is keyed by its ID as text, the same rule GetTableInfo(TableDefine)
        // uses. Dictionary.Add throws if two tables produce the same key.
        var tableDefines = controller.GetAllTableDefine();
        _tableNameSearch = new Dictionary<string, TableRunInfo>(tableDefines.Count);
        _tableParseSearch = new Dictionary<string, TableRunInfo>(tableDefines.Count * 2);
        _usedDimensionNames = new Dictionary<string, FieldDefine>();
        _fieldReferences = new Dictionary<int, List<FieldDefine>>(100);
        int fieldCount = 0;
        foreach (var tableDefine in tableDefines) {
            TableRunInfo tableInfo = new TableRunInfo(tableDefine, controller.GetAllFieldsInTable(tableDefine.ID));
            if (!string.IsNullOrEmpty(tableDefine.TableName)) {
                _tableNameSearch.Add(tableDefine.TableName, tableInfo);
            } else {
                _tableNameSearch.Add(tableDefine.ID.ToString(), tableInfo);
            }
            AddToParseSearch(tableDefine.Title, tableInfo);
            fieldCount += tableInfo.Fields.Count;
        }

        // Codes are written with the indexer after all titles, so a code always resolves and
        // overrides a title that clashed with it. Example: table A titled "X" and table B coded
        // "x" leave "X" mapped to B. Two codes equal after upper-casing keep the later table.
        foreach (TableRunInfo tableInfo in _tableNameSearch.Values) {
            string tableCode = tableInfo.TableDefine.Code.ToUpper();
            _tableParseSearch[tableCode] = tableInfo;
        }
        
        // Field codes and titles share this one index, so one field's code equal to another
        // field's title becomes ambiguous.
        _fieldParseSearch = new Dictionary<string, FieldDefine>(fieldCount * 2);
        foreach (TableRunInfo tableInfo in _tableNameSearch.Values) {
            // BuildTableInfo receives this cache while the field index is still filling;
            // _usedDimensionNames and _fieldReferences already exist by then.
            tableInfo.BuildTableInfo(this);
            foreach (FieldDefine field in tableInfo.Fields) {
                AddToParseSearch(field.Code, field);
                AddToParseSearch(field.Title, field);

                BuildFieldReferences(field);
            }
        }
    }

    /// <summary>
    /// Adds the starting field to the reference list of every field along its ReferField chain.
    /// Example: A refers to B and B to C gives B:[A] and C:[A], and processing B later makes C:[A,
    /// B]. The walk stops at a field without a positive ReferField, or at one the controller cannot
    /// find.
    /// </summary>
    private void BuildFieldReferences(FieldDefine field) {
        FieldDefine root = field;
        while (field.ReferField > 0) {
            FieldDefine referField = DataController.QueryFieldDefine(field.ReferField);
            if (referField == null) return;
            List<FieldDefine> referenceMappings;
            if (!_fieldReferences.TryGetValue(referField.ID, out referenceMappings)) {
                referenceMappings = new List<FieldDefine>(4);
                _fieldReferences.Add(referField.ID, referenceMappings);
            }
            referenceMappings.Add(root);
            field = referField;
        }
    }
    

    public IDataDefinitionsRuntimeController DataController { get; private set; }
    public IEntityViewRuntimeController EntityViewController { get; private set; }

    #region 建立基础查找表

    private Dictionary<string, TableRunInfo> _tableNameSearch;
    internal IEnumerable<string> TableNames { get { return _tableNameSearch.Keys; } }
    internal IEnumerable<TableRunInfo> TableInfos { get { return _tableNameSearch.Values; } }

    #endregion

    #region 工具

    /// <summary>
    /// ID and code lookups go to the controller, not the local index. Find* passes the controller's
    /// null through, while Get* turns it into an ArgumentException.
    /// </summary>
    public TableDefine FindTable(int tableID) {
        return DataController.QueryTableDefine(tableID);
    }

    public TableDefine GetTable(int tableID) {
        TableDefine tableDefine = DataController.QueryTableDefine(tableID);
        if (tableDefine == null) {
            throw new ArgumentException(string.Format("存储表{0}不存在", tableID));
        }
        return tableDefine;
    }

    public TableDefine FindTableByCode(string tableCode) {
        return DataController.QueryTableDefineByCode(tableCode);
    }

    public TableDefine GetTableByCode(string tableCode) {
        TableDefine tableDefine = DataController.QueryTableDefineByCode(tableCode);
        if (tableDefine == null) {
            throw new ArgumentException(string.Format("存储表{0}不存在", tableCode));
        }
        return tableDefine;
    }

    /// <summary>
    /// This uses the constructor's index, so an unnamed table is found here only by its ID text.
    /// </summary>
    public TableDefine FindTableByTableName(string tableName) {
        TableRunInfo tableDefine;
        if (_tableNameSearch.TryGetValue(tableName, out tableDefine)) {
            return tableDefine.TableDefine;
        }
        return null;
    }

    public TableDefine GetTableByTableName(string tableName) {
        TableDefine tableDefine = FindTableByTableName(tableName);
        if (tableDefine == null) {
            throw new ArgumentException(string.Format("存储表{0}不存在", tableName));
        }
        return tableDefine;
    }

    internal TableRunInfo GetTableInfo(string tableName) {
        TableRunInfo tableDefine;
        if (_tableNameSearch.TryGetValue(tableName, out tableDefine)) {
            return tableDefine;
        }
        throw new ArgumentException(string.Format("存储表{0}不存在", tableName));
    }

    internal TableRunInfo GetTableInfo(TableDefine tableDefine) {
        return GetTableInfo(string.IsNullOrEmpty(tableDefine.TableName) ? tableDefine.ID.ToString() : tableDefine.TableName);
    }

    public bool IsKeyField(FieldDefine fieldDefine) {
        TableRunInfo table = GetTableInfo(fieldDefine.TableName);
        return table.IsKeyField(fieldDefine);
    }
    #endregion

    public FieldDefine FindField(int fieldID) {
        return DataController.QueryFieldDefine(fieldID);
    }

    public FieldDefine GetField(int fieldID) {
        FieldDefine fieldDefine = DataController.QueryFieldDefine(fieldID);
        if (fieldDefine == null) {
            throw new ArgumentException(string.Format("指标{0}不存在", fieldID));
        }
        return fieldDefine;
    }

    public FieldDefine FindFieldByCode(string fieldCode) {
        return DataController.FindFieldDefine(fieldCode);
    }

    public FieldDefine GetFieldByCode(string fieldCode) {
        FieldDefine fieldDefine = DataController.FindFieldDefine(fieldCode);
        if (fieldDefine == null) {
            throw new ArgumentException(string.Format("指标{0}不存在", fieldCode));
        }
        return fieldDefine;
    }

    /// <summary>
    /// Throws when either the table or the column is unknown, whereas QueryFieldByColumnName
    /// returns null in both cases.
    /// </summary>
    public FieldDefine GetFieldByColumnName(string tableName, string columnName) {
        TableRunInfo tableInfo;
        if (_tableNameSearch.TryGetValue(tableName, out tableInfo)) {
            FieldDefine fieldInfo = tableInfo.FindByColumnName(columnName);
            if (fieldInfo != null) {
                return fieldInfo;
            }
        }
        throw new ArgumentException(string.Format("指标{0}[{1}]不存在", tableName, columnName));
    }

    public FieldDefine QueryFieldByColumnName(string tableName, string columnName) {
        TableRunInfo tableInfo;
        if (_tableNameSearch.TryGetValue(tableName, out tableInfo)) {
            FieldDefine fieldInfo = tableInfo.FindByColumnName(columnName);
            return fieldInfo;
        }
        return null;
    }

    #region 可写判断

    public bool IsFieldWritable(FieldDefine fieldDefine, bool insertMode) {
        return IsFieldWritable(fieldDefine, insertMode, false, false);
    }

    /// <summary>
    /// The first matching check decides. Calculated and serial-number fields are always read-only,
    /// and insert mode then allows everything else. The dictionary, row-ID and key rules apply only
    /// in edit mode. Example: a key field is writable in insert mode, but in edit mode only with
    /// keyWritable true.
    /// </summary>
    public bool IsFieldWritable(FieldDefine fieldDefine, bool insertMode, bool keyWritable, bool writeDictionary) {
        //有计算公式，为只读
        if (string.IsNullOrEmpty(fieldDefine.Calculation) == false) {
            return false;
        }

        if (fieldDefine.ValueType == FieldValueType.SERIAL_NUMBER) {
            return false;//序号指标永远只读
        }

        //新增状态永远可写
        if (insertMode) {
            return true;
        }

        //修改状态时构件只读
        TableRunInfo table = GetTableInfo(fieldDefine.TableName);

        if (writeDictionary == false) {
            //  引用型信息数据本身只读
            if (table.TableDefine.Kind == TableKind.DICTIONARY) {
                return false;
            }
        }

        //构件只读
        if (ReferenceEquals(table.RowIDField, fieldDefine)) {
            return false;
        }
        //Key指标只读
        if (keyWritable == false && table.IsKeyField(fieldDefine)) {
            return false;
        }

        return true;
    }
    #endregion

    #region 引用指标和维度

    private Dictionary<int, List<FieldDefine>> _fieldReferences;

    /// <summary>
    /// Returns null rather than an empty list when no field refers to fieldID. Otherwise it returns
    /// the cached list itself.
    /// </summary>
    public List<FieldDefine> GetFieldReferences(int fieldID) {
        List<FieldDefine> references;
        _fieldReferences.TryGetValue(fieldID, out references);
        return references;
    }

    //维度信息缓存
    public DimensionSet GetTableDimensions(string tableName) {
        TableRunInfo tableInfo;
        if (_tableNameSearch.TryGetValue(tableName, out tableInfo)) {
            return tableInfo.Dimensions;
        }
        throw new ArgumentException(string.Format("存储表{0}不存在", tableName));
    }

    public DimensionSet GetTableDimensions(TableDefine tableDefine) {
        return GetTableDimensions(tableDefine.TableName);
    }

    public DimensionSet GetFieldDimensions(int fieldID) {
        FieldDefine fieldDefine = GetField(fieldID);
        return GetTableDimensions(fieldDefine.TableName);
    }

    public DimensionSet GetFieldDimensions(FieldDefine fieldDefine) {
        return GetTableDimensions(fieldDefine.TableName);
    }

    //维度登记
    public string GetDimensionName(FieldDefine fieldDefine) {
        // Delegates to the run info of the field's table, keyed by FieldName.
        TableRunInfo tableInfo = GetTableInfo(fieldDefine.TableName);
        return tableInfo.GetDimensionName(fieldDefine.FieldName);
    }

    /// <summary>
    /// Returns either a name or, with hasError set, an error message in its place, so callers must
    /// check hasError. Sequence, period, the two-character CHAR column BZ1 and the VERSION code get
    /// fixed names. Any other field first follows its ReferField chain, so all fields referring to
    /// one target share that target's name.
    /// </summary>
    internal string GetDimensionName(FieldDefine fieldDefine, out bool hasError) {
        hasError = false;

        if (fieldDefine.ValueType == FieldValueType.SEQUENCE) {
            if (fieldDefine.ReferField > 0) {
                hasError = true;
                return @"序号维度指标不能引用其他指标";
            }
            return "序号";
        }

        if (fieldDefine.ValueType == FieldValueType.PERIOD) {
            return "时期";
        }

        if (fieldDefine.Type == FieldType.CHAR && fieldDefine.Size == 2 && "BZ1".Equals(fieldDefine.FieldName)) {
            return "BZ";
        }

        if ("VERSION".Equals(fieldDefine.Code)) {
            return "版本";
        }

        while (fieldDefine.ReferField > 0) {
            FieldDefine targetField = FindField(fieldDefine.ReferField);
            if (targetField == null) {
                hasError = true;
                return string.Format("{0}引用指标{1}无效", fieldDefine.ObjCaption, fieldDefine.ReferField);
            }
            fieldDefine = targetField;
        }

        FieldDefine dimensionField;
        //如果该表设置了维度名称，则使用该维度名
        TableDefine ownerTable = GetTable(fieldDefine.OwnerTableID);
        if (string.IsNullOrEmpty(ownerTable.DimensionName) == false) {
            if (_usedDimensionNames.TryGetValue(ownerTable.DimensionName, out dimensionField)) {
                if (fieldDefine.Type != dimensionField.Type) {
                    hasError = true;
                    return string.Format(@"{0}和{1}维度名称设置相同，但是数据类型不一致", fieldDefine.ObjCaption, dimensionField.ObjCaption);
                }
            } else {
                _usedDimensionNames.Add(ownerTable.DimensionName, fieldDefine);
            }
            return ownerTable.DimensionName;
        }

        //使用指标编号作为维度名称，重名时使用表名加字段名
        string dimension = fieldDefine.Code;
        string dimension2 = fieldDefine.TableName + "__" + fieldDefine.FieldName;

        if (_usedDimensionNames.TryGetValue(dimension, out dimensionField)) {
            if (ReferenceEquals(fieldDefine, dimensionField)) {
                return dimension;
            }

            dimension = dimension2;
            if (_usedDimensionNames.TryGetValue(dimension, out dimensionField)) {
                if (ReferenceEquals(fieldDefine, dimensionField)) {
                    return dimension;
                }
                return "dim__" + fieldDefine.ID;
            }
        }
        _usedDimensionNames.Add(dimension, fieldDefine);
        
        return dimension;
    }

    private Dictionary<string, FieldDefine> _usedDimensionNames;

    /// <summary>
    /// The fixed period, sequence and BZ names return null, as does any name GetDimensionName never
    /// registered.
    /// </summary>
    public FieldDefine GetDimensionField(string dimension) {
        if ("时期".Equals(dimension)
              || "序号".Equals(dimension)
              || "BZ".Equals(dimension)) {
            return null;
        }

        FieldDefine fieldDefine;
        if (_usedDimensionNames.TryGetValue(dimension, out fieldDefine)) {
            return fieldDefine;
        }
        return null;
    }

    public FieldDefine GetDimensionField(string tableName, string dimension) {
        TableRunInfo tableInfo;
        if (_tableNameSearch.TryGetValue(tableName, out tableInfo)) {
            return tableInfo.GetDimensionField(dimension);
        }
        throw new ArgumentException(string.Format("存储表{0}不存在", tableName));
    }
    #endregion

    #region 复合表

    /// <summary>
    /// True only when the table has a single key field whose value type is PERIOD.
    /// </summary>
    public bool IsPeriodEntity(int tableID) {
        TableDefine tableDefine = GetTable(tableID);
        TableRunInfo tableInfo = GetTableInfo(tableDefine.TableName);
        return tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ValueType == FieldValueType.PERIOD;
    }

    public string GetTableDimension(int tableId) {
        TableDefine table = GetTable(tableId);
        return GetMasterDimensionName(table.TableName);
    }

    /// <summary>
    /// Follows ReferField to the end of the chain; GetField throws if a link is missing.
    /// </summary>
    public int GetKeyReferTable(FieldDefine keyField) {
        while (keyField.ReferField > 0) {
            keyField = GetField(keyField.ReferField);
        }
        return keyField.OwnerTableID;
    }

    /// <summary>
    /// 得到复合表的主控维度信息（返回不含时期、币种、序号）
    /// </summary>
    /// <param name="masterEntityId"></param>
    /// <returns></returns>
    public string GetMasterDimensionName(int masterEntityId) {
        EntityViewDefine masterEntity = EntityViewController.QueryEntityView(masterEntityId);
        TableDefine table = GetTable(masterEntity.TableID);
        return GetMasterDimensionName(table.TableName);
    }


    /// <summary>
    /// Throws IncorrectQueryException for more than one dimension and otherwise returns the first.
    /// </summary>
    public string GetMasterDimensionName(string tableName) {
        TableRunInfo runInfo = GetTableInfo(tableName);
        if (runInfo.Dimensions.Count > 1) {
            throw new IncorrectQueryException("主控维度多于一个，不能调用该方法");
        }
        return runInfo.Dimensions[0];
    }

    #endregion

    #region 统一查询和分析

    /// <summary>
    /// Upper-cases the key and stores the first table that claims it. A different table claiming
    /// the key later sets it to null, and null stays null, so two tables titled "Sales" leave
    /// "SALES" ambiguous.
    /// </summary>
    private void AddToParseSearch(string searchKey, TableRunInfo searchValue) {
        if (string.IsNullOrEmpty(searchKey)) {
            return;
        }
        searchKey = searchKey.ToUpper();
        TableRunInfo oldValue;
        if (!_tableParseSearch.TryGetValue(searchKey, out oldValue)) {
            _tableParseSearch[searchKey] = searchValue;
            return;
        }

        if (oldValue != null && ReferenceEquals(oldValue, searchValue) == false) {
            _tableParseSearch[searchKey] = null;
        }
    }

    /// <summary>
    /// Uses the same rule as for tables, so a field whose code equals its own title stays
    /// resolvable.
    /// </summary>
    private void AddToParseSearch(string searchKey, FieldDefine searchValue) {
        if (string.IsNullOrEmpty(searchKey)) {
            return;
        }
        searchKey = searchKey.ToUpper();
        FieldDefine oldValue;
        if (!_fieldParseSearch.TryGetValue(searchKey, out oldValue)) {
            _fieldParseSearch[searchKey] = searchValue;
            return;
        }

        if (oldValue != null && ReferenceEquals(oldValue, searchValue) == false) {
            _fieldParseSearch[searchKey] = null;
        }
    }

    /// <summary>
    /// Returns null on success and an error message otherwise. The table sign falls back to the
    /// default table name; with neither, the field is looked up across all tables. The signs are
    /// upper-cased before the lookup to match the upper-cased keys.
    /// </summary>
    public string ParseSearchField(string tableSign, string fieldSign, string defaultTableName, out FieldDefine fieldDefine) {
        fieldDefine = null;
        string finalTableName = tableSign;
        if (string.IsNullOrEmpty(finalTableName)) {
            finalTableName = defaultTableName;
        }
        if (string.IsNullOrEmpty(finalTableName)) {
            if (!_fieldParseSearch.TryGetValue(fieldSign.ToUpper(), out fieldDefine)) {
                return string.Format("指标[{0}]不存在", fieldSign);
            }
        } else {
            TableRunInfo tableController;
            if (!_tableParseSearch.TryGetValue(finalTableName.ToUpper(), out tableController)){
                return string.Format("存储表{0}不存在", tableSign);
            }
            // Null is the ambiguity marker left when two tables share a title.
            if (tableController == null) {
                return string.Format("有多个存储表匹配{0}，请使用没有歧义的名称", tableSign);
            }
            if (!tableController.ParseSearchField(fieldSign, out fieldDefine)) {
                return string.Format("指标{0}[{1}]不存在", tableSign, fieldSign);
            }
        }
        // Catches a null from the global field index, and any null left by a successful
        // table-level lookup.
        if (fieldDefine == null) {
            return string.Format("有多个指标匹配{0}[{1}]，请使用没有歧义的名称", tableSign, fieldSign);
        }
        return null;
    }

    private Dictionary<string, TableRunInfo> _tableParseSearch;
    private Dictionary<string, FieldDefine> _fieldParseSearch;
    #endregion
}
}

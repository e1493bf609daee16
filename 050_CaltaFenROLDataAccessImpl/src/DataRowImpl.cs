/*
 * Represents one row of a query result on top of a System.Data.DataRow. Logical field indexes are
 * mapped through the owning table's _fieldsValueIndex, either to a stored DataRow column or to a
 * slot in _evalValues. Public reads run a column-level check and then a cached row-level authority
 * check. Writes are validated against the FieldDefine, compared with the stored value, and only
 * changed values are written, wrapped in the table's BeforeFieldModify/AfterFieldModify calls.
 * Entity properties apply only when the table wrapper is an EntityTableWrapper. GROUPING_ID rollup
 * rows are recognised through a cached grouping flag, and the evaluation methods expose that flag
 * to expressions as GROUPING_FLAG only for the length of one call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.query;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.@var;
using com.miletra.expression.data;
using com.miletra.expression.functions.num;

using ROLConvert = CaltaFen.ROL.DataAccess.Impl.ROLConvert;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.authority;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 查询结果集行
    /// <remarks>
    /// DataRowImpl类存在于IDataRow接口的实现类型中，迫不得已利用时
    /// 可以直接强制转换为DataRowImpl类，但并不提供扩展性！
    /// </remarks>
    /// </summary>
    public class DataRowImpl :
        IDataRow, IResource, IResItem
    {
        /// <summary>
        /// Dimension values that identify this row. RowKeys returns this same instance, so
        /// RetriveOrderKeyValue's write to the "序号" entry changes it in place. Authority checks and
        /// expression evaluation read from it.
        /// </summary>
        readonly DimValueSet _rowKeys;
        /// <summary>
        /// Owning table. It supplies the field layout (_fieldsInfo, _fieldsValueIndex), master
        /// keys, formatting and the modify hooks. Some members cast it to EntityTableBase or
        /// DataTableImpl, and that cast throws if the table is of another type.
        /// </summary>
        internal readonly ReadonlyTableImpl _table;
        /// <summary>
        /// Backing ADO.NET row holding the stored columns. Its RowState decides what ValidateAll
        /// does and whether SetValue attempts the entity-level check.
        /// </summary>
        internal readonly DataRow _dataRow;
        /// <summary>
        /// Slots for fields with no DataRow column. A negative entry c in _fieldsValueIndex maps to
        /// slot -c-1, so -1 reads slot 0 and -3 reads slot 2. The constructor leaves every slot
        /// null.
        /// </summary>
        internal readonly AbstractData[] _evalValues;

        //为true表示整行未初始化，遇到此行数据时如果需要处理才进行初始化
        internal bool _notInitialized;

        //标记指标是由用户修改的还是由新增/合法性校验引起的
        internal DataRowChangeAction _changeAction;

#region 因为权限是行级的，而一个行可能有张成数据时，对应方向上的维值各不相同，因此该属性作为一个缓存
        private int _canRead; //0 未获得  1 有权限  2 无权限
        private int _canWrite; //0 未获得  1 有权限  2 无权限
        /// <summary>
        /// -2 means not yet computed. GroupingFlag replaces it with -1 when the table has no
        /// grouping column, or with the stored GROUPING_ID value, and reuses that result
        /// afterwards.
        /// </summary>
        private int _groupingFlag = -2;
#endregion

        /// <summary>
        /// Only stores references and allocates evalValueCount empty slots. The authority caches
        /// start at 0 (unknown), and _notInitialized keeps its default of false until the table
        /// sets it.
        /// </summary>
        protected internal DataRowImpl(ReadonlyTableImpl table, DimValueSet rowKeys, DataRow dataRow, int evalValueCount)
        {
            this._table = table;
            this._rowKeys = rowKeys;
            this._dataRow = dataRow;
            this._evalValues = new AbstractData[evalValueCount];
        }

        #region IDataRow 成员

        /// <summary>
        /// 获取本行数据的字段结构定义描述。
        /// </summary>
        public IFieldsInfo FieldsInfo
        {
            get { return _table._fieldsInfo; }
        }

        /// <summary>
        /// 通过名称—数值对容器以获取关联字段值的方式获得维度键值值
        /// </summary>
        public INameValueProvider MasterKeys
        {
            get { return _table.MasterKeys; }
        }

        /// <summary>
        /// 主键的结构定义描述
        /// </summary>
        public DimensionSet RowDimensions
        {
            get { return _table.RowDimensions; }
        }

        /// <summary>
        /// 获取本行的关键字维度键值数据指纹
        /// </summary>
        public DimValueSet RowKeys
        {
            get { return _rowKeys; }
        }

        /// <summary>
        /// 获取本行的关键字维度键值数据指纹
        /// </summary>
        public string RowKeyData
        {
            get { return _rowKeys.ToString(); }
        }

        /// <summary>
        /// 获取行关键字中与字段定义关联的维度值。如果行关键字中不包含该维度，则从主关键字中获取
        /// </summary>
        /// <param name="keyField"></param>
        /// <returns></returns>
        public object GetKeyValue(FieldDefine keyField)
        {
            // Maps the field to a dimension name. A dimension that is part of the row dimensions
            // is read from this row's keys; any other dimension is read from the table-wide master
            // keys.
            string fieldDimName = _table.Cache.DataDefinitions.GetDimensionName(keyField);
            if (fieldDimName != null)
            {
                int fieldDimIndex = _table.RowDimensions.IndexOf(fieldDimName);
                if (fieldDimIndex < 0)
                {
                    return _table.MasterKeys[fieldDimName];
                }
                else
                {
                    return _rowKeys[fieldDimName];
                }
            }
            // Fields with no associated dimension give null rather than an exception.
            return null;
        }

        /// <summary>
        /// 数据行的状态
        /// </summary>
        [Obsolete("不再支持", true)]
        public DataRowState RowState
        {
            // The Obsolete attribute is given true as its error flag, so any code that references
            // this property fails to compile. The getter only forwards DataRow.RowState.
            get { return _dataRow.RowState; }
        }

#region 实体相关属性

        /// <summary>
        /// 数据实体标题
        /// </summary>
        public string RowCaption
        {
            get
            {
                // Each entity property returns null when the table wrapper is not an
                // EntityTableWrapper. The caption is formatted text read without authority checks.
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                return InternalGetAsString(table._captionFieldIndex);
            }
        }

        /// <summary>
        /// 数据实体键值
        /// </summary>
        public virtual object EntityKey
        {
            get
            {
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                // When the entity table has no entity key field, the row's own DimValueSet
                // instance is returned as the key, not a value read from a column.
                if (table._entityKeyFieldIndex < 0)
                    return this.RowKeys;
                return this.InternalGet(table._entityKeyFieldIndex);
            }
        }

        /// <summary>
        /// 数据实体键值的字符串表现形式，适合于作为客户端用户输入时输入代码的匹配依据
        /// </summary>
        public string EntityKeyData
        {
            get
            {
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                // String counterpart of EntityKey. It falls back to the formatted row keys and
                // otherwise reads the key field without authority checks.
                if (table._entityKeyFieldIndex < 0)
                    return this.RowKeyData;
                return this.InternalGetAsString(table._entityKeyFieldIndex);
            }
        }

        /// <summary>
        /// 数据实体在选择器中的定位信息（通常用于输入框中显示）
        /// </summary>
        public string EntitySelectInfo
        {
            get
            {
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;

                TableRunInfo tableInfo = table.EntityTable;
                NameValueSet selectString = new NameValueSet();
                // The row ID field takes precedence over a single business key. If the table has
                // neither, the set stays empty.
                if (tableInfo.RowIDField != null)
                {
                    string rowIdDim = table.DataDefinitions.GetDimensionName(tableInfo.RowIDField);
                    selectString[rowIdDim] = this.GetRowIdValue();
                }
                else if (tableInfo.SingleKeyField != null)
                {
                    string singleDim = table.DataDefinitions.GetDimensionName(tableInfo.SingleKeyField);
                    // The value comes from the first entry of _bizKeyFieldIndexes, read without
                    // authority checks.
                    selectString[singleDim] = this.InternalGet(table._bizKeyFieldIndexes[0]);
                }
                StringBuilder strBuf = new StringBuilder(64);
                // The set is written with ':' as its separator argument. A comma is appended in
                // every case, including when the set is empty.
                selectString.ToString(strBuf, ':', false);
                strBuf.Append(',');
                return strBuf.ToString();
            }
        }

        /// <summary>
        /// 数据实体父节点ID
        /// </summary>
        public object ParentEntityKey
        {
            get
            {
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                int parentIndex = table._parentFieldIndex;
                // A negative parent index means the entity has no parent field, so there is no
                // parent key.
                if (parentIndex < 0)
                    return null;
                return this.InternalGet(parentIndex);
            }
        }

        /// <summary>
        /// 数据实体祖先节点ID(不包含自身)
        /// </summary>
        public string[] ParentsEntityKeyDataPath
        {
            get
            {
                var table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                int parentIndex = table._parentFieldIndex;
                // Here a missing parent field gives an empty array, whereas a non-entity table
                // gives null.
                if (parentIndex < 0)
                    return new string[0];
                var parents = new List<string>();
                DataRowImpl key = this;
                // Each pass reads the parent key of the current row and looks that row up in the
                // same entity table. The walk stops when no row carries that key.
                while (true)
                {
                    object parentValue = key.InternalGet(parentIndex);
                    key = ((EntityTableBase)_table).FindByEntityKey(parentValue) as DataRowImpl;
                    if (key == null) break;
                    // A key that is already collected means the parent chain loops. A null entry
                    // is recorded and the walk ends, so after the reversal a looping chain starts
                    // with null.
                    if (parents.IndexOf(key.EntityKeyData) >= 0)
                    {
                        parents.Add(null);
                        break;//防止死循环
                    }
                    parents.Add(key.EntityKeyData);
                }
                var size = parents.Count;
                string[] ancestors = new string[size];
                // Ancestors are collected nearest first and stored in reverse, root first.
                // Example: for C whose parent is B whose parent is A, with A having no parent row,
                // parents is [B, A] and the result is [A, B].
                for (int i = 0; i < size; i++)
                {
                    ancestors[size - i - 1] = parents[i];
                }
                return ancestors;
            }
        }

        /// <summary>
        /// 数据实体在客户端显示时的CSS样式表。
        /// </summary>
        public string EntityCss
        {
            get
            {
                EntityTableWrapper table = _table.TableWrapper as EntityTableWrapper;
                if (table == null)
                    return null;
                // A negative CSS field index means no style column, which gives null.
                if (table._cssFieldIndex >= 0)
                    return this.InternalGetAsString(table._cssFieldIndex);
                else
                    return null;
            }
        }

#endregion

#region 提供给查询使用的方便属性

        /// <summary>
        /// 获得数据记录的ID（用于更新操作）。
        /// <remarks>
        /// ID列属于系统保留内容，建议在开发时，避免使用系统关键字(ID为系统关键字)做字段（主要避免与系统保留的ID列冲突，导致无法取值）
        /// ID：系统保留列（对于FL行级授权时）
        /// EntityKey、BaseDataKey：为兼容基础数据或实体
        /// 字段名 BaseDataKey只为兼容历史系统，该类型字段数据表已经停用,现在保存于rule_data表
        /// </remarks>
        /// </summary>
        public object RowRecID
        {
            get
            {
                // Null when the table has no row ID column; otherwise the key-field reader returns
                // the stored ID.
                int rowIDColIndex = _table.TableWrapper._rowIDColIndex;
                if (rowIDColIndex < 0)
                    return null;
                return this.GetRowIdValue();
            }
        }

        /// <summary>
        /// 数据版本描述语言的起止日期
        /// </summary>
        public DateTime VersionBeginDate
        {
            get
            {
                int dateVersionStart = _table.TableWrapper._beginDateColIndex;
                // Tables without a begin-date column give TableDefine.DateVersionInvalidValue
                // instead of reading the row.
                if (dateVersionStart < 0)
                    return TableDefine.DateVersionInvalidValue;
                return this.GetVersionBeginDate();
            }
        }

        public DateTime VersionEndDate
        {
            get
            {
                // Same rule as VersionBeginDate, applied to the end-date column.
                int dateVersionEnd = _table.TableWrapper._endDateColIndex;
                if (dateVersionEnd < 0)
                    return TableDefine.DateVersionInvalidValue;
                return this.GetVersionEndDate();
            }
        }

        /// <summary>
        /// 获得GROUPING_ID函数返回值（如果有），对于非张成记录将返回-1
        /// </summary>
        public int GroupingFlag
        {
            get
            {
                // Only the -2 sentinel triggers a read, so the DataRow column is read at most once
                // per row object. Every value from -1 up is cached as it is.
                if (_groupingFlag < -1)
                {
                    _groupingFlag = (_table.TableWrapper._groupingFlagColIndex >= 0)
                        ? this.GetGroupingFlag()
                        : -1;
                }
                return _groupingFlag;
            }
        }

#endregion

#region 行级授权

        /// <summary>
        /// 检查填报者是否有权限读取本记录
        /// </summary>
        /// <returns>有权限返回TRUE，否则FALSE</returns>
        public bool CanReadRecord
        {
            get
            {
                // Rollup rows are always readable. _canRead is forced to 1 on every call, which
                // also overrides any value set through ModifyAuthority or SetRecordAccess.
                if (GroupingFlag >= 0)
                {
                    //如果是张成每行都可读
                    _canRead = 1;
                }
                else if (_canRead == 0 && !_notInitialized)
                {
                    // Entity tables that do not filter by authority skip the lookup. Every other
                    // table, or an entity table with filtering on, asks DataAuthority.
                    if (_table is EntityTableBase && !((EntityTableBase)_table).FilterRowByAuthority)
                    {
                        //实体查询可能仅仅出于显示目的访问，这种情况下不进行行级授权
                        _canRead = 1;
                    }
                    else
                    {
                        // The lookup receives a new set built from the row keys with the master
                        // keys copied in. _rowKeys itself is not modified.
                        NameValueSet rowKeys = new NameValueSet(_rowKeys);
                        rowKeys.CopyValues(_table.MasterKeys, true, true);
                        _canRead = DataAuthority.CanReadRecord(_table.Context,
                            _table.DefaultTaskId,
                            _table.TableWrapper._authTableId,
                            _table.DataAreaCode,
                            _table.QueryVersionStartDate,
                            _table.QueryVersionDate,
                            rowKeys) ? 1 : 2;
                    }
                }
                // The cached states are 0 (unknown), 1 (allowed) and 2 (denied). An uninitialized
                // row that has nothing cached stays at 0 and therefore reads as allowed until it
                // is initialized.
                return _canRead < 2;
            }
        }

        /// <summary>
        /// 检查填报者是否有权限修改本记录
        /// </summary>
        /// <returns>有权限返回TRUE，否则FALSE</returns>
        public bool CanWriteRecord
        {
            get
            {
                // Same caching scheme as CanReadRecord, but with no shortcut for rollup rows or
                // entity tables. Every initialized row gets a DataAuthority write lookup on first
                // use.
                if (_canWrite == 0 && !_notInitialized)
                {
                    NameValueSet rowKeys = new NameValueSet(_rowKeys);
                    rowKeys.CopyValues(_table.MasterKeys, true, true);
                    _canWrite = DataAuthority.CanWriteRecord(_table.Context,
                        _table.DefaultTaskId,
                        _table.TableWrapper._authTableId,
                        _table.DataAreaCode,
                        _table.QueryVersionStartDate,
                        _table.QueryVersionDate,
                        rowKeys) ? 1 : 2;
                }
                // As with reading, both 0 and 1 count as allowed; only a cached 2 denies.
                return _canWrite < 2;
            }
        }

        /// <summary>
        /// 调整本记录的操作权限
        /// </summary>
        /// <param name="canRead"></param>
        /// <param name="canWrite"></param>
        public void ModifyAuthority(bool canRead, bool canWrite)
        {
            // Overwrites both caches so that later checks skip DataAuthority. Passing false stores
            // 2, which denies access until the cache is overwritten again.
            _canRead = canRead ? 1 : 2;
            _canWrite = canWrite ? 1 : 2;
        }

        /// <summary>
        /// 调整本记录的操作权限
        /// </summary>
        /// <param name="canRead"></param>
        /// <param name="canWrite"></param>
        internal void SetRecordAccess(bool canRead, bool canWrite)
        {
            // Internal twin of ModifyAuthority with the identical effect on both caches.
            _canRead = canRead ? 1 : 2;
            _canWrite = canWrite ? 1 : 2;
        }

        #endregion

        /// <summary>
        /// 用于存放数据行的私有状态信息
        /// </summary>
        public object UserFlag { get; set; }
#endregion

        #region 数据处理辅助方法
        /// <summary>
        /// 根据指定字段数据要求截断小数位
        /// </summary>
        /// <param name="calcResult"></param>
        /// <param name="queryField"></param>
        /// <returns></returns>
        public static AbstractData TruncDecimalDigits(DefinitionsCache cache, int fieldUid, AbstractData calcResult)
        {
            // Resolves the uid to a traced query field. An unknown uid returns calcResult
            // unchanged.
            QueryField queryField = cache.QueryAllocator.GetTracedQueryField(fieldUid);
            if (queryField != null)
            {
                return TruncDecimalDigits(cache, queryField, calcResult);
            }
            return calcResult;
        }

        /// <summary>
        /// 根据指定字段数据要求截断小数位
        /// </summary>
        /// <param name="calcResult"></param>
        /// <param name="queryField"></param>
        /// <returns></returns>
        public static AbstractData TruncDecimalDigits(DefinitionsCache cache, QueryField queryField, AbstractData calcResult)
        {
            // A null data value is passed through untouched, so precision checks apply only to
            // real values.
            if (calcResult.isNull)
                return calcResult;
            // A field missing from the definitions, or a type other than float or decimal, leaves
            // the value unchanged.
            FieldDefine fieldDefine = cache.DataDefinitions.GetFieldByColumnName(queryField.TableName, queryField.FieldName);
            if (fieldDefine != null)
            {
                switch (fieldDefine.Type)
                {
                    case FieldType.FT_FLOAT:
                        {
                            // Floats are converted to double and rounded to the field's
                            // FractionDigits by Round.RoundFloat. No range check is made.
                            double fd = Convert.ToDouble(calcResult.AsFloat);
                            return AbstractData.valueOf(Round.RoundFloat(fd, fieldDefine.FractionDigits));
                        }
                    case FieldType.FT_DECIMAL:
                        {
                            int scale = fieldDefine.FractionDigits;
                            // The integer width is Size minus scale; for example Size 10 with 2
                            // fraction digits gives 8. The magnitude limit is
                            // ROLConvert.MaxDecimalValues at that index, and a value at or above
                            // it throws InvalidDataValueException.
                            int intPart = fieldDefine.Size - scale;
                            decimal decimalValue = calcResult.AsCurrency;
                            decimal maxValue = ROLConvert.MaxDecimalValues[intPart];
                            if (Math.Abs(decimalValue) >= maxValue)
                            {
                                throw new InvalidDataValueException(
                                    string.Format("{0}的值超出设定精度范围", fieldDefine.ObjCaption),
                                    fieldDefine.ID);
                            }
                            // Math.Round on decimal uses round-half-to-even by default. For
                            // example 2.345 becomes 2.34 and 2.355 becomes 2.36.
                            return AbstractData.valueOf(Math.Round(decimalValue, scale));
                        }
                    default:
                        break;
                }
            }
            return calcResult;
        }

        /// <summary>
        /// 统计字符串的长度，一个中文计作两个字符（包括falg标记为true的换行或回车符也占用两个字符）
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        public static int AnsiLength(string strData)
        {
            // Null and empty both count as 0.
            if (string.IsNullOrEmpty(strData))
            {
                return 0;
            }
            int strLength = strData.Length;
            int nLength = strData.Length;
            for (int index = 0; index < strLength; index++)
            {
                // Starts from the character count and adds one for each char whose code is above
                // 255. For example "a中" gives 2 + 1 = 3, while characters from 128 to 255 still
                // count once.
                nLength += (strData[index] > 255 ? 1 : 0);
            }
            return nLength;
        }

        /// <summary>
        /// 根据指定字段定义，验证ROL数据值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object DoValidateFieldValue(FieldDefine fieldDefine, object value)
        {
            // DBNull and wrapped AbstractData values are normalised first, so the null rule and
            // the type switch see a plain CLR value.
            if (object.ReferenceEquals(value, DBNull.Value))
            {
                value = null;
            }
            if (value is AbstractData)
            {
                value = ((AbstractData)value).AsObject;
            }
            // The required-field check runs before any conversion. A null value on a nullable
            // field returns null without reaching the switch.
            if (!fieldDefine.Nullable && value == null)
            {
                throw new InvalidDataValueException(
                    string.Format("{0}的值不允许为空", fieldDefine.ObjCaption),
                    fieldDefine.ID);
            }
            if (value == null)
            {
                return null;
            }
            switch (fieldDefine.Type)
            {
                case FieldType.FT_DECIMAL:
                    {
                        int scale = fieldDefine.FractionDigits;
                        int intPart = fieldDefine.Size - scale;
                        // Convert.ToDecimal accepts numbers and numeric strings; any other input
                        // throws from the conversion, before the range check.
                        decimal decimalValue = Convert.ToDecimal(value);
                        decimal maxValue = ROLConvert.MaxDecimalValues[intPart];
                        if (Math.Abs(decimalValue) >= maxValue)
                        {
                            throw new InvalidDataValueException(
                                string.Format("{0}的值超出设定精度范围", fieldDefine.ObjCaption),
                                fieldDefine.ID);
                        }
                        // Same range limit and half-to-even rounding as TruncDecimalDigits, but it
                        // returns a plain decimal rather than AbstractData.
                        return Math.Round(decimalValue, scale);
                    }
                case FieldType.FT_FLOAT:
                    {
                        double fd = Convert.ToDouble(value);
                        return Round.RoundFloat(fd, fieldDefine.FractionDigits);
                    }
                case FieldType.FT_STRING:
                    {
                        string str = Convert.ToString(value);
                        // A string that is too long throws rather than being shortened. Example:
                        // with Size 4, "ab中" measures 4 and passes, while "ab中文" measures 6 and
                        // throws.
                        if (str != null &&
                            AnsiLength(str) > fieldDefine.Size)
                        {
                            throw new InvalidDataValueException(
                                    string.Format("{0}的值超出设定长度", fieldDefine.ObjCaption),
                                    fieldDefine.ID);
                        }
                        return str;
                    }
                case FieldType.FT_INTEGER:
                    // Convert.ToInt32 rounds fractional numbers half to even (2.5 becomes 2, 3.5
                    // becomes 4). A string such as "2.5" throws FormatException.
                    return Convert.ToInt32(value);
                case FieldType.FT_BOOL:
                    {
                        // Booleans are stored as 1 or 0. A boxed int counts as true only when
                        // positive, so 5 gives 1 and -1 gives 0. Other inputs go through
                        // Convert.ToBoolean, where "true" gives 1.
                        bool bv = value is int ? ((int)value) > 0 : Convert.ToBoolean(value);
                        return bv ? 1 : 0;
                    }
                case FieldType.FT_DATE:
                    return Convert.ToDateTime(value);
                case FieldType.FT_DATETIME:
                    return Convert.ToDateTime(value);
                case FieldType.FT_GUID:
                    // Strings are parsed with the Guid constructor. Any other non-Guid value makes
                    // the cast throw InvalidCastException.
                    if (value is string) { value = new Guid((string)value); }
                    return (Guid)value;
                default:
                    break;
            }
            // Types not listed in the switch are returned unchanged after the null handling.
            return value;
        }

        /// <summary>
        /// 根据指定字段定义，验证ROL数据值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public object ValidateFieldValue(FieldDefine fieldDefine, object value)
        {
            // Instance form of DoValidateFieldValue. DirectSet and InternalSet call it before
            // comparing values, so comparisons see normalised values.
            return DataRowImpl.DoValidateFieldValue(fieldDefine, value);
        }
        #endregion

        #region 数据获取
        internal object GetRowIdValue()
        {
            // The row ID is read with the key-field reader, not the normal-field reader used for
            // the dates and the grouping flag.
            return DataRowWrapper.ReadKeyFieldValue(_dataRow, _table.TableWrapper._rowIDColIndex);
        }

        /// <summary>
        /// 获得数据版本描述语言的起始日期值。如果数据表不支持数据版本，将始终返回CaltaFen.ROL.Definations.TableDefine.DATE_VERSION_INVALID_VALUE表示无意义的值
        /// </summary>
        /// <returns></returns>
        private DateTime GetVersionBeginDate()
        {
            // Called only after VersionBeginDate has confirmed the column index is non-negative.
            // The stored value is unboxed straight to DateTime.
            return (DateTime)DataRowWrapper.ReadNormalFieldValue(_dataRow, _table.TableWrapper._beginDateColIndex);
        }

        /// <summary>
        /// 获得数据版本描述语言的终止日期值。如果数据表不支持数据版本，将始终返回CaltaFen.ROL.Definations.TableDefine.DATE_VERSION_INVALID_VALUE表示无意义的值
        /// </summary>
        /// <returns></returns>
        private DateTime GetVersionEndDate()
        {
            return (DateTime)DataRowWrapper.ReadNormalFieldValue(_dataRow, _table.TableWrapper._endDateColIndex);
        }

        /// <summary>
        /// 获得GROUPING_ID函数的计算值
        /// </summary>
        /// <returns></returns>
        private int GetGroupingFlag()
        {
            // Called only when the grouping column exists. Convert.ToInt32 accepts whatever
            // numeric type the query returned.
            return Convert.ToInt32(DataRowWrapper.ReadNormalFieldValue(_dataRow, _table.TableWrapper._groupingFlagColIndex));
        }

        /// <summary>
        /// 检查下标为fieldIndex的字段是否为分组求和后的聚合列，如果是则返回true，同时nullValue返回合计值为空时返回的默认数据，否则返回false
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <param name="nullValue"></param>
        /// <returns></returns>
        private bool CheckGroupBySummarizingNull(int fieldIndex, out AbstractData nullValue)
        {
            // Only tables with grouping columns have this map. The map key is a field index and
            // the mask marks that field's GROUPING_ID bit.
            SortedList<int, BitMaskAndNullValue> groupings = _table._grpByColsInGroupingId;
            if (groupings != null)
            {
                int groupingId = this.GroupingFlag;
                BitMaskAndNullValue bitmask;
                // The field counts as rolled up when the row's GROUPING_ID shares a bit with the
                // field's mask. Example: GROUPING_ID 2 with mask 2 gives 2 & 2 = 2, true; with
                // mask 1 it gives 0, false. Detail rows (0) and non-grouping rows (-1) never
                // match.
                if (groupingId > 0 && groupings.TryGetValue(fieldIndex, out bitmask))
                {
                    if ((groupingId & bitmask.BitMask) > 0)
                    {
                        nullValue = bitmask.NullValue;
                        return true;
                    }
                }
            }
            nullValue = null;
            return false;
        }

        /// <summary>
        /// 获得指定字段下标所在列的值。
        /// <remarks>
        /// 本方法要求进行行级授权检查，并且检查返回的字段值是否可读，由于进行行级授权检查代价高昂，因此单个行数据访问数据时应尽量使用GetValue()方法，
        /// </remarks>
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        public AbstractData GetValue(int fieldIndex)
        {
            // The column-level check comes first and throws AuthorizationException. The costlier
            // row-level check runs only for fields that have a FieldDefine, so fields without one
            // skip it.
            if (!_table._fieldsInfo.GetCanRead(fieldIndex))
                throw new AuthorizationException();
            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
            if (fieldDefine != null && !this.CanReadRecord)
                throw new AuthorizationException();
            // A non-negative entry is a DataRow column index; a negative entry points into
            // _evalValues.
            int col = _table._fieldsValueIndex[fieldIndex];
            if (col >= 0)
            {
                AbstractData value;
                FieldType fieldType = _table._fieldsInfo.GetDataType(fieldIndex);
                FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldIndex);
                // FieldKeyInfos gives the reader this row, its table and the field index, so each
                // read builds a new one.
                value = DataRowWrapper.ReadFieldValue(fieldType, _dataRow, col, fieldKeyInfos);
                return value;
            }
            else
            {
                // The evaluated slot is returned as stored, so it can be null if it has not been
                // filled.
                return _evalValues[-col - 1];
            }
        }

        /// <summary>
        /// 内部使用的获取代码，前提已经进行了行级授权并且所有附属记录已经被获取到行
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        internal object InternalGetValue(int fieldIndex)
        {
            // Skips every authority check, and unwraps the value to a plain object.
            int col = _table._fieldsValueIndex[fieldIndex];
            if (col >= 0)
            {
                FieldType fieldType = _table.FieldsInfo.GetDataType(fieldIndex);
                FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldIndex);
                AbstractData value = DataRowWrapper.ReadFieldValue(fieldType, _dataRow, col, fieldKeyInfos);
                return value == null ? null : value.AsObject;
            }
            else
            {
                // Unlike the stored-column branch there is no null guard here, so an unfilled slot
                // throws NullReferenceException.
                return _evalValues[-col - 1].AsObject;
            }
        }

        internal object InternalGet(int fieldIndex)
        {
            // Uses the untyped ReadFieldValue overload, so no field type is passed. The entity
            // properties and ParentsEntityKeyDataPath read through this method.
            int col = _table._fieldsValueIndex[fieldIndex];
            if (col >= 0)
            {
                FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldIndex);
                return DataRowWrapper.ReadFieldValue(_dataRow, col, fieldKeyInfos);
            }
            else
            {
                return _evalValues[-col - 1].AsObject;
            }
        }

        /// <summary>
        /// 获得指定字段定义的值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public AbstractData GetValue(FieldDefine fieldDefine)
        {
            // Fields that are not in the result set throw ArgumentException instead of being
            // looked up.
            int fieldIndex = _table._fieldsInfo.IndexOf(fieldDefine);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", fieldDefine.ObjCaption));
            return this.GetValue(fieldIndex);
        }

        /// <summary>
        /// 获得指定数据链接定义的值
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        public AbstractData GetValue(DataLinkDefine dataLink)
        {
            // Data links are resolved to a field index in the same field list as field
            // definitions.
            int fieldIndex = _table._fieldsInfo.IndexOf(dataLink);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", dataLink.ObjCaption));
            return this.GetValue(fieldIndex);
        }

        public string GetAsStringPassAuth(int fieldIndex)
        {
            // Formats the value with no column or row authority check.
            return this.InternalGetAsString(fieldIndex);
        }

        /// <summary>
        /// 获得指定字段下标所在列的值的字符串表示
        /// 注意：
        /// 不同数据类型的格式有不同的规定:
        /// F_DATE，F_DATETIME：JVM缺省日期长格式返回
        /// F_DECIMAL：返回原始值，或根据查询结果中对于本数值字段上的最大位数限定进行四舍五入后的值，小数位不补足，无千位分隔号
        /// F_INTEGER，F_NATURAL：返回原始值，无千位分隔号
        /// F_FLOAT：返回原始值，或根据查询结果中对于本数值字段上的最大位数限定进行四舍五入后的值，小数位不补足，无千位分隔号
        /// F_STRING：返回原始值，字符串左右无空格
        /// F_BOOLEAN：返回“是”或“否”的值
        /// 
        /// 对于GROUPING_ID函数产生的字段返回指标的nullValue
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        public string GetAsString(int fieldIndex)
        {
            // Unlike GetValue, a denied read returns the table's NotAuthorizedShowString instead
            // of throwing.
            if (!_table._fieldsInfo.GetCanRead(fieldIndex))
                return _table._dataFormat.NotAuthorizedShowString;

            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
            if (fieldDefine != null && !this.CanReadRecord)
                return _table._dataFormat.NotAuthorizedShowString;
            // The FieldDefine already fetched is passed on, which avoids a second lookup.
            return InternalGetAsString(fieldIndex, fieldDefine);
        }

        /// <summary>
        /// 内部使用的获取代码，前提已经进行了行级授权并且所有附属记录已经被获取到行
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        internal string InternalGetAsString(int fieldIndex)
        {
            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
            return this.InternalGetAsString(fieldIndex, fieldDefine);
        }

        internal string InternalGetAsString(int fieldIndex, FieldDefine fieldDefine)
        {
            AbstractData nullValue;
            // For a rolled-up column the fixed string "_" is returned; the nullValue found by the
            // check is not used.
            if (this.CheckGroupBySummarizingNull(fieldIndex, out nullValue))
                return "_";
            int col = _table._fieldsValueIndex[fieldIndex];
            if (col >= 0)
            {
                FieldType fieldType = _table._fieldsInfo.GetDataType(fieldIndex);
                FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldIndex);

                object value = DataRowWrapper.ReadFieldValue(_dataRow, col, fieldKeyInfos);
                // When the table carries amount-conversion info, money-measure fields are
                // formatted with its fraction digits instead of the field's own digits.
                var amtCI = _table.AmountConversionInfo;
                if (amtCI == null)
                {
                    return _table._dataFormat.FormatData(value, fieldType, fieldDefine == null ? -1 : fieldDefine.FractionDigits,
                        fieldDefine == null ? null : fieldDefine.ShowFormat);
                }
                // Example: a money field defined with 4 fraction digits, under conversion info
                // giving 2, is formatted with 2. Without a FieldDefine, -1 digits and a null
                // format are passed.
                return _table._dataFormat.FormatData(value, fieldType, fieldDefine == null ? -1 : (fieldDefine.IsMoneyMeasure ? amtCI.FractionDigits : fieldDefine.FractionDigits),
                    fieldDefine == null ? null : fieldDefine.ShowFormat);
            }
            else
            {
                // Evaluated slots are formatted by the AbstractData overload, with no digit or
                // format hints.
                return _table._dataFormat.FormatData(_evalValues[-col - 1]);
            }
        }

        /// <summary>
        /// 获得指定字段定义的值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public string GetAsString(FieldDefine fieldDefine)
        {
            int fieldIndex = _table._fieldsInfo.IndexOf(fieldDefine);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", fieldDefine.ObjCaption));
            return this.GetAsString(fieldIndex);
        }

        /// <summary>
        /// 获得指定数据链接定义的值
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        public string GetAsString(DataLinkDefine dataLink)
        {
            int fieldIndex = _table._fieldsInfo.IndexOf(dataLink);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", dataLink.ObjCaption));
            return this.GetAsString(fieldIndex);
        }
        #endregion

        #region 数据设置
        internal void DirectSet(int columnIndex, FieldDefine fieldDefine, object value)
        {
            // Validates, then writes only when the value differs. It never calls BeforeFieldModify
            // or AfterFieldModify, so this write is invisible to those hooks.
            value = this.ValidateFieldValue(fieldDefine, value);
            if (DataRowWrapper.IsFieldValueChanged(_dataRow, columnIndex, value))
            {
                FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldDefine);
                DataRowWrapper.WriteFieldValue(_dataRow, columnIndex, value, fieldKeyInfos);
            }
        }

        internal void InternalSet(int fieldIndex, object value)
        {
            object oldValue;
            int columnIndex = _table._fieldsValueIndex[fieldIndex];
            // An unchanged value returns early, before any hook, so hooks fire only for real
            // changes. This overload does no validation.
            if (!DataRowWrapper.IsFieldValueChanged(_dataRow, columnIndex, value, out oldValue))
            {
                return;
            }
            // The object returned by BeforeFieldModify is passed unchanged to AfterFieldModify
            // together with the previous value, linking the two calls for one write.
            object auditVisitor = _table.BeforeFieldModify(this, fieldIndex, value);
            FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table, fieldIndex);
            DataRowWrapper.WriteFieldValue(_dataRow, columnIndex, value,
                fieldKeyInfos);
            this._table.AfterFieldModify(this, fieldIndex, oldValue, auditVisitor);
        }

        internal void InternalSet(int fieldIndex, FieldDefine fieldDefine, object value)
        {
            object oldValue;
            int columnIndex = _table._fieldsValueIndex[fieldIndex];
            // Validation runs before the comparison. Example: for a decimal field with scale 2,
            // 1.005 is normalised to 1.00, and if 1.00 is already stored nothing is written and no
            // hook fires.
            value = ValidateFieldValue(fieldDefine, value);
            if (!DataRowWrapper.IsFieldValueChanged(_dataRow, columnIndex, value, out oldValue))
            {
                return;
            }
            object auditVisitor = _table.BeforeFieldModify(this, fieldIndex, value);
            FieldKeyInfos fieldKeyInfos = new FieldKeyInfos(this, _table,
                fieldDefine, this.FieldsInfo.GetDataType(fieldIndex));
            DataRowWrapper.WriteFieldValue(_dataRow, columnIndex, value,
                fieldKeyInfos);
            this._table.AfterFieldModify(this, fieldIndex, oldValue, auditVisitor);
        }

        /// <summary>
        /// 设置指定字段下标所在列的值，抛出AuthorizationException表示被授权机制拒绝
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <param name="value"></param>
        public void SetValue(int fieldIndex, object value)
        {
            // The column write check is given _notInitialized, so fields may be writable depending
            // on whether the row is initialized yet.
            if (!_table._fieldsInfo.GetCanWrite(fieldIndex, _notInitialized))
                throw new AuthorizationException();
            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
            // Fields with no FieldDefine, such as evaluated ones, are always read-only here.
            if (fieldDefine == null)
                throw new ArgumentException(string.Format("第{0}列数据不允许修改", fieldIndex));
            //事实表数据传统的ROL行级授权检查在插入时是通比的
            //修改更新时没有意义
            bool finalCheck = false;
            // Newly added rows skip the entity check and always go through the row-level
            // CanWriteRecord.
            if (this._dataRow.RowState != DataRowState.Added)
            {
                EntityViewDefine realEntityDefine = null;
                if (_table.TryGetEntityViewByFiled(fieldDefine, out realEntityDefine))
                {
                    finalCheck = true; //由于对实体直接修改的授权是基于实体本身的，因此张成记录不授权
                    //添加实体权限检查
                    TableRunInfo realTable = _table.Cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
                    // The entity key comes from the first dimension of the entity's table, taken
                    // from the row keys or, failing that, from MasterKeys. If the key is found in
                    // neither, no entity check is made and the row-level check runs instead.
                    object entityKey = this.RowKeys[realTable.Dimensions[0]];
                    if (entityKey == null)
                    {
                        entityKey = this._table.MasterKeys[realTable.Dimensions[0]];
                    }
                    if (entityKey != null)
                    {
                        if (!DataAuthority.CanOperateEntity(_table.Context,
                            realEntityDefine, _table.DataAreaCode, entityKey, CaltaFen.ROL.DataAccess.Authority.EntityOperations.Update,
                            _table.QueryVersionStartDate, _table.QueryVersionDate))
                            throw new AuthorizationException();
                    }
                    else
                    {
                        // No entity key was found, so the row-level write check below decides
                        // instead.
                        finalCheck = false;
                    }
                }
            }
            // Runs whenever the entity check did not apply or could not run. A passed entity check
            // replaces the row-level check.
            if (!finalCheck && !this.CanWriteRecord)
                throw new AuthorizationException();
            // Validation, change detection and the modify hooks all happen in this call.
            this.InternalSet(fieldIndex, fieldDefine, value);
        }

        /// <summary>
        /// 设置指定字段定义的值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <param name="value"></param>
        public void SetValue(FieldDefine fieldDefine, object value)
        {
            // Resolves the definition to an index, so the index overload's authority rules apply.
            int fieldIndex = _table._fieldsInfo.IndexOf(fieldDefine);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", fieldDefine.ObjCaption));
            this.SetValue(fieldIndex, value);
        }

        /// <summary>
        /// 设置指定数据链接定义的值
        /// </summary>
        /// <param name="dataLink"></param>
        /// <param name="value"></param>
        public void SetValue(DataLinkDefine dataLink, object value)
        {
            int fieldIndex = _table._fieldsInfo.IndexOf(dataLink);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", dataLink.ObjCaption));
            this.SetValue(fieldIndex, value);
        }

        /// <summary>
        /// 设置指定字段下标所在列的字符串值
        /// {@link ls3#FT_CURRENCY}、F_DECIMAL：根据当前账套中该币种或数值计量单位属性中保存的金额精度进行进行四舍五入，去掉千位分隔号，
        /// 报表一侧可以在数据保存时自动在XX.XX的小数位数后添上合适的0进行补足，以保证数据的准确性、一致性和传输性；
        /// F_INTEGER、F_NATURAL等：如果填入的值中已经带有小数位数或千位分隔符，则将被去掉，数字左右的空格将被去掉；
        /// F_FLOAT：根据数据定义中该列数据的小数位数定义要求进行四舍五入，去掉千位分隔号；
        /// F_STRING：如果填入的值长度超出数据定义中要求的上限，则进行截取，左右的空格将被去掉；一个中文计作两个字符（包括flag标记为true的换行或回车符也占用两个字符）
        /// F_BOOLEAN类型数据不可设置为字符串，一侧类型不匹配的异常。
        /// </summary>
        /// <param name="fieldIndex"></param>
        /// <param name="value"></param>
        public void SetAsString(int fieldIndex, string value)
        {
            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
            if (fieldDefine == null)
                throw new ArgumentException(string.Format("第{0}列数据不允许修改", fieldIndex));
            // The text is parsed by the table's data format into a typed value. SetValue then
            // applies all authority checks and validation to it.
            this.SetValue(fieldIndex, _table._dataFormat.ParseData(fieldDefine, value));
        }

        /// <summary>
        /// 设置指定字段定义的字符串值
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <param name="value"></param>
        public void SetAsString(FieldDefine fieldDefine, string value)
        {
            int fieldIndex = this._table._fieldsInfo.IndexOf(fieldDefine);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", fieldDefine.ObjCaption));
            this.SetAsString(fieldIndex, value);
        }

        /// <summary>
        /// 设置指定数据链接定义的字符串值
        /// </summary>
        /// <param name="dataLink"></param>
        /// <param name="value"></param>
        public void SetAsString(DataLinkDefine dataLink, string value)
        {
            int fieldIndex = this._table._fieldsInfo.IndexOf(dataLink);
            if (fieldIndex < 0)
                throw new ArgumentException(string.Format("{0}不在查询结果集内", dataLink.ObjCaption));
            this.SetAsString(fieldIndex, value);
        }

        internal void Delete()
        {
            // Uses standard DataRow.Delete: an Added row is removed from its table and becomes
            // Detached; other rows are marked Deleted.
            this._dataRow.Delete();
        }
        #endregion

        #region 指标校验
        /// <summary>
        /// 校验行记录记录数据，除对行级授权情况依据主键字段数据检查授权情况外**不检查维度授权情况（因为在修改和插入等条件
        /// 下不能调用本方法）
        /// </summary>
        public void ValidateAll()
        {
            this.ValidateAll(false);
        }

        /// <summary>
        /// 校验行记录记录数据，除对行级授权情况依据主键字段数据检查授权情况外**不检查维度授权情况（因为在修改和插入等条件
        /// 下不能调用本方法）
        /// </summary>
        public void ValidateAll(bool ignoreLogicCheck)
        {
            // A row that was not initialized is initialized through DelayInitRow first, so the
            // authority caches and GetCanWrite below see an initialized row.
            if (this._notInitialized)
            {
                ((DataTableImpl)_table).DelayInitRow(this._rowKeys, this, _dataRow);
                _notInitialized = false;
            }
            // Rows in Unchanged, Detached or Deleted state are left alone.
            switch (this._dataRow.RowState)
            {
                case DataRowState.Unchanged:
                case DataRowState.Detached:
                case DataRowState.Deleted:
                    break;
                case DataRowState.Added:
                    //对于新插入的数据行直接设置任何校验后均能成功的数据来保证最终提交没有问题
                    ((DataTableImpl)_table).Recalculate(this, this._dataRow, false);
                    // With ignoreLogicCheck set, added rows skip both the per-field re-validation
                    // and VerifyDataRow.
                    if (ignoreLogicCheck)
                        break;
                    for (int fieldIndex = 0,fieldCount = _table._fieldsInfo.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                    {
                        // Only fields writable in the now-initialized state are re-checked. Each
                        // stored value is passed back through DirectSet, where a type or range
                        // failure throws InvalidDataValueException.
                        if (_table._fieldsInfo.GetCanWrite(fieldIndex, _notInitialized))
                        {
                            FieldDefine fieldDefine = _table._fieldsInfo.GetFieldDefine(fieldIndex);
                            int columnIndex = _table._fieldsValueIndex[fieldIndex];
                            this.DirectSet(columnIndex, fieldDefine, this._dataRow[columnIndex]);
                        }
                    }
                    ((DataTableImpl)_table).VerifyDataRow(this, this._dataRow);
                    break;
                case DataRowState.Modified:
                    //对于修改的行使用完整校验来准备数据
                    ((DataTableImpl)_table).Recalculate(this, this._dataRow, false);
                    // Modified rows are recalculated, but their fields are not re-validated one by
                    // one; only the row-level VerifyDataRow runs, and only when logic checks are
                    // on.
                    if (!ignoreLogicCheck)
                        ((DataTableImpl)_table).VerifyDataRow(this, this._dataRow);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 刷新序号维度
        /// </summary>
        public void RetriveOrderKeyValue()
        {
            DimensionInfo dim;
            // Acts only when the loop dimension "序号" exists and has a column. The stored value is
            // then copied into the row keys, replacing the existing entry.
            if (_table.TableWrapper._loopDimensionInfos.TryGetValue("序号", out dim)
                && dim != null && dim.ColIndex >= 0)
            {
                RowKeys["序号"] =
                    DataRowWrapper.ReadKeyFieldValue(_dataRow, dim.ColIndex);
            }
        }

        /// <summary>
        /// 对本行数据的字段数据求任意公式。
        /// <remarks>
        /// 表达式内可以使用#字段名单引用当前记录的指定字段的值，但是
        /// 表达式引用的字段必须是当前查询中存在的字段
        /// 使用DIMN(维度名)可以获得指定维度值，使用MDIMN(维度名)获得丰富行关键字的附加维度值。
        /// 如果查询类型有公式，则公式中可以使用字段名直接引用其他字段。
        /// </remarks>
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public AbstractData Evaluate(string expression)
        {
            // The text is turned into an expression by the table on every call; callers that
            // repeat a formula can pass a built Expression instead.
            return this.Evaluate(_table.BuildExpression(expression));
        }

        /// <summary>
        /// 对本行数据的字段数据求任意计算式。
        /// <remarks>
        /// 表达式内可以使用#字段名单引用当前记录的指定字段的值，但是
        /// 表达式引用的字段必须是当前查询中存在的字段
        /// 使用DIMN(维度名)可以获得指定维度值，使用MDIMN(维度名)获得丰富行关键字的附加维度值。
        /// 如果查询类型有公式，则公式中可以使用字段名直接引用其他字段。
        /// </remarks>
        /// </summary>
        /// <param name="exprNode"></param>
        /// <returns></returns>
        public AbstractData Evaluate(Expression exprNode)
        {
            Variable groupingFlagVar = null;
            // The execution context belongs to the table wrapper and is shared across rows.
            // CurrentDimValues is set to this row's prepared values and is not reset afterwards.
            ExprExecContext execContext = _table.TableWrapper._execContext;
            execContext.CurrentDimValues = _table.TableWrapper.PrepareDataRow(this);
            try
            {
                int groupingFlag = this.GroupingFlag;
                if (groupingFlag >= 0)
                {
                    // For grouping rows the GROUPING_FLAG variable, when declared, holds this
                    // row's flag during evaluation; the finally block sets it back to -1.
                    groupingFlagVar = ((ExecutorContext)execContext.GlobalContext).Variables.find("GROUPING_FLAG");
                    if (groupingFlagVar != null)
                    {
                        groupingFlagVar.Value = groupingFlag;
                    }
                }
                return exprNode.GetResult(execContext);
            }
            catch (KeyNotFoundException)
            {
                // A lookup miss inside the expression is reported as an ExpressionException about
                // referencing indicators outside the selected columns.
                throw new ExpressionException("求值表达式不能访问查询已选择列之外的指标");
            }
            finally
            {
                if (groupingFlagVar != null)
                {
                    groupingFlagVar.Value = -1;
                }
            }
        }

        /// <summary>
        /// 对本行数据运行特定的运算式，运算式中可以引用当前记录中的任何字段的数据（字段名可以具有ls3#前缀）
        /// <remarks>
        /// 表达式内可以使用#字段名单引用当前记录的指定字段的值，但是
        /// 表达式引用的字段必须是当前查询中存在的字段
        /// 使用DIMN(维度名)可以获得指定维度值，使用MDIMN(维度名)获得丰富行关键字的附加维度值。
        /// 如果查询类型有公式，则公式中可以使用字段名直接引用其他字段。
        /// </remarks>
        /// </summary>
        /// <param name="exprNode"></param>
        /// <param name="exprExecContext"></param>
        /// <returns></returns>
        public AbstractData Evaluate(Node exprNode, ExprExecContext exprExecContext)
        {
            // Uses the caller's context. Its dimension set is reused when it is a NameValueSet;
            // otherwise a new set is created and attached to the context.
            NameValueSet evalDimValues = exprExecContext.CurrentDimValues as NameValueSet;
            if (evalDimValues == null)
            {
                evalDimValues = new NameValueSet();
                exprExecContext.CurrentDimValues = evalDimValues;
            }
            // Master keys are copied in first and row keys second, on top of any values the set
            // already holds.
            evalDimValues.CopyValues(_table.MasterKeys, true, true);
            evalDimValues.CopyValues(RowKeys, true, true);
            // LocalContext is saved so it can be restored in finally even if evaluation throws.
            object prevLocalContext = exprExecContext.LocalContext;
            Variable groupingFlagVar = null;
            try
            {
                // Field references in the expression are resolved against this row through a
                // DataRowAccessor that wraps it.
                exprExecContext.LocalContext = new DataRowAccessor(this, evalDimValues);
                int groupingFlag = this.GroupingFlag;
                if (groupingFlag >= 0)
                {
                    groupingFlagVar = ((ExecutorContext)exprExecContext.GlobalContext).Variables.find("GROUPING_FLAG");
                    if (groupingFlagVar != null)
                    {
                        groupingFlagVar.Value = groupingFlag;
                    }
                }
                return exprNode.GetResult(exprExecContext);
            }
            catch (KeyNotFoundException)
            {
                throw new ExpressionException("求值表达式不能访问查询已选择列之外的指标");
            }
            finally
            {
                // Only LocalContext and GROUPING_FLAG are restored; the merged dimension values
                // stay in the caller's context.
                exprExecContext.LocalContext = prevLocalContext;
                if (groupingFlagVar != null)
                {
                    groupingFlagVar.Value = -1;
                }
            }
        }

        /// <summary>
        /// 对本行数据运行特定的运算式，运算式中可以引用当前记录中的任何字段的数据（字段名可以具有ls3#前缀）
        /// <remarks>
        /// 表达式内可以使用#字段名单引用当前记录的指定字段的值，但是
        /// 表达式引用的字段必须是当前查询中存在的字段
        /// 使用DIMN(维度名)可以获得指定维度值，使用MDIMN(维度名)获得丰富行关键字的附加维度值。
        /// 如果查询类型有公式，则公式中可以使用字段名直接引用其他字段。
        /// </remarks>
        /// </summary>
        /// <param name="formulaExpressions"></param>
        public void RunFormulas(List<Expression> formulaExpressions)
        {
            Variable groupingFlagVar = null;
            ExprExecContext execContext = _table.TableWrapper._execContext;
            // Same shared-context setup as Evaluate(Expression). The formulas run in list order
            // against this row.
            execContext.CurrentDimValues = _table.TableWrapper.PrepareDataRow(this);
            try
            {
                int groupingFlag = this.GroupingFlag;
                if (groupingFlag >= 0)
                {
                    groupingFlagVar = ((ExecutorContext)execContext.GlobalContext).Variables.find("GROUPING_FLAG");
                    if (groupingFlagVar != null)
                    {
                        groupingFlagVar.Value = groupingFlag;
                    }
                }
                // Each result is discarded. The first KeyNotFoundException stops the remaining
                // formulas and is rethrown as an ExpressionException.
                foreach (Expression exprNode in formulaExpressions)
                {
                    exprNode.GetResult(execContext);
                }
            }
            catch (KeyNotFoundException)
            {
                throw new ExpressionException("公式不能访问查询已选择列之外的指标");
            }
            finally
            {
                if (groupingFlagVar != null)
                {
                    groupingFlagVar.Value = -1;
                }
            }
        }

        /// <summary>
        /// 数据版本对应的版本。
        /// </summary>
        public DataVersion Version
        {
            get
            {
                // When data versions are supported, the version number is read from the "版本"
                // loop-dimension column. Otherwise DataVersion.DefaultVersion is returned.
                if (DataVersion.IsSupportDataVersion)
                    return DataVersion.GetVersion(
                        Convert.ToInt32(
                            DataRowWrapper.ReadKeyFieldValue(this._dataRow,
                            this._table.TableWrapper._loopDimensionInfos["版本"].ColIndex)
                            ));
                return DataVersion.DefaultVersion;
            }
        }

        #region IResource 成员

        /// <summary>
        /// 资源节点在父资源中的唯一性键值，同一父节点下的子资源键值应不同。通常情况应是实体表的OID字段
        /// </summary>
        public object ResKey
        {
            get {
                // The fallback order is entity key, then row record ID, then row keys as text. An
                // entity table without a key field already returns the row key set from EntityKey.
                var key = this.EntityKey;
                if (key == null)key = this.RowRecID;
                if (key == null) key = this.RowKeys.ToString();
                return key;
            }
        }

        /// <summary>
        /// 资源节点用于显示的用户标题，建议与界面显示相同。
        /// </summary>
        public string Title
        {
            get {
                // Uses the entity caption first, then the row record ID as text, then the row keys
                // as text.
                string t = this.RowCaption;
                if (t == null && this.RowRecID != null) t = this.RowRecID.ToString();
                if (t == null) t = this.RowKeys.ToString();
                return t; 
            }
        }

        #endregion
    }
}

/*
 * Wraps one ADO.NET DataRow of a design-time entity table and serves reads and writes by column
 * index or by field definition, checking column range and read/write permission through the
 * table's query helper before touching the row. A row is built in one of two ways: around a
 * DataRow that already holds every key, where the key set is read back from its columns, or from a
 * supplied key set, where an order value may be generated and the keys are written into the
 * DataRow. Default-value expressions are evaluated in dependency order, which the nested Graph
 * derives by topological sort and where a cycle is rejected. Every value write funnels into
 * DoSetValue, which validates the value, skips unchanged values and brackets the real write with
 * the table's before- and after-modify hooks. Members that have no design-time meaning throw
 * NotSupportedException.
 */
using com.miletra.authority.resources;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
    /// <summary>
    /// 设计期实体表的数据行包装类。
    /// </summary>
    class DesignEntityRow : IDesignDataRow
    {
        #region 字段定义

        /// <summary>
        /// 所在的实体表。
        /// </summary>
        protected readonly DesignEntityDataTable _entityTable;

        /// <summary>
        /// 数据行的主键行键值集合。
        /// </summary>
        protected readonly DimValueSet _rowKeys;

        /// <summary>
        /// 被包装的物理ADO.NET数据源行。
        /// <remarks>
        /// 存储物理数据的DataRow。注意，此属性除了框架外的其他代码不允许访问。
        /// </remarks>
        /// </summary>
        protected readonly DataRow _dataRow;

        /// <summary>
        /// 计算默认值时使用的表达式执行上下文。
        /// </summary>
        private ExprExecContext _exprExecContext;

        /// <summary>
        /// 创建一个新的实体数据行及数据源行，其中已包装传进来的数据源行，且此数据行的各行键值都由数据源行确定。<para/>
        /// 构造函数初始化了各行键值，并以此为依据在后台执行数据空行初始化行中的各行键值。
        /// </summary>
        /// <param name="entityTable">新的数据行所在的实体表。</param>
        /// <param name="dataRow">已经创建好的后台对应的数据源行。</param>
        /// <returns>新的数据行。</returns>
        public static DesignEntityRow NewEntityRowWithAllValue(DesignEntityDataTable entityTable, DataRow dataRow)
        {
            // Goes through the constructor that reads the key set back out of the DataRow's key
            // columns, so every key column must end up non-null or construction throws
            // InvalidDataException.
            return new DesignEntityRow(entityTable, dataRow);
        }

        /// <summary>
        /// 使用行键数组构造新的实体数据行及数据源行中的各行键值。 
        /// <remarks>新数据行中其余指标的值为默认值。数据源行中的各行键值与新实体行的各行行键一致。</remarks>
        /// </summary>
        /// <param name="entityTable">新的数据行所在的实体表。</param>
        /// <param name="keyValueSet">新数据行的行键大小数组。</param>
        /// <param name="dataRow">已经创建好的后台对应的数据源行。</param>
        /// <returns>新的数据行</returns>
        public static DesignEntityRow NewEntityRowWithKeyValueSet(DesignEntityDataTable entityTable, DimValueSet keyValueSet, DataRow dataRow)
        {
            // Goes through the key-set constructor: the supplied keys may have their order
            // dimension replaced and are then written into the DataRow's key columns, overwriting
            // what those columns held.
            return new DesignEntityRow(entityTable, keyValueSet, dataRow);
        }

        /// <summary>
        /// 创建一个新的实体数据行的对象，并不用实际修改数据库中的数据。并以传进来的数据源行作为后台数据源。
        /// <remarks>
        /// 1、新的实体数据行此时的值全为默认值，且已设置了新的数据行键值；
        /// 2、传进来的数据源行的各行键已由调用者设置为与新实体数据行对应的行键；
        /// 3、数据源行的其他物理值为数据库中的默认值。
        /// </remarks>
        /// </summary>
        /// <param name="entityTable">新的数据行所在的实体表。</param>
        /// <param name="keyValueSet">新数据行的行键大小数组。</param>
        /// <param name="dataRow">已经创建好的后台对应的数据源行。</param>
        /// <returns>新的数据行。</returns>
        public static DesignEntityEmptyRow NewEmptyRow(DesignEntityDataTable entityTable, DimValueSet keyValueSet, DataRow dataRow)
        {
            // Builds the empty-row subclass from the same three arguments as the key-set path.
            return new DesignEntityEmptyRow(entityTable, keyValueSet, dataRow);
        }

        /// <summary>
        /// [protected]Initializes a new instance of the <see cref="DesignEntityRow"/> class.
        /// </summary>
        /// <param name="entityTable">The entity table.</param>
        /// <param name="rowKeys">The row keys.</param>
        /// <param name="dataRow">The data row.</param>
        protected DesignEntityRow(DesignEntityDataTable entityTable, DimValueSet rowKeys, DataRow dataRow)
        {
            // All three fields are assigned before InitDimDefaultValue runs, because it reads both
            // _rowKeys and _dataRow.
            this._entityTable = entityTable;
            this._rowKeys = rowKeys;
            _dataRow = dataRow;
            // false selects the path that writes _rowKeys into the DataRow rather than reading
            // keys out of it.
            InitDimDefaultValue(false);
        }

        /// <summary>
        /// Used when the DataRow already carries all values; the row keys are derived from it
        /// rather than passed in.
        /// </summary>
        protected DesignEntityRow(DesignEntityDataTable entityTable, DataRow dataRow)
        {
            this._entityTable = entityTable;
            _dataRow = dataRow;
            // Starts with an empty key set over the table's row dimensions;
            // InitDimDefaultValue(true) fills it from the DataRow's key columns.
            this._rowKeys = new DimValueSet(this._entityTable.RowDimensions);
            this.InitDimDefaultValue(true);
        }

        /// <summary>
        /// 如果此表为只读表则抛出异常
        /// </summary>
        /// <param name="updateMode"></param>
        protected internal void CheckIsReadOnlyAndThrowEx(UpdateMode updateMode)
        {
            if (this._entityTable.IsReadOnly)
            {
                // updateMode only supplies the operation text shown in the message.
                throw new InvalidOperationException(string.Format("此行所在表为只读表，不允许{0}", updateMode.UpdateModeStr));
            }
        }

        /// <summary>
        /// 检查指定的指标定义是否已经添加到表内，并以out的形式返回指标定义在查询结果集中的列号。
        /// </summary>
        /// <param name="fieldDefine">已创建的指标定义对象。</param>
        /// <param name="columnIndex">返回属性在查询结果集中的列号。</param>
        protected void CheckFieldDefineIsAdded(FieldDefine fieldDefine, out int columnIndex)
        {
            // A field that was not part of the query has no column position, so it can be neither
            // read nor written through this row.
            if (!_entityTable.EntityQueryHelper.TryGetColumnIndex(fieldDefine, out columnIndex))
            {
                throw new ArgumentException(string.Format("无法设置指标{0}的值，请查询时添加此指标", fieldDefine.ID));
            }
        }

        /// <summary>
        /// 检查列号是否有效，以及该列是否允许写入，否则抛出异常。
        /// </summary>
        /// <param name="fieldIndex">指标在查询结果集中列号的索引。</param>
        protected virtual void CheckFieldCanWriteAndThrowWhenInvalid(int fieldIndex, UpdateMode updateMode)
        {
            // The checks run in a fixed order: read-only table first, then column range, then
            // column permission, so a read-only table is reported even for a bad index.
            CheckIsReadOnlyAndThrowEx(updateMode);
            VerifyColumnIndex(fieldIndex);
            FieldsInfoImpl fieldInfos = this._entityTable.EntityQueryHelper.FieldInfos;
            // Without FieldInfos there is no permission data; writes are refused outright here,
            // whereas the read check lets such columns through.
            if (fieldInfos == null)
            {
                throw new DataRowAuthorityException(string.Format("列{0}的指标不是通过AddColumn进行添加的，不能设置列{0}的值", fieldIndex), this._entityTable.DataFormat.NotAuthorizedShowString);
            }

            FieldDefine fieldDefine = this._entityTable.EntityQueryHelper.FieldInfos.GetFieldDefine(fieldIndex);
            // The second argument tells GetCanWrite whether this row is newly added, so a column
            // may be writable on insert but not on edit, or the reverse.
            if (!_entityTable.EntityQueryHelper.FieldInfos.GetCanWrite(fieldIndex, _dataRow.RowState == DataRowState.Added))
            {
                throw new DataRowAuthorityException(string.Format("不能设置列{0}----指标为{1}的值", fieldIndex, fieldDefine.Code), this._entityTable.DataFormat.NotAuthorizedShowString);
            }
        }

        /// <summary>
        /// 检查列号是否有效，以及该列是否允许读取，否则抛出异常。
        /// </summary>
        /// <param name="fieldIndex">指标查询在结果集中的索引。</param>
        protected virtual void CheckFieldCanReadAndThrowWhenInvalid(int fieldIndex)
        {
            VerifyColumnIndex(fieldIndex);
            FieldsInfoImpl fieldInfos = this._entityTable.EntityQueryHelper.FieldInfos;
            // 空表无任何权限信息，不做读权限检查
            if (fieldInfos == null)
            {
                // Only column range is checked for tables without permission data, so every
                // in-range column is readable.
                return;
            }
            FieldDefine fieldDefine = this._entityTable.EntityQueryHelper.FieldInfos.GetFieldDefine(fieldIndex);
            if (!_entityTable.EntityQueryHelper.FieldInfos.GetCanRead(fieldIndex))
            {
                throw new DataRowAuthorityException(string.Format("无法读取列{0}----指标为{1}的值", fieldIndex, fieldDefine.Code), this._entityTable.DataFormat.NotAuthorizedShowString);
            }
        }

        /// <summary>
        /// 检查列号是否是有效的
        /// </summary>
        /// <param name="columnIndex">列号索引。</param>
        protected void VerifyColumnIndex(int columnIndex)
        {
            // The message names ColumnCount as the upper bound; the actual validity test is
            // whatever IsColumnIndexInvalid decides.
            if (_entityTable.EntityQueryHelper.IsColumnIndexInvalid(columnIndex))
            {
                throw new ArgumentException(string.Format("列号值{0}越界，可查的列号范围为0~{1}", columnIndex, _entityTable.EntityQueryHelper.ColumnCount));
            }
        }
        #endregion

        #region 初始化

        /// <summary>
        /// 根据数据行的值生成维度值集合
        /// 要求对应的字段的索引已经有效
        /// </summary>
        /// <returns></returns>
        protected DimValueSet GetDimValueSetByRow()
        {
            // Walks the table's key fields and fills only those whose dimension belongs to the row
            // dimensions; key fields of other dimensions are skipped.
            DimValueSet dimValueSet = new DimValueSet(this.RowDimensions);
            string dimension;
            object rowKeyValue;
            object rowKeyValueInDb;
            foreach (FieldDefine keyField in this._entityTable.EntityTableRunInfo.DimFields)
            {
                dimension = this._entityTable.EntityTableRunInfo.GetDimensionName(keyField.FieldName);
                if (string.IsNullOrEmpty(dimension))
                {
                    // Every key field must map to a dimension name; one that does not aborts the
                    // whole key-set build.
                    throw new ApplicationException(string.Format("无法查找到指标{0}对应的维度名", keyField.FieldName));
                }
                if (dimValueSet.Dimensions.Contains(dimension))
                {
                    // Reads the raw key value from the DataRow column the query helper names for
                    // this field.
                    rowKeyValueInDb = DataRowWrapper.ReadKeyFieldValue(this._dataRow, this._entityTable.EntityQueryHelper.GetColumnName(keyField));
                    if (rowKeyValueInDb == null || rowKeyValueInDb is DBNull)
                    {
                        // An empty key column triggers default evaluation restricted to the
                        // key-field graph, which only fills columns that currently read as null;
                        // the column is then read once more.
                        InitOtherDefaultValue(true);
                        rowKeyValueInDb = DataRowWrapper.ReadKeyFieldValue(this._dataRow, this._entityTable.EntityQueryHelper.GetColumnName(keyField));
                    }
                    // A key still holding DBNull is stored as null, so InitDimDefaultValue's
                    // HasAnyNull check rejects the row.
                    rowKeyValue = rowKeyValueInDb is DBNull ? null : rowKeyValueInDb;
                    dimValueSet[dimension] = rowKeyValue;
                }
            }
            return dimValueSet;
        }

        /// <summary>
        /// Writes each value of _rowKeys into the DataRow column of the key field for that
        /// dimension, replacing whatever the column held.
        /// </summary>
        protected void SetDataRowByKeyValueSet()
        {
            // 保证主键字段和维度对应
            if (!this._rowKeys.Dimensions.Equals(this.RowDimensions))
            {
                // The dimensions must match exactly because each key value is paired with its
                // field by position in _rowKeys.Dimensions.
                throw new ArgumentException(string.Format("dimValueSet的维度{0}与RowDimensions的维度{1}不一致", this._rowKeys, this.RowDimensions));
            }
            // 把行主键值写入新的实体行和数据行
            for (int j = 0, dimCount = this._rowKeys.Count; j < dimCount; j++)
            {
                object oneKeyValue = this._rowKeys[j];
                // Each dimension resolves to its key field, and the field resolves to a DataRow
                // column name through the query helper.
                FieldDefine keyField = this._entityTable.EntityTableRunInfo.GetDimensionField(this._rowKeys.Dimensions[j]);
                if (keyField == null)
                {
                    throw new NullReferenceException(string.Format("没有查找到维度{0}对应的指标", this._rowKeys.Dimensions[j]));
                }
                // 赋新的主键值
                if (oneKeyValue == null)
                {
                    // A null key is stored as DBNull.Value, the ADO.NET marker for an empty
                    // column.
                    this._dataRow[this._entityTable.EntityQueryHelper.GetColumnName(keyField)] = DBNull.Value;
                }
                else
                {
                    this._dataRow[this._entityTable.EntityQueryHelper.GetColumnName(keyField)] = oneKeyValue;
                }
            }
        }

        /// <summary>
        /// When the table has an order field whose dimension is one of the row keys, a fresh value
        /// from OrderGenerator.NewStringOrder(10) replaces whatever the caller put in that key.
        /// </summary>
        private void GenerateRowOrder()
        {
            TableRunInfo tableRunInfo = _entityTable.EntityQueryHelper.EntityTableRunInfo;
            if (tableRunInfo.OrderField != null)
            {
                string dimension = tableRunInfo.GetDimensionName(tableRunInfo.OrderField.FieldName);
                // An order field whose dimension is not among the row dimensions is left
                // untouched.
                if (_rowKeys.Dimensions.Contains(dimension))
                {
                    _rowKeys[dimension] = OrderGenerator.NewStringOrder(10);
                }
            }
        }

        /// <summary>
        /// 初始化行键的值
        /// </summary>
        protected void InitDimDefaultValue(bool hasDataRowContainAllValue)
        {
            // 若含有一个业务实体数据行对象却还未建立主键，说明此时包装了一个数据源行已经具有所有值但还未建立实体数据行的情况，需要建立主键信息。
            if (hasDataRowContainAllValue)
            {
                // Copies the values read back from the DataRow into the empty key set the
                // constructor created.
                this._rowKeys.CopyValues(GetDimValueSetByRow(), true, true);
                // Any key dimension left null after reading and default evaluation makes the row
                // unusable, so construction fails here.
                if (this._rowKeys.HasAnyNull())
                {
                    throw new InvalidDataException("请保证所有主键都设置了有效的值！");
                }
            }
            else
            {
                // 初始化序次生成规则
                //维度值序次自动生成
                GenerateRowOrder();
                // 设置数据行值
                SetDataRowByKeyValueSet();
            }
        }

        /// <summary>
        /// 初始化非维度指标的默认值
        /// </summary>
        protected void InitNonDimFieldDefaultValue()
        {
            // Evaluates defaults over the graph of all table fields, not only key fields; neither
            // constructor in this class calls it.
            InitOtherDefaultValue(false);
        }

        #region 初始化默认值
        /// <summary>
        ///  设置新数据行的其它字段的默认值
        /// </summary>
        /// <param name="isInitDimField"></param>
        private void InitOtherDefaultValue(bool isInitDimField)
        {
            // A new expression context is made on each call. The query helper is set as its local
            // context and marked with this row as the current calculation row, and that mark stays
            // on the shared helper after the method returns.
            this._exprExecContext = new ExprExecContext(new ROLExecContext(_entityTable.Context));
            this._exprExecContext.LocalContext = this._entityTable.EntityQueryHelper;
            _entityTable.EntityQueryHelper._currentCalRow = this;
            TableRunInfo tableInfo = this._entityTable.EntityQueryHelper.EntityTableRunInfo;
            // The topological order puts every field after the fields its default refers to. If
            // B's default reads A, A is filled first, so B's expression sees A's value already in
            // the DataRow.
            ICollection<FieldDefine> topoOrder = GetTopoOrderFields(this._entityTable, isInitDimField);
            Parser formulaParser = this._entityTable.Cache.CreateFormulaParser(_entityTable.EntityQueryHelper.TaskId, false);
            int columnIndex;
            foreach (FieldDefine fieldDefine in topoOrder)
            {
                // Fields without a default still appear in the order as graph vertices and are
                // simply passed over.
                if (string.IsNullOrEmpty(fieldDefine.DefaultValue))
                    continue;
                // The order field is skipped because its value comes from GenerateRowOrder, not
                // from a default expression.
                if (tableInfo.OrderField == null || tableInfo.OrderField.ID != fieldDefine.ID)
                {
                    // Every field with a default that reaches this point must be among the query
                    // columns; otherwise the whole initialisation stops with ArgumentException.
                    if (!this._entityTable.EntityQueryHelper.TryGetColumnIndex(fieldDefine, out columnIndex))
                    {
                        throw new ArgumentException(string.Format("指标【{0}[{1}]】没有添加到查询列中。", fieldDefine.TableName, fieldDefine.Code));
                    }
                    object currValue = DataRowWrapper.ReadNormalFieldValue(this._dataRow, columnIndex);
                    // Only a column whose current read returns null is filled, so values already
                    // present in the DataRow are never overwritten by defaults.
                    if (currValue == null)
                    {
                        string expStr = fieldDefine.DefaultValue;
                        // The default text is parsed again here; the Graph constructor parsed the
                        // same text only to find its field references.
                        Expression expNode = formulaParser.parseEvalExpression(expStr);
                        object result = expNode.GetResult(_exprExecContext).AsObject;
                        // The result is written straight into the DataRow, bypassing DoSetValue,
                        // so no permission check, validation or modify hook runs for defaults.
                        DataRowWrapper.WriteKeyFieldValue(this._dataRow, columnIndex, result);
                    }
                }
            }
        }

        /// <summary>
        /// 获取默认值拓扑序列。
        /// </summary>
        /// <param name="entityTable"></param>
        /// <param name="isInitDimValue"></param>
        /// <returns></returns>
        private ICollection<FieldDefine> GetTopoOrderFields(DesignEntityDataTable entityTable, bool isInitDimValue)
        {
            // A new graph is built on every call; with isInitDimValue set, only key fields and the
            // fields their defaults refer to become vertices.
            Graph graph = new Graph(this._entityTable, isInitDimValue);
            List<FieldDefine> topoOrder = graph.GetTopoOrder();
            return topoOrder;
        }
        #endregion

        #region 写日志

        internal void WriteLog(LogKind logKind, string description, string detail)
        {
            // Logs through AppUtils.LogOutsideTransaction with "数据管理" as the last argument to
            // LogUtils.NewLogInfo.
            AppUtils.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(logKind, description, detail, 0, "数据管理"));
        }
        #endregion
        #endregion

        public virtual object ResKey
        {
            get
            {
                // Falls back from EntityKey to RowRecID. EntityKey already returns RowKeys when
                // there is no entity-key column, so RowRecID is consulted only when that column
                // exists but holds null.
                object resKey = this.EntityKey ?? this.RowRecID;
                if (resKey == null)
                {
                    // Last fallback: the key set's string form.
                    resKey = this.RowKeys.ToString();
                }
                return resKey;
            }
        }

        public virtual DataRow DataRow
        {
            get { return this._dataRow; }
        }

        public virtual string Title
        {
            get
            {
                // Prefers the joined caption columns, then the row identifier's string, then the
                // key set's string form.
                string caption = this.RowCaption;
                if (caption == null && this.RowRecID != null)
                {
                    caption = this.RowRecID.ToString();
                }
                string title = caption;
                if (caption == null)
                {
                    title = this.RowKeys.ToString();
                    caption = title;
                }

                return title;
            }
        }

        /// <summary>
        /// 获得此数据行的列信息查询实例。
        /// </summary>
        public IFieldsInfo FieldsInfo
        {
            get { return _entityTable.FieldsInfo; }
        }

        #region IDataRow 成员

        /// <summary>
        /// 所在数据表的主键信息；但如果数据行的实体表不含主键列时，则本属性引用为空。
        /// </summary>
        public INameValueProvider MasterKeys
        {
            get { return _entityTable.MasterKeys; }
        }

        /// <summary>
        /// 获得此数据行的本身主键指标的维度集合。
        /// </summary>
        public DimensionSet RowDimensions
        {
            get { return this._entityTable.RowDimensions; }
        }

        /// <summary>
        /// 获得此数据行的本身主键指标的维度值集合。
        /// </summary>
        public virtual DimValueSet RowKeys
        {
            get { return _rowKeys; }
        }

        /// <summary>
        /// 本行的行主键值
        /// </summary>
        public virtual string RowKeyData
        {
            get { return this._rowKeys.ToString(); }
        }

        /// <summary>
        /// 获取行主键对应的某一主键指标的值
        /// </summary>
        /// <param name="keyField"></param>
        /// <returns></returns>
        public virtual object GetKeyValue(FieldDefine keyField)
        {
            string dimension = this._entityTable.EntityTableRunInfo.GetDimensionName(keyField.FieldName);
            if (dimension != null)
            {
                int index = this._entityTable.RowDimensions.IndexOf(dimension);
                if (index < 0)
                {
                    return this.MasterKeys[dimension];
                }
                return this._rowKeys[dimension];
            }
            return null;
        }
        /// <summary>
        /// 获得此数据行的查询状态。
        /// </summary>
        [Obsolete("不再支持", true)]
        public DataRowState RowState
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 引用数据行的标识列的值；数据行没有标识时，本属性引用为空。
        /// </summary>
        public virtual Object RowRecID
        {
            get
            {
                // The identifier is read only when the query has a row-field column; reading it
                // still requires read permission on that column.
                if (!this._entityTable.EntityQueryHelper.IsColumnIndexInvalid(this._entityTable.EntityQueryHelper.RowFieldColumnIndex))
                {
                    return GetRowIdValue();
                }
                return null;
            }
        }

        /// <summary>
        /// 业务名称说明，多个指标连接在一起组合成的实体标题。
        /// </summary>
        public virtual string RowCaption
        {
            get
            {
                // Caption columns are formatted one by one with GetAsString and joined with no
                // separator: caption columns holding "North" and "01" give "North01".
                int[] captionFieldsColumnIndexes = _entityTable.EntityQueryHelper.CaptionFieldsColumnIndex;
                if ((captionFieldsColumnIndexes != null) && captionFieldsColumnIndexes.Length > 0)
                {
                    string[] captions = new string[captionFieldsColumnIndexes.Length];
                    for (int index = 0; index < captions.Length; index++)
                    {
                        // Each caption column goes through the read-permission check, so an
                        // unreadable caption column makes RowCaption throw.
                        captions[index] = this.GetAsString(captionFieldsColumnIndexes[index]);
                    }
                    return string.Join(string.Empty, captions);
                }
                return null;
            }

        }

        /// <summary>
        /// 实体主键字段备用行键（不可索引字段权限过滤时可用）    
        /// </summary>
        public virtual object EntityKey
        {
            get
            {
                int entityFieldIndex = this._entityTable.EntityQueryHelper.EntityKeyFieldColumnIndex;
                // Without an entity-key column the key set itself is returned, so EntityKey yields
                // a value even on tables that lack that column.
                if (_entityTable.EntityQueryHelper.IsColumnIndexInvalid(entityFieldIndex))
                {
                    return this.RowKeys;
                }
                return this.InternalGet(entityFieldIndex);
            }
        }

        /// <summary>
        /// 实体主键字段备用行键（不可索引字段权限过滤时可用）字符串形式
        /// 
        /// </summary>
        public virtual string EntityKeyData
        {
            get
            {
                // The string counterpart of EntityKey: formatted column text when the column
                // exists, otherwise the key set's string form.
                int entityFieldIndex = _entityTable.EntityQueryHelper.EntityKeyFieldColumnIndex;
                if (_entityTable.EntityQueryHelper.IsColumnIndexInvalid(entityFieldIndex))
                {
                    return this.RowKeyData;
                }
                return this.GetAsString(entityFieldIndex);
            }
        }

        public virtual string EntitySelectInfo
        {
            get
            {
                DesignEntityQueryHelper queryHelper = _entityTable.EntityQueryHelper;
                TableRunInfo tableRunInfo = queryHelper.EntityTableRunInfo;
                NameValueSet nameValueSet = new NameValueSet();
                // The row-field value is preferred; the single key field is used only when there
                // is no row field, and with neither the set stays empty.
                if (queryHelper.RowField != null)
                {
                    string dimension = tableRunInfo.GetDimensionName(queryHelper.RowField.FieldName);
                    nameValueSet[dimension] = GetRowIdValue();
                }
                else if (tableRunInfo.SingleKeyField != null)
                {
                    string dimension = tableRunInfo.GetDimensionName(tableRunInfo.SingleKeyField.FieldName);
                    int columnIndex = 0;
                    // This lookup uses the field ID overload of TryGetColumnIndex.
                    if (!queryHelper.TryGetColumnIndex(tableRunInfo.SingleKeyField.ID, out columnIndex))
                    {
                        throw new ROLDataException(
                            string.Format("无法查询到表{0}中的唯一主键{1}的列号", tableRunInfo.TableDefine.Code,
                                          tableRunInfo.SingleKeyField.ID));
                    }
                    nameValueSet[dimension] = InternalGet(columnIndex);
                }
                StringBuilder stringBuilder = new StringBuilder(64);
                // The name/value set is written with ':' as the separator argument, and a comma is
                // always appended, even when the set is empty.
                nameValueSet.ToString(stringBuilder, ':', false);
                stringBuilder.Append(',');
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// 上级实体的实体行键值。
        /// </summary>
        /// <value>The parent entity key.</value>
        public virtual object ParentEntityKey
        {
            get
            {
                int columnIndex = this._entityTable.EntityQueryHelper.ParentFieldColumnIndex;
                // Tables without a parent column have no parent key, so null is returned instead
                // of throwing.
                if (_entityTable.EntityQueryHelper.IsColumnIndexInvalid(columnIndex))
                {
                    return null;
                }

                return this.InternalGet(columnIndex);
            }
        }

        /// <summary>
        /// 实体主键字段备用行键数组（不可索引字段权限过滤时可用），即目标节点包含本身
        /// 目标层次路径数组，以此数组可以访问从根节点到目标节点的实体ID，节点的顺
        /// 序为从根节点到目标节点，可用于构造层次路径。
        /// </summary>
        public virtual string[] ParentsEntityKeyDataPath
        {
            get
            {
                DesignEntityQueryHelper queryHelper = _entityTable.EntityQueryHelper;
                int parentKeyFieldColumnIndex = queryHelper.ParentFieldColumnIndex;
                // No parent column means no hierarchy, so an empty array comes back.
                if (queryHelper.IsColumnIndexInvalid(parentKeyFieldColumnIndex))
                {
                    return new string[0];
                }
                List<string> entityKeys = new List<string>();
                DesignEntityRow currentEntityRow = this;
                while (true)
                {
                    object currentParentKey = currentEntityRow.InternalGet(parentKeyFieldColumnIndex);
                    // Each step looks up the row whose entity key equals the current parent key;
                    // the table must be a DesignEntityTable or the cast throws. The walk ends when
                    // no row is found.
                    currentEntityRow = ((DesignEntityTable)this._entityTable).FindByEntityKey(currentParentKey) as DesignEntityRow;
                    if (currentEntityRow == null)
                    {
                        // The walk starts from this row's parent, so this row's own key is not
                        // added to the path.
                        break;
                    }
                    else if (entityKeys.IndexOf(currentEntityRow.EntityKeyData) >= 0)
                    {
                        // 防止PID有环路导致死循环
                        entityKeys.Add(null);
                        // A key that repeats means the parent chain loops; a null is appended as a
                        // marker and the walk stops.
                        break;
                    }
                    entityKeys.Add(currentEntityRow.EntityKeyData);
                }
                int count = entityKeys.Count;
                string[] result = new string[count];
                // Keys were gathered from nearest parent upward, so they are reversed. Row C with
                // parent B and grandparent A collects [B, A] and returns [A, B]; a loop A→B→A
                // collects [B, A, null] and returns [null, A, B].
                for (int index = 0; index < count; index++)
                {
                    result[count - index - 1] = entityKeys[index];
                }
                return result;
            }
        }

        /// <summary>
        /// 此字段在设计期不支持版本。
        /// </summary>
        public DateTime VersionBeginDate
        {
            // Versioning has no design-time meaning, so the getter always throws.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 设计期不支持版本
        /// </summary>
        [Obsolete("设计期不支持版本", true)]
        public DateTime VersionEndDate
        {
            get { throw new NotSupportedException(); }
        }

        public string EntityCss
        {
            // Throws on every access.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// 设计期不支持
        /// </summary>
        [Obsolete("设计期不支持", true)]
        public int GroupingFlag
        {
            // Marked obsolete as an error, so compiled callers cannot use it; the body only
            // throws.
            get { throw new NotSupportedException(); }
        }
        #endregion

        public object ValidateFieldValue(FieldDefine fieldDefine, object value)
        {
            // Delegates to the shared DataRowImpl validation used for field values.
            return DataRowImpl.DoValidateFieldValue(fieldDefine, value);
        }

        #region 权限相关

        /// <summary>
        /// 设计期始终可读。
        /// </summary>
        public bool CanReadRecord
        {
            get
            {
                // Always true regardless of field-level permission; per-column read checks still
                // apply in the getters.
                return true;
            }
        }

        /// <summary>
        /// 设计期始终可写。
        /// </summary>
        public bool CanWriteRecord
        {
            get
            {
                // Always true; per-column write checks in DoSetValue still decide whether a value
                // may be stored.
                return true;
            }
        }

        /// <summary>
        /// 设计期不支持
        /// </summary>
        [Obsolete("设计期不支持", true)]
        public void ModifyAuthority(bool canRead, bool canWrite)
        {
            // Throws for any arguments; permissions cannot be changed at design time.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 此属性记录用户希望保留的临时信息，该属性的改变不影响数据行的状态，也不引起数据行对象与数据库数据的同步。
        /// </summary>
        public Object UserFlag { get; set; }
        #endregion

        #region Normal相关
        /// <summary>
        /// 根据列号获得实体行在列索引对应的指标的值。
        /// </summary>
        /// <param name="columnIndex">在查询结果集中的列号。</param>
        /// <returns>返回columnIndex列的值。</returns>
        public virtual AbstractData GetValue(int columnIndex)
        {
            // Read permission is checked before the typed read; the type passed in comes from the
            // table's FieldsInfo for this column.
            CheckFieldCanReadAndThrowWhenInvalid(columnIndex);
            return DataRowWrapper.ReadNormalFieldValue(_entityTable.FieldsInfo.GetDataType(columnIndex), this._dataRow, columnIndex);
        }

        /// <summary>
        /// 根据列号获得数据行指定的的值。
        /// </summary>
        /// <param name="fieldIndex">需要获取的列号</param>
        /// <returns>指定位置的值</returns>
        public virtual object InternalGet(int fieldIndex)
        {
            // Despite its name, this read is still range- and permission-checked; it returns the
            // raw column value rather than a typed AbstractData.
            CheckFieldCanReadAndThrowWhenInvalid(fieldIndex);
            return DataRowWrapper.ReadKeyFieldValue(_dataRow, fieldIndex);
        }

        /// <summary>
        /// 根据指标定义类型返回数据行在指定指标类型定义列的值。<para/>
        /// 指定指标类型的指标不固定也无保证的情况，尽量不要使用此方法。
        /// </summary>
        /// <param name="fieldDefine">类型为指定指标类型的指标定义对象。</param>
        /// <returns>返回的AbstractData类型的值。</returns>
        public virtual AbstractData GetValue(FieldDefine fieldDefine)
        {
            // The field is first mapped to its column; a field absent from the query throws
            // ArgumentException before any read.
            return GetValue(GetColumnIndexByFieldId(fieldDefine.ID));
        }

        /// <summary>
        /// 设计期不支持，请使用其他重载函数
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        [Obsolete("设计期不支持，请使用其他重载函数", true)]
        public AbstractData GetValue(DataLinkDefine dataLink)
        {
            // Throws for every data link.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 设计期不支持
        /// </summary>
        [Obsolete("设计期不支持", true)]
        public string GetAsStringPassAuth(int fieldIndex)
        {
            // Throws for every column.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 根据列号返回值的Format格式
        /// </summary>
        /// <param name="columnIndex">待获取值的列号。</param>
        /// <returns>返回的Format格式的字符串。</returns>
        public virtual string GetAsString(int columnIndex)
        {
            CheckFieldCanReadAndThrowWhenInvalid(columnIndex);
            FieldsInfoImpl fieldInfos = this._entityTable.EntityQueryHelper.FieldInfos;
            // Without FieldInfos the field definition is taken from ColFieldDefines at the same
            // column position.
            FieldDefine fieldDefine = fieldInfos == null ? _entityTable.EntityQueryHelper.ColFieldDefines[columnIndex] : fieldInfos.GetFieldDefine(columnIndex);
            return InternalGetAsString(columnIndex, fieldDefine);
        }

        /// <summary>
        /// 使用呈现格式从数据行中获得输出的结果。
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public virtual string GetAsString(FieldDefine fieldDefine)
        {
            // The caller's definition supplies the format settings, while the column is found by
            // its ID.
            int columnIndex = GetColumnIndexByFieldId(fieldDefine.ID);
            CheckFieldCanReadAndThrowWhenInvalid(columnIndex);
            return InternalGetAsString(columnIndex, fieldDefine);
        }

        protected virtual string InternalGetAsString(int columnIndex, FieldDefine fieldDefine)
        {
            FieldsInfoImpl fieldInfos = this._entityTable.EntityQueryHelper.FieldInfos;
            // The data type comes from FieldInfos when present, otherwise from the definition; a
            // null definition passes -1 fraction digits and a null show format to FormatData.
            FieldType type = fieldInfos == null ? fieldDefine.Type : fieldInfos.GetDataType(columnIndex);
            object value = DataRowWrapper.ReadNormalFieldValue(_dataRow, columnIndex);
            return _entityTable.DataFormat.FormatData(value, type, fieldDefine == null ? -1 : fieldDefine.FractionDigits, fieldDefine == null ? null : fieldDefine.ShowFormat);
        }

        /// <summary>
        /// 设计期不支持，请使用GetAsString(FieldDefine)
        /// </summary>
        /// <param name="dataLink"></param>
        /// <returns></returns>
        [Obsolete("设计期不支持，请使用GetAsString(FieldDefine)", true)]
        public string GetAsString(DataLinkDefine dataLink)
        {
            // Throws for every data link.
            throw new NotSupportedException();
        }


        /// <summary>
        /// 根据行标识列的列头定义引用行标识或行标识的值
        /// </summary>
        /// <returns>返回行标识列的值</returns>
        public virtual Object GetRowIdValue()
        {
            // With no row-field column the range check throws ArgumentException, so callers such
            // as RowRecID test the index first.
            CheckFieldCanReadAndThrowWhenInvalid(this._entityTable.EntityQueryHelper.RowFieldColumnIndex);
            return this.InternalGet(this._entityTable.EntityQueryHelper.RowFieldColumnIndex);
        }

        /// <summary>
        /// 设置指标的值。此值的类型必须与指标类型一致。
        /// </summary>
        /// <param name="fieldIndex">列号索引。</param>
        /// <param name="value">要设置的值。</param>
        public virtual void SetValue(int fieldIndex, object value)
        {
            // All index-based writes go through DoSetValue, where checking and hooks live.
            DoSetValue(fieldIndex, value);
        }

        /// <summary>
        /// 修改指标的值，要求指定的指标已被查询，同时该指标要求允许被修改。
        /// </summary>
        /// <param name="fieldDefine">指标的指标定义对象。</param>
        /// <param name="value">要设置的值。</param>
        public virtual void SetValue(FieldDefine fieldDefine, Object value)
        {
            if (fieldDefine == null)
            {
                throw new ArgumentNullException("fieldDefine");
            }
            int columnIndex = 0;
            // Throws ArgumentException when the field was not queried, before any permission
            // check.
            CheckFieldDefineIsAdded(fieldDefine, out columnIndex);
            DoSetValue(columnIndex, value);
        }

        /// <summary>
        /// 做值真正的赋值动作
        /// </summary>
        /// <param name="fieldIndex">列号</param>
        /// <param name="value">值</param>
        protected virtual void DoSetValue(int fieldIndex, Object value)
        {
            // Fails on a read-only table, a bad index, missing FieldInfos or a column not writable
            // for this row state, so FieldInfos is known to be non-null on the next lines.
            CheckFieldCanWriteAndThrowWhenInvalid(fieldIndex, UpdateMode.SetRow);
            object oldValue;
            FieldDefine fieldDefine = this._entityTable.EntityQueryHelper.FieldInfos.GetFieldDefine(fieldIndex);
            ValidateFieldValue(fieldDefine, value);
            // When the stored value is judged unchanged the method returns here, so neither hook
            // runs and nothing is written.
            if (!DataRowWrapper.IsFieldValueChanged(this._dataRow, fieldIndex, value, out oldValue))
                return; // 指定的值与当前值相同，忽略
            // 赋新值前处理
            object beforeValue = this._entityTable.BeforeFieldModify(this, fieldIndex, value);
            // 赋新值
            DataRowWrapper.WriteKeyFieldValue(this._dataRow, fieldIndex, value);
            // 赋新值后处理
            this._entityTable.AfterFieldModify(this, fieldIndex, oldValue, beforeValue);
        }


        /// <summary>
        /// 设计期不支持，请使用SetValue(FieldDefine,object)
        /// </summary>
        /// <param name="dataLink"></param>
        /// <param name="value"></param>
        [Obsolete("设计期不支持，请使用SetValue(FieldDefine,object)", true)]
        public void SetValue(DataLinkDefine dataLink, Object value)
        {
            // Throws for every data link.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 设置指定列的指标的值，并期望按照指呈现的那样格式（即按照指标的shofFormat设置）的字符串将此值格式化；
        /// 指标类型包括字符型、布尔型、日期型或数据型（整数型、小数型、货币型等）
        /// 如果为数值型，要求字符串必须为整数格式
        /// 如果为布尔形，要求字符串必须是支持的关键字(
        ///  如：BooleanFormat = "是", "否",支持的布尔格式关键字: 是 true yes 1 t y 真 对 T Y, 0, 
        /// 否 flase no 0 f n 假 错 F N
        /// ) 
        /// </summary>
        /// <param name="fieldIndex">列号</param>
        /// <param name="value">新值</param>
        public virtual void SetAsString(int fieldIndex, string value)
        {
            // All string-based writes by index share DoSetAsString.
            DoSetAsString(fieldIndex, value);
        }

        protected virtual void DoSetAsString(int fieldIndex, string value)
        {
            // Permission is checked before parsing, so a forbidden column fails before any parse
            // error can surface; DoSetValue checks again.
            CheckFieldCanWriteAndThrowWhenInvalid(fieldIndex, UpdateMode.SetRow);
            FieldDefine fieldDefine = this._entityTable.EntityQueryHelper.FieldInfos.GetFieldDefine(fieldIndex);
            // The text is parsed according to the field definition by the table's DataFormat, and
            // the parsed value then follows the normal write path.
            DoSetValue(fieldIndex, this._entityTable.DataFormat.ParseData(fieldDefine, value));

        }

        /// <summary>
        /// 设置指定指标的指标的值，并期望按照指呈现的那样格式（即按照指标的shofFormat设置）的字符串将此值格式化；
        /// 指标类型包括字符型、布尔型、日期型或数据型（整数型、小数型、货币型等）
        /// 如果为数值型，要求字符串必须为整数格式
        /// 如果为布尔形，要求字符串必须是支持的关键字(
        ///  如：BooleanFormat = "是", "否",支持的布尔格式关键字: 是 true yes 1 t y 真 对 T Y, 0, 
        /// 否 flase no 0 f n 假 错 F N
        /// ) 
        /// </summary>
        /// <param name="fieldDefine">指标定义对象</param>
        /// <param name="value">新值</param>
        public virtual void SetAsString(FieldDefine fieldDefine, string value)
        {
            if (fieldDefine == null)
            {
                throw new ArgumentNullException("fieldDefine");
            }
            // A field not in the query throws ArgumentException here.
            int columnIndex = GetColumnIndexByFieldId(fieldDefine.ID);
            DoSetAsString(columnIndex, value);
        }

        /// <summary>
        /// 设计期不支持，请使用SetAsString(FieldDefine,string)
        /// </summary>
        /// <param name="dataLink"></param>
        /// <param name="value"></param>
        [Obsolete("设计期不支持，请使用SetAsString(FieldDefine,string)", true)]
        public void SetAsString(DataLinkDefine dataLink, string value)
        {
            // Throws for every data link.
            throw new NotSupportedException();
        }
        #endregion

        #region 验证数据
        /// <summary>
        /// 校验数据行，包括逻辑性校验。
        /// </summary>
        public virtual void ValidateAll()
        {
            // Runs with logic checks enabled.
            ValidateAll(false);
        }

        /// <summary>
        /// 校验数据行：重新计算级次编码，并在需要时进行逻辑性校验。
        /// </summary>
        public virtual void ValidateAll(bool ignoreLogicCheck)
        {
            // Only added and modified rows are handled; deleted, detached and unchanged rows pass
            // without any work.
            switch (_dataRow.RowState)
            {
                case DataRowState.Added:
                    {
                        // Level codes of a new row are written only to columns writable on insert.
                        this.RecalculateLevelCode(true);
                        if (!ignoreLogicCheck)
                        {
                            FieldsInfoImpl fieldInfos = this._entityTable.EntityQueryHelper.FieldInfos;
                            for (int index = 0, fieldCount = fieldInfos.FieldCount; index < fieldCount; ++index)
                            {
                                // Only columns writable for a new row are revisited.
                                if (fieldInfos.GetCanWrite(index, true))
                                {// 新增行,则保证所有非只读指标都不为空
                                    FieldDefine fieldDefine = fieldInfos.GetFieldDefine(index);
                                    int columnIndex = GetColumnIndexByFieldId(fieldDefine.ID);
                                    // Writing each column's own current value back through
                                    // DoSetValue runs the permission check and ValidateFieldValue
                                    // on it; when the change check reports no change, no hook
                                    // fires.
                                    DoSetValue(columnIndex, DataRowWrapper.ReadKeyFieldValue(this._dataRow, columnIndex));
                                }
                            }
                            // Row-level verification by the table comes after the per-field pass.
                            _entityTable.VerifyDataRow(this, _dataRow);
                        }
                        break;
                    }
                case DataRowState.Modified:
                    {
                        // Modified rows recalculate level codes with edit permissions and skip the
                        // per-field pass.
                        this.RecalculateLevelCode(false);
                        if (!ignoreLogicCheck)
                        {
                            _entityTable.VerifyDataRow(this, _dataRow);
                        }
                        break;
                    }
            }
        }

        private void RecalculateLevelCode(bool isInsert)
        {
            Dictionary<FieldDefine, object> levelCodeValues =
                _entityTable.EntityQueryHelper.CalculateLevelCodeField(this);
            foreach (KeyValuePair<FieldDefine, object> levelCodeValue in levelCodeValues)
            {
                FieldsInfoImpl fieldInfos = _entityTable.EntityQueryHelper.FieldInfos;
                int fieldIndex = fieldInfos.IndexOf(levelCodeValue.Key);
                // Level-code fields not writable in the current mode are left as they are.
                if (fieldInfos.GetCanWrite(fieldIndex, isInsert))
                {
                    int columnIndex = GetColumnIndexByFieldId(levelCodeValue.Key.ID);
                    AbstractData data = (AbstractData)levelCodeValue.Value;
                    // When data.dataType equals 4 the value is taken through AsInt, otherwise
                    // through AsObject; the value must be an AbstractData or the cast throws.
                    object value = data.dataType == 4
                                       ? (object)data.AsInt
                                       : data.AsObject;
                    // Goes through DoSetValue, so modify hooks fire when the recalculated code
                    // differs from the stored one.
                    DoSetValue(columnIndex, value);
                }
            }
        }

        /// <summary>
        /// 运行指定的计算，但不将计算的结果存储到数据。
        /// </summary>
        /// <param name="expression">包含计算公式的字符串。</param>
        /// <returns>从此数据行中得到的执行结果。</returns>
        [Obsolete("设计期不支持", true)]
        public AbstractData Evaluate(string expression)
        {
            // Throws for every expression.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 装载运行指定的计算公式，但不将计算结果存入数据。
        /// </summary>
        /// <param name="exprNode">装载了计算公式的表达式节点。</param>
        /// <returns>从此数据行中得到的执行结果。</returns>
        [Obsolete("设计期不支持", true)]
        public AbstractData Evaluate(Expression exprNode)
        {
            // Throws for every expression node.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 批量运行每行指定的计算公式，但不将计算结果存入数据。
        /// </summary>
        /// <param name="formulaExpressions">装载了计算公式的表达式节点对象集合。</param>
        [Obsolete("设计期不支持", true)]
        public void RunFormulas(List<Expression> formulaExpressions)
        {
            // Throws for every list.
            throw new NotSupportedException();
        }

        #region IDataRow 成员


        /// <summary>
        /// 设计期不支持版本管理
        /// </summary>
        [Obsolete("设计期不支持", true)]
        public DataVersion Version
        {
            // Throws on every access.
            get { throw new NotSupportedException("设计期不支持多版本。"); }
        }
        #endregion
        #endregion
        /// <summary>
        /// 删除这个实体数据行；如果所在表为只读表则抛出异常。
        /// </summary>
        public virtual void Delete()
        {
            // Only the read-only check guards deletion; no column permission is consulted.
            CheckIsReadOnlyAndThrowEx(UpdateMode.Delete);
            // Per ADO.NET, a row still in the Added state is removed from its table outright,
            // while other rows are marked Deleted.
            _dataRow.Delete();
        }

        protected int GetColumnIndexByFieldId(int fieldId)
        {
            int columnIndex;
            // Both a missing mapping and an index the helper rejects lead to the same
            // ArgumentException.
            if (!_entityTable.EntityQueryHelper.TryGetColumnIndex(fieldId, out columnIndex) ||
                _entityTable.EntityQueryHelper.IsColumnIndexInvalid(columnIndex))
            {
                throw new ArgumentException(string.Format("无法查询到指标{0}对应的值，指标{0}不在表{1}中",
                                                          fieldId,
                                                          _entityTable.EntityTableRunInfo.TableDefine.TableName));
            }
            return columnIndex;
        }

        #region Graph

        /// <summary>
        /// 顶点。
        /// </summary>
        class Ver
        {
            /// <summary>
            /// A Ver plays two roles: as a vertex in the nodes dictionary, and as a separate entry
            /// in another vertex's Next chain whose Item names a dependent field.
            /// </summary>
            public FieldDefine Item;
            /// <summary>
            /// Heads, for a vertex, the chain of fields whose defaults depend on it.
            /// </summary>
            public Ver Next;
            /// <summary>
            /// Counts how many references this field's default makes that are still unresolved
            /// during sorting.
            /// </summary>
            public int Indegree;

            public Ver(FieldDefine fieldDefine)
            {
                // Next and Indegree start at their defaults, so a new vertex has no dependents and
                // no dependencies.
                Item = fieldDefine;
            }
        }

        /// <summary>
        /// 图。
        /// </summary>
        class Graph
        {
            /// <summary>
            /// 顶点集合。
            /// </summary>
            private Dictionary<FieldDefine, Ver> nodes = new Dictionary<FieldDefine, Ver>();

            /// <param name="entityTable"></param>
            /// <param name="isInitDimValue"></param>
            public Graph(DesignEntityDataTable entityTable, bool isInitDimValue)
            {
                // Every field of the table is considered, in the order the run info yields them.
                ICollection<FieldDefine> defineFields = entityTable.EntityTableRunInfo.Fields;
                Parser formulaParser = entityTable.Cache.CreateFormulaParser(entityTable.EntityQueryHelper.TaskId, false);
                int tableId = entityTable.EntityTableRunInfo.TableDefine.ID;
                // Held in a set so each field's key-field test is a hash lookup.
                HashSet<FieldDefine> dimFields = new HashSet<FieldDefine>(entityTable.EntityTableRunInfo.DimFields);
                foreach (FieldDefine fieldDefine in defineFields)
                {
                    // With isInitDimValue only key fields are added from this loop; fields their
                    // defaults refer to still become vertices through AddNode.
                    if (isInitDimValue && !dimFields.Contains(fieldDefine))
                        continue;
                    if (string.IsNullOrEmpty(fieldDefine.DefaultValue))
                    {
                        // A field without a default becomes an isolated vertex with indegree 0.
                        AddNode(fieldDefine, null);
                    }
                    else
                    {
                        Expression defaultValueExpression = formulaParser.parseEvalExpression(fieldDefine.DefaultValue);
                        // The parsed expression is scanned for the field definitions it refers to.
                        ICollection<FieldDefine> dependedFields = entityTable.Cache.ExtractFieldDefines(defaultValueExpression);
                        if (dependedFields == null || dependedFields.Count == 0)
                        {
                            // A default that refers to no field also yields an indegree-0 vertex.
                            AddNode(fieldDefine, null);
                        }
                        else
                        {
                            foreach (FieldDefine dependField in dependedFields)
                            {
                                if (dependField.OwnerTableID != tableId)
                                {
                                    // A default referring to a field of another table aborts the
                                    // whole graph build.
                                    throw new NotSupportedException("默认值不支持其他表指标。");
                                }
                                // One edge per referenced field; a default that refers to its own
                                // field creates a self-edge whose indegree never reaches 0, which
                                // the sort reports as a cycle.
                                AddNode(fieldDefine, dependField);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// 添加节点，<paramref name="dependField"/>的出度 加 1
            /// </summary>
            /// <param name="fieldDefine"></param>
            /// <param name="dependField"></param>
            private void AddNode(FieldDefine fieldDefine, FieldDefine dependField)
            {
                Ver newVer;
                // Vertices are created on first mention, whether as the defaulted field or as a
                // referenced one.
                if (!nodes.TryGetValue(fieldDefine, out newVer))
                {
                    newVer = new Ver(fieldDefine);
                    nodes.Add(fieldDefine, newVer);
                }
                if (dependField != null)
                {
                    Ver oldVer;
                    if (!nodes.TryGetValue(dependField, out oldVer))
                    {
                        oldVer = new Ver(dependField);
                        nodes.Add(dependField, oldVer);
                    }
                    // A new entry is pushed at the head of the referenced field's chain, so
                    // dependents come out in reverse order of insertion. If B's default reads A:
                    // A's chain holds B and B's indegree becomes 1.
                    Ver edge = new Ver(fieldDefine);
                    edge.Next = oldVer.Next;
                    oldVer.Next = edge;
                    newVer.Indegree++;
                }
            }

            /// <summary>
            /// 获得顶点的拓扑序列。
            /// </summary>
            /// <returns></returns>
            public List<FieldDefine> GetTopoOrder()
            {
                // Kahn's topological sort over the vertices and their dependent chains.
                List<Ver> result = new List<Ver>();
                Queue<Ver> queue = new Queue<Ver>();
                // Seeding follows dictionary enumeration order, so the relative order of
                // independent fields is not defined by this code.
                foreach (KeyValuePair<FieldDefine, Ver> node in nodes)
                {
                    if (node.Value.Indegree == 0)
                    {
                        queue.Enqueue(node.Value);
                    }
                }
                int count = 0;
                while (queue.Count != 0)
                {
                    Ver ver = queue.Dequeue();
                    result.Add(ver);
                    ++count;
                    for (Ver dependedVer = ver.Next; dependedVer != null; dependedVer = dependedVer.Next)
                    {
                        // Chain entries are separate objects, so the real vertex is fetched by
                        // field before its indegree is lowered.
                        Ver target = nodes[dependedVer.Item];
                        // Indegrees are consumed by the sort, so each graph can be sorted only
                        // once; callers build a new graph every time.
                        target.Indegree--;
                        if (target.Indegree == 0)
                        {
                            queue.Enqueue(target);
                        }
                    }
                }
                // Vertices left unvisited sit on a cycle. If A reads B and B reads A, both start
                // at indegree 1, nothing is queued, and 0 of 2 vertices are visited.
                if (count != nodes.Count)
                {
                    throw new ArgumentException("默认值引用存在环。");
                }
                // Only the field definitions are returned, in dependency order: for A independent,
                // B reading A and C reading A and B, the result is A, B, C.
                List<FieldDefine> fieldDefines = new List<FieldDefine>(result.Count);
                foreach (Ver ver in result)
                {
                    fieldDefines.Add(ver.Item);
                }
                return fieldDefines;
            }

            
        }

        #endregion
    }
}

/*
 * Identifies one field value in a business or entity table by its key values and, unless blobs are
 * kept in the database, derives a relative file path and an equality key for it. Each constructor
 * resolves the table and field definitions from its own inputs and stops at the first failed
 * check. If all checks pass, it passes the table's run info, the key values and the master
 * dimensions to InitKeyValues. Failures are not thrown during construction but kept in
 * InnerException, and CheckFieldKeyInfos and IsBlobField rethrow them later. Hash code and
 * equality come from a key string that InitKeyValues builds once, while the dictionary-style
 * members of the base type all throw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.common;
using com.miletra.expression.query;
using CaltaFen.Library.ROL;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Util;
using System.Security;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// Derives from TransactionKeyValue only so it can serve as a key: hashing and equality go
    /// through GetHashCodeEx and EqualsEx.
    /// </summary>
    public class FieldKeyInfos : TransactionKeyValue
    {
        /// <summary>
        /// First set from the caller's type or the query field's data type, then replaced by the
        /// resolved definition's type once one is found; IsBlobField reads it.
        /// </summary>
        private readonly FieldType _fieldType;

        public const string SQL_PARAM_MARK = ":";

        /// <summary>
        /// Value of the 时期 master key; it is set only for tables with two master keys whose
        /// dimensions include 时期, otherwise it stays null and the period folder of the path is
        /// empty.
        /// </summary>
        private string Period;

        /// <summary>
        /// Value of the master key chosen as the entity; it forms the entity folder of the relative
        /// path.
        /// </summary>
        private string EntityKey;

        /// <summary>
        /// Master dimension values limited to the dimensions the table actually has.
        /// </summary>
        private NameValueSet MasterKeyValues;

        /// <summary>
        /// The caller's key values with every master dimension cleared to null.
        /// </summary>
        private NameValueSet NoMasterKeyValues;

        private string DataAreaCode;

        private readonly string _fieldName;

        private readonly string _tableName;

        /// <summary>
        /// Cached hash of _keyString; it stays 0 when construction stops before InitKeyValues
        /// finishes.
        /// </summary>
        private int _hashCode;

        /// <summary>
        /// Key values, table name and field name joined together; it stays null until InitKeyValues
        /// completes, and such instances then equal only themselves.
        /// </summary>
        private string _keyString;

        /// <summary>
        /// Path under the blob store made of an optional data area folder, a period folder, an
        /// entity folder and a new GUID file name ending in .dat.
        /// </summary>
        private string _relativePath;

        /// <summary>
        /// Maps a table dimension field to its key value, for each key dimension the table maps to
        /// a field.
        /// </summary>
        private readonly Dictionary<FieldDefine, object> _KeyValues = new Dictionary<FieldDefine, object>();

        /// <summary>
        /// First failure found during construction, held instead of thrown so the object is still
        /// created and the error can be raised at the point of use.
        /// </summary>
        private Exception InnerException;

        /// <summary>
        /// Raises construction problems where the instance is used: a null instance gives
        /// NotSupportedException, and a stored InnerException is rethrown unchanged.
        /// </summary>
        public static void CheckFieldKeyInfos(FieldKeyInfos fieldKeyInfos)
        {
            if (fieldKeyInfos == null)
            {
                throw new NotSupportedException("不支持复杂的公式表达式。");
            }
            if (fieldKeyInfos.InnerException != null)
            {
                throw fieldKeyInfos.InnerException;
            }
        }

        internal string GetRelativePath()
        {
            return this._relativePath;
        }

        /// <summary>
        /// The Check helpers record an error and return false, so each constructor simply returns
        /// and leaves path, key and hash unset.
        /// </summary>
        private bool CheckTaskId(int taskId)
        {
            if (taskId == 0)
            {
                this.InnerException = new NotSupportedException("附报写入文件系统时，不支持任务Id为0。");
                return false;
            }

            return true;
        }

        private bool CheckFieldDefine(FieldDefine fieldDefine)
        {
            if (fieldDefine == null)
            {
                this.InnerException = new ArgumentNullException("fieldDefine");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the one-argument overload, this records an ROLDataException that names the table
        /// and column that were not found.
        /// </summary>
        private bool CheckFieldDefine(FieldDefine fieldDefine, string tableName, string fieldName)
        {
            if (fieldDefine == null)
            {
                InnerException = new ROLDataException(String.Format("表【{0}】中列名为【{1}】的指标不存在", tableName, fieldName));
                return false;
            }

            return true;
        }

        private bool CheckTableRunInfo(TableRunInfo tableRunInfo)
        {
            if (tableRunInfo == null)
            {
                InnerException = new NotSupportedException("不支持tableRunInfo为空。");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Here blob storage mode is checked before the task id, so in database mode a zero task id
        /// is not recorded as an error. The definition's type then replaces the field type passed
        /// in.
        /// </summary>
        internal FieldKeyInfos(DefinitionsCache cache, INameValueProvider keyValues, ROLExecContext context, FieldDefine fieldDefine, FieldType fieldType)
        {
            this._fieldType = fieldType;

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            if (!CheckTaskId(context.TaskId))
            {
                return;
            }

            if (!CheckFieldDefine(fieldDefine))
            {
                return;
            }

            var masterDimensions = DataAssistImpl.GetMasterDimensions(cache, context.TaskId);
            this._fieldType = fieldDefine.Type;
            this._fieldName = fieldDefine.FieldName;
            this._tableName = fieldDefine.TableName;

            var tableRunInfos = cache.DataDefinitions.GetTableInfo(this._tableName);
            if (!CheckTableRunInfo(tableRunInfos))
            {
                return;
            }

            this.InitKeyValues(keyValues, context.DataAreaCode, masterDimensions, tableRunInfos);
        }

        /// <summary>
        /// Builds from a query field: the table is looked up in the cache by name, and the field by
        /// column name inside that table.
        /// </summary>
        internal FieldKeyInfos(DefinitionsCache cache, INameValueProvider keyValues, ROLExecContext context, QueryField queryField)
        {
            this._fieldType = ROLConvert.ToFieldType(queryField.DataType);

            if (!CheckTaskId(context.TaskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            this._fieldName = queryField.FieldName;
            this._tableName = queryField.TableName;

            var tableRunInfo = cache.DataDefinitions.GetTableInfo(this._tableName);
            if (!CheckTableRunInfo(tableRunInfo))
            {
                return;
            }

            var fieldDefine = tableRunInfo.FindByColumnName(this._fieldName);
            if (!CheckFieldDefine(fieldDefine, this._tableName, this._fieldName))
            {
                return;
            }
            _fieldType = fieldDefine.Type;

            var masterDimensions = DataAssistImpl.GetMasterDimensions(cache, context.TaskId);
            this.InitKeyValues(keyValues, context.DataAreaCode, masterDimensions, tableRunInfo);
        }

        /// <summary>
        /// Resolves the table through GetTableRunInfo, so dataTable must be a DataAssistImpl or a
        /// DesignEntityDataAssist; it is also cast to IDataAssist to read master dimensions.
        /// </summary>
        internal FieldKeyInfos(INameValueProvider keyValues, IReadonlyTable dataTable, string fieldName, string tableName,
                               FieldType fieldType)
        {
            this._fieldType = fieldType;

            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            this._fieldName = fieldName;
            this._tableName = tableName;
            this._fieldType = fieldType;

            var tableRunInfo = GetTableRunInfo(dataTable, tableName);
            if (!CheckTableRunInfo(tableRunInfo))
            {
                return;
            }

            var fieldDefine = tableRunInfo.FindByColumnName(this._fieldName);
            if (!CheckFieldDefine(fieldDefine, tableName, fieldName))
            {
                return;
            }

            this._fieldType = fieldDefine.Type;

            this.InitKeyValues(keyValues, dataTable.DataAreaCode, masterDimensions, tableRunInfo);
        }

        /// <summary>
        /// Gets master dimensions from a new data assist over the context, and the definitions
        /// cache from the ROL context's compiled cache.
        /// </summary>
        internal FieldKeyInfos(INameValueProvider keyValues, int taskId, string dataArea, IContext context,
                               QueryField queryField)
        {
            this._fieldType = ROLConvert.ToFieldType(queryField.DataType);

            if (!CheckTaskId(taskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            this._fieldName = queryField.FieldName;
            this._tableName = queryField.TableName;

            var dataAssist = DefaultDataAccessProvider.NewDataAssist(context);
            var masterDimensions = dataAssist.GetMasterDimensions(taskId);

            var cache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            var tableRunInfo = cache.DataDefinitions.GetTableInfo(this._tableName);

            if (!CheckTableRunInfo(tableRunInfo))
            {
                return;
            }

            var fieldDefine = tableRunInfo.FindByColumnName(this._fieldName);
            if (!CheckFieldDefine(fieldDefine, this._tableName, this._fieldName))
            {
                return;
            }

            this._fieldType = fieldDefine.Type;

            this.InitKeyValues(keyValues, dataArea, masterDimensions, tableRunInfo);
        }

        /// <summary>
        /// The row-based constructors merge the table's master keys with the row's keys into one
        /// set, so the key values cover both table-level and row-level dimensions.
        /// </summary>
        internal FieldKeyInfos(IDataRow dataRow, IReadonlyTable dataTable, FieldDefine fieldDefine)
        {
            // The definition is checked before the task id here, so a null fieldDefine leaves
            // _fieldType at its default value.
            if (!CheckFieldDefine(fieldDefine))
            {
                return;
            }
            this._fieldType = fieldDefine.Type;

            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            NameValueSet mks = new NameValueSet();
            mks.CopyValues(dataTable.MasterKeys, true, true);
            mks.CopyValues(dataRow.RowKeys, true, true);

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            this._fieldName = fieldDefine.FieldName;
            this._tableName = fieldDefine.TableName;
            _fieldType = fieldDefine.Type;

            TableRunInfo tableRunInfo = GetTableRunInfo(dataTable, this._tableName);
            if (!this.CheckTableRunInfo(tableRunInfo))
            {
                return;
            }
            this.InitKeyValues(mks, dataTable.DataAreaCode, masterDimensions, tableRunInfo);
        }

        /// <summary>
        /// Works like the previous constructor, but the field type passed in is kept when a check
        /// fails before the definition is read.
        /// </summary>
        internal FieldKeyInfos(IDataRow dataRow, IReadonlyTable dataTable, FieldDefine fieldDefine, FieldType fieldType)
        {
            _fieldType = fieldType;

            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (!CheckFieldDefine(fieldDefine))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            NameValueSet mks = new NameValueSet();
            mks.CopyValues(dataTable.MasterKeys, true, true);
            mks.CopyValues(dataRow.RowKeys, true, true);

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            this._fieldName = fieldDefine.FieldName;
            this._tableName = fieldDefine.TableName;
            _fieldType = fieldDefine.Type;

            TableRunInfo tableRunInfo = GetTableRunInfo(dataTable, this._tableName);
            if (!this.CheckTableRunInfo(tableRunInfo))
            {
                return;
            }
            this.InitKeyValues(mks, dataTable.DataAreaCode, masterDimensions, tableRunInfo);
        }

        internal FieldKeyInfos(IDataRow dataRow, IReadonlyTable dataTable, int fieldIndex)
        {
            this._fieldType = dataTable.FieldsInfo.GetDataType(fieldIndex);
            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            NameValueSet mks = new NameValueSet();
            mks.CopyValues(dataTable.MasterKeys, true, true);
            mks.CopyValues(dataRow.RowKeys, true, true);

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            // When the column has no field definition, the field is taken from the column's data
            // link run info; each missing step records its own NotSupportedException.
            FieldDefine fieldDefine = dataTable.FieldsInfo.GetFieldDefine(fieldIndex);
            if (fieldDefine == null)
            {
                var dataLinkDefine = dataTable.FieldsInfo.GetDataLink(fieldIndex);
                if (dataLinkDefine == null)
                {
                    InnerException = new NotSupportedException("无法查询到指标");
                    return;
                }
                var dataLinkRunInfo = dataLinkDefine.RuntimeInfo as DataLinkRunInfo;
                if (dataLinkRunInfo == null)
                {
                    InnerException = new NotSupportedException("数据链接RunTime类型转换失败。");
                    return;
                }
                if (dataLinkRunInfo.FieldDefine == null)
                {
                    InnerException = new NotSupportedException(String.Format("数据链接【{0}】对应的指标为空。",
                                                                             dataLinkDefine.ID));
                    return;
                }
                fieldDefine = dataLinkRunInfo.FieldDefine;
            }
            this._fieldName = fieldDefine.FieldName;
            this._tableName = fieldDefine.TableName;
            _fieldType = fieldDefine.Type;

            TableRunInfo tableRunInfo = GetTableRunInfo(dataTable, this._tableName);
            if (!this.CheckTableRunInfo(tableRunInfo))
            {
                return;
            }
            this.InitKeyValues(mks, dataTable.DataAreaCode, masterDimensions, tableRunInfo);
        }

        /// <summary>
        /// The table run info is passed in directly, so the table name comes from its definition
        /// and only the field has to be looked up.
        /// </summary>
        internal FieldKeyInfos(IDataRow dataRow, IReadonlyTable dataTable, string fieldName, TableRunInfo tableRunInfo)
        {
            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (!CheckTableRunInfo(tableRunInfo))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            NameValueSet mks = new NameValueSet();
            mks.CopyValues(dataTable.MasterKeys, true, true);
            mks.CopyValues(dataRow.RowKeys, true, true);

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            this._tableName = tableRunInfo.TableDefine.TableName;

            this._fieldName = fieldName;
            FieldDefine fieldDefine = tableRunInfo.FindByColumnName(this._fieldName);
            if (!CheckFieldDefine(fieldDefine, this._tableName, fieldName))
            {
                return;
            }

            this._fieldType = fieldDefine.Type;

            this.InitKeyValues(mks, dataTable.DataAreaCode, masterDimensions, tableRunInfo);

        }

        /// <summary>
        /// Resolves both the table and the field by name; _fieldType is assigned only after the
        /// field is found.
        /// </summary>
        internal FieldKeyInfos(IDataRow dataRow, IReadonlyTable dataTable, string fieldName, string tableName)
        {
            if (!CheckTaskId(dataTable.DefaultTaskId))
            {
                return;
            }

            if (BlobFilesUtils.IsSaveInDb())
            {
                return;
            }

            NameValueSet mks = new NameValueSet();
            mks.CopyValues(dataTable.MasterKeys, true, true);
            mks.CopyValues(dataRow.RowKeys, true, true);

            var masterDimensions = ((IDataAssist)dataTable).GetMasterDimensions(dataTable.DefaultTaskId);

            this._tableName = tableName;
            this._fieldName = fieldName;

            var tableInfo = GetTableRunInfo(dataTable, tableName);
            if (!CheckTableRunInfo(tableInfo))
            {
                return;
            }

            FieldDefine fieldDefine = tableInfo.FindByColumnName(this._fieldName);

            if (!CheckFieldDefine(fieldDefine, tableName, fieldName))
            {
                return;
            }

            this._fieldType = fieldDefine.Type;

            this.InitKeyValues(mks, dataTable.DataAreaCode, masterDimensions, tableInfo);
        }

        /// <summary>
        /// Only two implementations carry a definitions source: DataAssistImpl through
        /// Cache.DataDefinitions and DesignEntityDataAssist through Cache.DataDefinitionProvider.
        /// Any other type throws at once instead of being recorded in InnerException.
        /// </summary>
        private static TableRunInfo GetTableRunInfo(IReadonlyTable dataTable, string tableName)
        {
            TableRunInfo tableRunInfo;

            if (dataTable is DataAssistImpl)
            {
                tableRunInfo = (((DataAssistImpl)dataTable).Cache).DataDefinitions.GetTableInfo(tableName);
            }
            else if (dataTable is DesignEntityDataAssist)
            {
                tableRunInfo = (((DesignEntityDataAssist)dataTable).Cache.DataDefinitionProvider.GetTableInfo(tableName));

            }
            else
            {
                throw new NotSupportedException(String.Format("不支持类型【{0}】。", dataTable.GetType().FullName));
            }
            return tableRunInfo;
        }

        /// <summary>
        /// Splits the key values into master and other keys and checks the master key count against
        /// the table kind. It then chooses the period and entity, and builds the relative path, key
        /// string, hash and field-to-value map, in that order.
        /// </summary>
        private void InitKeyValues(INameValueProvider keyValues, String dataArea, DimensionSet masterDimensions, TableRunInfo tableRunInfo)
        {

            // Only business and entity tables are supported; any other kind records an error and
            // leaves path and key unset.
            if (tableRunInfo.TableDefine.Kind != TableKind.TABLE_KIND_BUSINESS && tableRunInfo.TableDefine.Kind != TableKind.TABLE_KIND_ENTITY)
            {
                InnerException = new ArgumentException("不支持非业务表的附报存储。");
                return;
            }

            var others = new NameValueSet(keyValues);
            var masterKeys = new NameValueSet(new DimValueSet(tableRunInfo.Dimensions));

            var dimensions = tableRunInfo.Dimensions;
            // A master dimension is copied into masterKeys only if the table has it, but it is
            // cleared from others in every case.
            for (int i = 0; i < masterDimensions.Count; i++)
            {
                var dimensionName = masterDimensions[i];
                if (tableRunInfo.Dimensions.Contains(dimensionName))
                    masterKeys[masterDimensions[i]] = others[masterDimensions[i]];
                others[masterDimensions[i]] = null;
            }

            // Business tables need exactly two master keys, which hold the period and the entity.
            if (tableRunInfo.TableDefine.Kind == TableKind.TABLE_KIND_BUSINESS && masterKeys.Count != 2)
            {
                InnerException = new NotSupportedException("业务数据表不支持主控键值集个数不为2的情况。");
                return;
            }
            // Entity tables need exactly one master key, and an entity table whose only dimension
            // is 时期 is rejected because it has no entity to use.
            if (tableRunInfo.TableDefine.Kind == TableKind.TABLE_KIND_ENTITY)
            {
                if (masterKeys.Count != 1)
                {
                    InnerException = new NotSupportedException("实体表不支持主控键值集个数不为1的情况。");
                    return;
                }
                else if (tableRunInfo.Dimensions.Count == 1 && tableRunInfo.Dimensions[0] == "时期")
                {
                    InnerException = new NotSupportedException("不支持只有时期维度的实体表。");
                    return;
                }
            }

            MasterKeyValues = masterKeys;
            NoMasterKeyValues = others;
            // With a single master key the entity is the first master dimension the table has, and
            // Period stays null.
            if (masterKeys.Count == 1)
            {
                // With a single master key the entity is the first master dimension the table has,
                // and Period stays null.
                var entityDimension = masterDimensions[0];
                for (int i = 0; i < masterDimensions.Count; i++)
                {
                    if (dimensions.Contains(masterDimensions[i]))
                    {
                        entityDimension = masterDimensions[i];
                        break;
                    }
                }
                EntityKey = MasterKeyValues[entityDimension].ToString();
            }
            else
            {
                // With two master keys, Period comes from 时期 if the table has it. The entity is
                // the first master dimension unless that one is 时期, in which case it is the
                // second: master dimensions [时期, X] with X = E01 give EntityKey E01.
                if (dimensions.Contains("时期"))
                {
                    Period = masterKeys["时期"].ToString();
                }
                EntityKey = masterDimensions[0] != "时期" ? MasterKeyValues[masterDimensions[0]].ToString() : MasterKeyValues[masterDimensions[1]].ToString();
            }

            this.DataAreaCode = dataArea;

            // An empty period gives an empty folder segment, and an empty entity key is used as it
            // is.
            string periodPath = string.IsNullOrEmpty(Period) ? string.Empty : FileUtil.ReplaceInvalidCharsInFilename(Period);
            string entityPath = String.IsNullOrEmpty(EntityKey) ? EntityKey : FileUtil.ReplaceInvalidCharsInFilename(EntityKey);
            StringBuilder pathBuilder = new StringBuilder(200);
            // Example: period P1, entity E01 and data area A give A\P1\E01\<guid>.dat; without a
            // data area the result is P1\E01\<guid>.dat.
            if (string.IsNullOrEmpty(dataArea))
            {
                pathBuilder.Append(periodPath).Append("\\").Append(entityPath).Append("\\").Append(Guid.NewGuid()).Append(".dat");
                _relativePath = pathBuilder.ToString();
                // Clears the builder so it can be reused for the key string.
                pathBuilder.Length = 0;
            }
            else
            {
                string dataAreaPath = FileUtil.ReplaceInvalidCharsInFilename(dataArea);
                pathBuilder.Append(dataAreaPath).Append("\\").Append(periodPath).Append("\\").Append(entityPath).Append("\\").Append(Guid.NewGuid()).Append(".dat");
                _relativePath = pathBuilder.ToString();
                pathBuilder.Length = 0;
            }

            // Appends the string form of keyValues, then the table and field names with no
            // separator. The GUID path is not part of the key, so two equal keys still get
            // different paths.
            pathBuilder.Append(keyValues).Append(_tableName).Append(_fieldName);

            this._keyString = pathBuilder.ToString();
            this._hashCode = this._keyString.GetHashCode();

            // Dictionary.Add throws if two key dimensions map to the same dimension field.
            for (int i = 0; i < keyValues.Count; i++)
            {
                String dimensionName = keyValues.Dimensions[i];
                Object value = keyValues[i];
                FieldDefine dimensionField;
                if (tableRunInfo.TryGetDimensionField(dimensionName, out dimensionField))
                {
                    _KeyValues.Add(dimensionField, value);
                }
            }
        }

        /// <summary>
        /// 是否是附报字段。
        /// </summary>
        public static bool IsBlobField(FieldKeyInfos fieldKeyInfos)
        {
            // A known type is answered from the blob configuration. An unknown type means
            // construction could not settle the type, so the stored error is thrown, or a bare
            // NotSupportedException if none was stored.
            if (!FieldType.FIELD_TYPE_UNKNOWN.Equals(fieldKeyInfos._fieldType))
            {
                return BlobFilesUtils.IsInBlobConfigType(fieldKeyInfos._fieldType);
            }
            else
            {
                if (fieldKeyInfos.InnerException != null)
                {
                    throw fieldKeyInfos.InnerException;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Lookup by key is not offered: only hashing and equality of this key are meant to be
        /// used.
        /// </summary>
        public override Object this[Object key]
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override bool ContainsKey(Object key)
        {
            throw new NotSupportedException();
        }

        public override bool Remove(Object key)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the hash cached by InitKeyValues, which is 0 if construction stopped early.
        /// </summary>
        protected override int GetHashCodeEx()
        {
            return this._hashCode;
        }

        public override object QueryValue(IDao dao)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Equality compares the key string behind the hash code; instances that stopped before
        /// building it equal only themselves.
        /// </summary>
        protected override Boolean EqualsEx(Object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is FieldKeyInfos)
            {
                FieldKeyInfos fieldKeyInfos = (FieldKeyInfos)obj;
                return this.CompareTo(fieldKeyInfos);
            }
            return false;
        }

        /// <summary>
        /// The hash is compared first as a quick filter. The null check keeps instances without a
        /// key string unequal even when both hashes are 0.
        /// </summary>
        private bool CompareTo(FieldKeyInfos fieldKeyInfos)
        {
            return this._hashCode == fieldKeyInfos._hashCode && this._keyString != null
                   && string.Equals(this._keyString, fieldKeyInfos._keyString);
        }
    }
}

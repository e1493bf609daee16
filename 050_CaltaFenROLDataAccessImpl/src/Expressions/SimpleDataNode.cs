/*
 * Represents one query field as a leaf expression node: it reads and writes values, describes
 * itself, and generates SQL or JavaScript when the field has no period or dimension binding. The
 * static ReadData and WriteData helpers are also used by FieldDefineNode. They check the run's
 * read/write trace, let registered data handlers answer first, and otherwise go to the region data
 * provider.
 */
using System;
using System.Linq;
using System.Text;

using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.tosql;
using com.miletra.expression;
using CaltaFen.JavaLib.Util;
using CaltaFen.Framework;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions {
    public sealed class SimpleDataNode : DynamicDataNode {
        private readonly QueryField _queryField;
        private readonly bool _mightBeWrite;

        public SimpleDataNode(QueryField queryField, bool mightBeWrite) {
            _queryField = queryField;
            _mightBeWrite = mightBeWrite;
        }

        public override QueryField QueryField {
            get { return _queryField; }
        }

        [JsConstruct(0, ParamType.STRING, true)]
        public override string JsType {
            get {
                return "SimpleDataNode";
            }
        }

        /// <summary>
        /// The JsConstruct properties fall back to an empty string or 0 when there is no query
        /// field.
        /// </summary>
        [JsConstruct(1)]
        public string FieldCode {
            get {
                return _queryField == null ? string.Empty : _queryField.FieldName;
            }
        }

        [JsConstruct(2)]
        public int FieldDataType {
            get {
                return _queryField == null ? 0 : _queryField.DataType;
            }
        }

        [JsConstruct(3)]
        public string FieldTableCode {
            get {
                return _queryField == null ? string.Empty : _queryField.TableName;
            }
        }

        /// <summary>
        /// Produces the same bracketed caption as FieldDefineNode.GetFieldDesc: the title plus any
        /// encoded period and dimension binding.
        /// </summary>
        public override string GetDescription(object getAider) {
            DefinitionsCache definitionsCache = (DefinitionsCache)getAider;
            FieldDefine fd = definitionsCache.DataDefinitions.GetFieldByColumnName(_queryField.TableName, _queryField.FieldName);

            string res = "【" + fd.Title;

            string bingingExp = BindingExpressionParser.EncodeBindingExpression(_queryField.PeriodModifier, _queryField.DimensionRestriction);
            if (!string.IsNullOrEmpty(bingingExp)) {
                res += '，' + bingingExp;
            }
            res += '】';
            return res;
        }

        protected override void ListDynamicFields(QueryFields fields) {
            fields.Add(_queryField);
        }

        public override int GetResultType() {
            return _queryField.DataType;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext) {
            return ReadData(exprExecContext, _queryField);
        }

        public override bool MightBeWrite {
            get { return _mightBeWrite; }
        }
        public override void assignData(ExprExecContext context, AbstractData newValue) {
            WriteData(context, _queryField, newValue);
        }

        /// <summary>
        /// SQL, like JavaScript, is only possible for a bare column; a period modifier or dimension
        /// restriction needs the in-memory read.
        /// </summary>
        public override bool canConvertToSQL(int databaseType) {
            return _queryField.DimensionRestriction == null && _queryField.PeriodModifier == null;
        }

        public override bool canConvertToJS() {
            return _queryField.DimensionRestriction == null && _queryField.PeriodModifier == null;
        }

        /// <summary>
        /// With useNvlCalc set, data types 3, 1 and 14 default null to 0 and strings default to
        /// '__null__'. For Oracle the result is Nvl(alias.field,0), and an unsupported database
        /// throws only when a default is needed.
        /// </summary>
        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign) {
            bool nvlNumberType = false;
            bool nvlStringType = false;
            if (useNvlCalc) {
                if (_queryField.DataType == 3 || _queryField.DataType == 1 || _queryField.DataType == 14) {
                    nvlNumberType = true;
                }
                if (_queryField.DataType == ExprDataType.STRING) {
                    nvlStringType = true;
                }
            }
            if (nvlNumberType || nvlStringType) {
                if (databaseType == DatabaseType.Oracle) {
                    sqlBuffer.Append("Nvl(");
                } else if (databaseType == DatabaseType.MY_SQL) {
                    sqlBuffer.Append("IfNull(");
                } else if (databaseType == DatabaseType.SqlServer) {
                    sqlBuffer.Append("IsNull(");
                } else {
                    throw new NotSupportedException("数据库不支持空值转换");
                }
            }
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, _queryField.Table.Alias);
            sqlBuffer.Append('.');
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, _queryField.FieldName);
            if (nvlNumberType) {
                sqlBuffer.Append(",0)");
            } else if (nvlStringType) {
                sqlBuffer.Append(",'__null__')");
            }
        }

        /// <summary>
        /// Emits a parenthesised IS NULL test on the raw column, without any null default.
        /// </summary>
        public override void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull) {
            sqlBuffer.Append("(");
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, _queryField.Table.Alias);
            sqlBuffer.Append('.');
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, _queryField.FieldName);
            sqlBuffer.Append(" Is Null)");
        }

        /// <summary>
        /// Records the read in the trace when there is one. Handlers see the field definition, its
        /// data link and the current dimension values, and a non-null answer replaces the stored
        /// value.
        /// </summary>
        public static AbstractData ReadData(ExprExecContext exprExecContext, QueryField field) {
            ROLExecContext execContext = (ROLExecContext)exprExecContext.GlobalContext;
            if (execContext.FieldsReadWrite != null) {
                execContext.FieldsReadWrite.OnReadField(field.UID);
            }

            var nepContext = execContext.Context;
            ROLContext rolContext = Context.GetRolContext(nepContext);
            FmlDataHandlerList handlers = rolContext.Get<FmlDataHandlerList>();
            if (handlers != null) {
                var definitionCache = (DefinitionsCache)rolContext.Instance.CompiledCache;
                DataLinkDefine dataLink = definitionCache.ViewDefinitions.FindDataLink(field.UID);

                FieldDefine fieldDefine = definitionCache.DataDefinitions.GetFieldByColumnName(field.TableName, field.FieldName);
                var data = handlers.OnReadData(nepContext, fieldDefine, dataLink, exprExecContext.CurrentDimValues);
                if (data != null) {
                    return data;
                }
            }
            // Without a handler answer, the region provider reads under the field's own UID.
            IRegionDataProvider localContext = (IRegionDataProvider)exprExecContext.LocalContext;
            return localContext.ReadFieldData(execContext, field.DataType, field, field.UID);
        }
        /// <summary>
        /// While the trace is repeating, fields the formula both reads and writes are skipped, so a
        /// repeated pass does not write them again.
        /// </summary>
        public static void WriteData(ExprExecContext exprExecContext, QueryField field, AbstractData data) {
            ROLExecContext execContext = (ROLExecContext)exprExecContext.GlobalContext;
            if (execContext.FieldsReadWrite != null && execContext.FieldsReadWrite.IsRepeating) {
                if (execContext.FieldsReadWrite.SelfReadWriteFields.Contains(field.UID)) {
                    return;
                }
            }

            var nepContext = execContext.Context;
            ROLContext rolContext = Context.GetRolContext(nepContext);

            // Decimal digits are truncated before any handler or the provider sees the value.
            data = DataRowImpl.TruncDecimalDigits((DefinitionsCache)rolContext.Instance.CompiledCache, field, data);
            FmlDataHandlerList handlers = rolContext.Get<FmlDataHandlerList>();
            if (handlers != null) {
                var definitionCache = (DefinitionsCache)rolContext.Instance.CompiledCache;
                DataLinkDefine dataLink = definitionCache.ViewDefinitions.FindDataLink(field.UID);

                FieldDefine fieldDefine = definitionCache.DataDefinitions.GetFieldByColumnName(field.TableName, field.FieldName);
                bool needSave = handlers.OnWriteData(nepContext, fieldDefine, dataLink, exprExecContext.CurrentDimValues, data);
                // When the handlers return true, the write stops here and nothing reaches the
                // provider.
                if (needSave) {
                    return;
                }
            }
            // Data of type 4 is passed as an integer; every other type is passed as its object
            // value.
            object objVal = data.dataType == 4 ? (object)data.AsInt : data.AsObject;
            IRegionDataProvider localContext = (IRegionDataProvider)exprExecContext.LocalContext;
            // The write is traced only when the provider reports that it actually wrote the value.
            if (localContext.WriteFieldData(execContext, field, objVal)) {
                if (execContext.FieldsReadWrite != null) {
                    execContext.FieldsReadWrite.OnWriteField(field.UID);
                }
            }
        }
    }
}

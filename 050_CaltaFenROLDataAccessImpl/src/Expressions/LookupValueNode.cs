/*
 * Expression node standing for one query field read from the region being evaluated: GetResult
 * fetches the value through the IRegionDataProvider in the local context, and the SQL methods
 * write the field as table alias, dot, field name. canConvertToSQL returns false for every
 * database type, while generateSQLExpression and generateSQLIsNull still produce field text.
 */
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.tosql;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
    public class LookupValueNode : DynamicDataNode
    {
        private readonly QueryField _queryField;

        /// <summary>
        /// Passed to ReadFieldData together with the field on every read.
        /// </summary>
        internal int _lookupNodeUID;

        public LookupValueNode(QueryField queryField, int uid)
        {
            _queryField = queryField;
            _lookupNodeUID = uid;
        }

        public override QueryField QueryField
        {
            get { return _queryField; }
        }

        protected override void ListDynamicFields(QueryFields fields)
        {
            // Adds its single field to the dynamic field list being collected.
            fields.Add(_queryField);
        }

        public override int GetResultType()
        {
            return _queryField.DataType;
        }

        public override AbstractData GetResult(ExprExecContext context)
        {
            // Both casts throw InvalidCastException if the executor supplies other context types.
            IRegionDataProvider regionDataProvider = (IRegionDataProvider)context.LocalContext;
            ROLExecContext rolExecContext = (ROLExecContext)context.GlobalContext;
            return regionDataProvider.ReadFieldData(rolExecContext, _queryField.DataType, this._queryField, _lookupNodeUID);
        }

        public override bool canConvertToSQL(int databaseType)
        {
            // Reports that this node cannot be turned into SQL for any database type.
            return false;
        }

        public override void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            // Only data types 3, 1 and 14 keep the null-to-zero wrapper; any other type emits the
            // bare column.
            if (this._queryField.DataType != 3
                && this._queryField.DataType != 1
                && this._queryField.DataType != 14)
            {
                useNvlCalc = false;
            }
            if (useNvlCalc)
            {
                // The wrapper depends on databaseType: 1 gives Nvl, 4 IfNull, 2 IsNull, and any
                // other type throws when wrapping is needed; e.g. type 1, alias t and field f give
                // Nvl(t.f,0), with names written by appendSQLObject.
                if (databaseType == 1)
                {
                    sqlBuffer.Append("Nvl(");
                }
                else if (databaseType == 4)
                {
                    sqlBuffer.Append("IfNull(");
                }
                else if (databaseType == 2)
                {
                    sqlBuffer.Append("IsNull(");
                }
                else
                {
                    throw new System.NotSupportedException("数据库不支持空值转换");
                }
            }
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, this._queryField.Table.Alias);
            sqlBuffer.Append('.');
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, this._queryField.FieldName);
            if (useNvlCalc)
            {
                sqlBuffer.Append(",0)");
            }
        }

        public override void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull)
        {
            // Produces a parenthesized Is Null test on the raw column; fixNvlCalcNull is not used.
            sqlBuffer.Append("(");
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, this._queryField.Table.Alias);
            sqlBuffer.Append('.');
            DatabaseType.appendSQLObject(databaseType, sqlBuffer, this._queryField.FieldName);
            sqlBuffer.Append(" Is Null)");
        }
    }
}

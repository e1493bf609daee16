// Stands in for Oracle.DataAccess.Client.OracleParameter (the unmanaged Oracle data provider, not
// served for .NET Framework): a named parameter with an Oracle type, copied onto the underlying
// provider's parameter when its command runs.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleParameter : DbParameter
    {
        private OracleDbType oracleDbType = OracleDbType.Varchar2;
        private DbType dbType = DbType.String;

        public OracleParameter()
        {
            Direction = ParameterDirection.Input;
            SourceVersion = DataRowVersion.Current;
        }

        public OracleParameter(string parameterName, OracleDbType type)
            : this()
        {
            ParameterName = parameterName;
            OracleDbType = type;
        }

        public OracleParameter(string parameterName, object value)
            : this()
        {
            ParameterName = parameterName;
            Value = value;
        }

        public OracleDbType OracleDbType
        {
            get { return oracleDbType; }
            set
            {
                oracleDbType = value;
                dbType = ToDbType(value);
            }
        }

        public override DbType DbType
        {
            get { return dbType; }
            // Setting DbType here leaves OracleDbType as it was, while the real class derives
            // OracleDbType from the new DbType.
            set { dbType = value; }
        }

        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            OracleDbType = OracleDbType.Varchar2;
        }

        /// <summary>The underlying provider's parameter with this one's name, type, direction and value.</summary>
        internal DbParameter ToProvider(DbProviderFactory factory)
        {
            DbParameter p = factory.CreateParameter();
            p.ParameterName = ParameterName;
            // Only the DbType reaches the underlying parameter, never the OracleDbType, so an
            // Oracle type without a case in ToDbType, such as RefCursor, is sent as DbType.String;
            // the real class binds with the Oracle type itself.
            p.DbType = dbType;
            p.Direction = Direction;
            if (Size > 0)
                p.Size = Size;
            p.Value = Value ?? DBNull.Value;
            return p;
        }

        private static DbType ToDbType(OracleDbType type)
        {
            switch (type)
            {
                case OracleDbType.BFile:
                case OracleDbType.Blob:
                case OracleDbType.LongRaw:
                case OracleDbType.Raw:
                    return DbType.Binary;
                case OracleDbType.Byte: return DbType.Byte;
                case OracleDbType.Char:
                case OracleDbType.NChar: return DbType.StringFixedLength;
                case OracleDbType.Date: return DbType.DateTime;
                case OracleDbType.TimeStamp: return DbType.DateTime;
                case OracleDbType.Decimal: return DbType.Decimal;
                case OracleDbType.Double: return DbType.Double;
                case OracleDbType.Single: return DbType.Single;
                case OracleDbType.Int16: return DbType.Int16;
                case OracleDbType.Int32: return DbType.Int32;
                case OracleDbType.Int64: return DbType.Int64;
                default: return DbType.String;
            }
        }
    }
}

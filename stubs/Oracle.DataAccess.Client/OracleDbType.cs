// Stands in for Oracle.DataAccess.Client.OracleDbType (the unmanaged Oracle data provider, not
// served for .NET Framework): Oracle's column types, each mapped onto a DbType by OracleParameter.
namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        BFile = 101,
        Blob = 102,
        Byte = 103,
        Char = 104,
        Clob = 105,
        Date = 106,
        Decimal = 107,
        Double = 108,
        Long = 109,
        LongRaw = 110,
        Int16 = 111,
        Int32 = 112,
        Int64 = 113,
        NClob = 116,
        NChar = 117,
        NVarchar2 = 119,
        Raw = 120,
        Single = 122,
        TimeStamp = 123,
        Varchar2 = 126
    }
}

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The SQL type of a column (after the JDBC type list). String, Int, Int32, DateTime, TimeStamp
    /// and BOOL are other names that callers use for VarChar, Integer, Timestamp and Boolean.
    /// </summary>
    public enum DataType
    {
        Bit,
        TinyInt,
        SmallInt,
        Integer,
        BigInt,
        Float,
        Real,
        Double,
        Numeric,
        Decimal,
        Char,
        VarChar,
        LongVarChar,
        NChar,
        NVarChar,
        Date,
        Time,
        Timestamp,
        Binary,
        VarBinary,
        LongVarBinary,
        Blob,
        Clob,
        Boolean,
        Other,

        String = VarChar,
        Int = Integer,
        Int32 = Integer,
        DateTime = Timestamp,
        TimeStamp = Timestamp,
        BOOL = Boolean
    }
}

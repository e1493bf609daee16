namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The SQL type of a column (after the JDBC type list). String, Int, Int32 and DateTime are
    /// other names that callers use for VarChar, Integer and Timestamp.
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
        DateTime = Timestamp
    }
}

using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column types that table definitions give to FieldItem.DbDataType.
    /// </summary>
    public static class DbDataTypeConstants
    {
        public const DataType VARCHAR = DataType.VarChar;
    }
}

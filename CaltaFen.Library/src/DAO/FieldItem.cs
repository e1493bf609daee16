namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// A column of a table as it is created or read from the database catalogue.
    /// </summary>
    public class FieldItem
    {
        public FieldItem()
        {
        }

        /// <param name="columnDbName">the column's name in the database</param>
        /// <param name="columnName">the column's title (its comment)</param>
        /// <param name="columnSize">the length of a character or binary column</param>
        /// <param name="dbDataType">the SQL type</param>
        /// <param name="defaultvalue">the default value's SQL text, or null</param>
        /// <param name="isKey">whether the column belongs to the primary key</param>
        /// <param name="numericPrecision">the precision of a numeric column</param>
        /// <param name="numericScale">the scale of a numeric column</param>
        /// <param name="tableName">the table's name</param>
        /// <param name="owner">the table's owner (schema)</param>
        /// <param name="allowDBNull">whether the column may be null</param>
        public FieldItem(string columnDbName, string columnName, int columnSize, DataType dbDataType, string defaultvalue,
            bool isKey, int numericPrecision, int numericScale, string tableName, string owner, bool allowDBNull)
        {
            ColumnDbName = columnDbName;
            ColumnName = columnName;
            ColumnSize = columnSize;
            DbDataType = dbDataType;
            Defaultvalue = defaultvalue;
            IsKey = isKey;
            NumericPrecision = numericPrecision;
            NumericScale = numericScale;
            TableName = tableName;
            Owner = owner;
            AllowDBNull = allowDBNull;
        }

        /// <summary>The column's name in the database.</summary>
        public string ColumnDbName { get; set; }

        /// <summary>The column's title, kept as its comment.</summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 字段注释：与 ColumnName 是同一个值（建表时以 ColumnName 写注释，读表结构时注释读回 ColumnName）。
        /// </summary>
        public string Comments
        {
            get { return ColumnName; }
            set { ColumnName = value; }
        }

        public DataType DbDataType { get; set; }

        public int ColumnSize { get; set; }

        public int NumericPrecision { get; set; }

        public int NumericScale { get; set; }

        public bool AllowDBNull { get; set; }

        public bool IsKey { get; set; }

        public bool IsUnique { get; set; }

        public bool IsAutoIncrement { get; set; }

        /// <summary>The default value's SQL text, or null for none.</summary>
        public string Defaultvalue { get; set; }

        public string TableName { get; set; }

        public string Owner { get; set; }
    }
}

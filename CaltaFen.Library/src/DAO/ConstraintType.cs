namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The kind of a table constraint. Primary and PK are other names for PrimaryKey.
    /// </summary>
    public enum ConstraintType
    {
        PrimaryKey,
        Unique,
        Index,

        Primary = PrimaryKey,
        PK = PrimaryKey,

        // Other names and spellings the callers use
        PRIMARY = PrimaryKey,
        PRIMARYKEY = PrimaryKey,
        PRIMARY_KEY = PrimaryKey,
        Primarykey = PrimaryKey,
        Prime = PrimaryKey,
        P = PrimaryKey,
        Key = PrimaryKey,
        Parmary = PrimaryKey,
        Paryma = PrimaryKey,
        UNIQUE = Unique,
        UN = Unique,
        UniqueConstraint = Unique,
        UniqueKey = Unique,
        UniqueIndex = Unique,
        Uniqune = Unique,
        INDEX = Index,
        NONCLUSTERED = Index,
        /// <summary>
        /// Default: the value ParamTableProvider.CreateTablePrintTempletGroup uses.
        /// </summary>
        Default = 3,
        /// <summary>
        /// Un kown: the value TableImportExport.GetConstraintType uses.
        /// </summary>
        UnKown = 4,
    }
}

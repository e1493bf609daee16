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
        PK = PrimaryKey
    }
}

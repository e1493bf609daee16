namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The kind of a database object whose existence is asked for.
    /// </summary>
    public enum DataBaseObjectType
    {
        Table,
        Sequence,
        Trigger
    }
}

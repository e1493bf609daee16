namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// The kind of a database object whose existence is asked for.
    /// </summary>
    public enum DataBaseObjectType
    {
        Table,
        Sequence,
        Trigger,

        // Other names the callers use
        SEQUENCE = Sequence,
        Seq = Sequence,
        qo_SEQUENCE = Sequence
    }
}

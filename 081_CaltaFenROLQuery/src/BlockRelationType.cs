namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Numbers are explicit, so reordering members keeps their values. None is 0.
    /// </summary>
    public enum BlockRelationType
    {
        None=0,
        Full=1,
        Condition=2,
        Merge=3,
        Child=4,
    }
}

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// What a node of the template tree stands for (the node's Value; template nodes carry 0 and
    /// the "my queries" node -1).
    /// </summary>
    public enum QueryModalTreeType
    {
        Group = 1, // value chosen here: distinct from the 0 of templates and the -1 of "my queries"
    }
}

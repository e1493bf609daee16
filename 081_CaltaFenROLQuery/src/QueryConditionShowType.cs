namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum QueryConditionShowType
    {
        qcst_OneRow = 1,
        qcst_EveryRow = 2,
        qcst_SameRow = 3
    };
}

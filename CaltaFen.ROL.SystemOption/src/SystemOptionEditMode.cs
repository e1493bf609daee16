namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// How a system option is edited. Callers name only DependenOnTask (an option whose value is
    /// set per task); Normal is what an option without an edit mode has.
    /// </summary>
    public enum SystemOptionEditMode
    {
        Normal,
        DependenOnTask
    }
}

namespace CaltaFen.ROL.SystemOption.Control
{
    /// <summary>
    /// The style in which a system option's value is shown for editing. Callers name only
    /// EditText; None is what an option without a style has.
    /// </summary>
    public enum RadioListStyle
    {
        None,
        EditText
    }
}

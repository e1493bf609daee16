namespace CaltaFen.ROL.UI.QueryPanel
{
    /// <summary>
    /// Carries an array of task ids, which is null until it is assigned.
    /// </summary>
    public class TaskSelectMsg
    {
        public int[] TaskIds { get; set; }
    }
}

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model of a web timer; its client calls Interval each time the timer's interval has
    /// passed.
    /// </summary>
    public interface ITimer
    {
        void Interval();
    }
}

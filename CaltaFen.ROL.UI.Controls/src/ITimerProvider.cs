namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a timer model: the interval (ms) at which its client calls Interval, -1
    /// stops the timer; the providers of the single timers add the values their client keeps
    /// between ticks.
    /// </summary>
    public interface ITimerProvider
    {
        int Interval { get; set; }
    }
}

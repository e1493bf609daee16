namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a timer model; the providers of the single timers add the values their
    /// client keeps between ticks.
    /// </summary>
    public interface ITimerProvider
    {
    }
}

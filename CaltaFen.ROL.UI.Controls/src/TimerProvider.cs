namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the timer providers.
    /// </summary>
    public class TimerProvider : ITimerProvider
    {
        public int Interval { get; set; }
    }
}

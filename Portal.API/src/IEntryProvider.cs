namespace Portal.API
{
    /// <summary>
    /// The provider of a portal entry page model, which opens the page's window on first load
    /// and keeps no values of its own.
    /// </summary>
    public interface IEntryProvider
    {
    }
}

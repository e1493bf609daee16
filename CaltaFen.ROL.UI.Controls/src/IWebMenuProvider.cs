namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider type a WebMenuControl names.
    /// </summary>
    public interface IWebMenuProvider
    {
    }
}

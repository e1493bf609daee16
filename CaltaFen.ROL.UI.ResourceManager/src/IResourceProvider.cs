using System.Web;

namespace CaltaFen.ROL.UI.ResourceManager
{
    /// <summary>
    /// Supplies one resource (script text, file bytes) for the current web request.
    /// </summary>
    public interface IResourceProvider
    {
        ResourceResponse GetSource(HttpContext context);
    }
}

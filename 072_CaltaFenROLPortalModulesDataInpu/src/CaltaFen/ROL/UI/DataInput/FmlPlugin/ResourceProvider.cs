/*
 * Returns one string resource for an HTTP request, made by joining the two plugin resource strings
 * with the workflow one first.
 */
using System.Web.Routing;
using CaltaFen.ROL.UI.ResourceManager;
using System.Web;

namespace CaltaFen.ROL.UI.DataInput.FmlPlugin
{
    public class ResourceProvider : IResourceProvider
    {
        public ResourceResponse GetSource(HttpContext context)
        {
            string resource = Resources.WorkflowFmlPlugin + Resources.FmlPlugin;
            return new ResourceResponse.StringResponse(resource);
        }
    }
}

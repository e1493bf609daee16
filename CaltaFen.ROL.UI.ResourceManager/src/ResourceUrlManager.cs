using System.Web;

namespace CaltaFen.ROL.UI.ResourceManager
{
    /// <summary>
    /// Builds the URL under which a named resource (script, page) is served by the resource
    /// handler. The URL carries a query string, so callers append further arguments with '&amp;'.
    /// </summary>
    public static class ResourceUrlManager
    {
        /// <summary>
        /// Path of the resource handler, relative to the application root.
        /// </summary>
        public static string HandlerPath = "ResourceManager.axd";

        public static string GetResourceUrl(string name, ResourceTypeCode type)
        {
            string root = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            if (!root.EndsWith("/"))
                root += "/";
            return root + HandlerPath + "?type=" + type.ToString().ToLowerInvariant() + "&name=" + HttpUtility.UrlEncode(name);
        }

        public static string GetScriptResourceUrl(string name)
        {
            return GetResourceUrl(name, ResourceTypeCode.Script);
        }
    }
}

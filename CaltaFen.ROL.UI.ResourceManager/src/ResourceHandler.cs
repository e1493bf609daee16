using System;
using System.Configuration;
using System.Web;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.ResourceManager
{
    /// <summary>
    /// The resource handler (ResourceUrlManager.HandlerPath, "ResourceManager.axd?type=...&amp;name=..."):
    /// the provider of a resource is the IResourceProvider class that the appSettings key
    /// "ResourceManager.&lt;type&gt;.&lt;name&gt;" names; its response is sent as script, page or bytes.
    /// An unknown resource answers 404.
    /// </summary>
    public class ResourceHandler : CaltaFen.Nep.Web.HttpHandler
    {
        public override bool IsReusable
        {
            get { return true; }
        }

        protected override void ProcessRequest(IContext context, HttpContext httpContext)
        {
            string type = httpContext.Request.QueryString["type"];
            string name = httpContext.Request.QueryString["name"];
            string typeName = ConfigurationManager.AppSettings["ResourceManager." + type + "." + name];
            Type providerType = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
            if (providerType == null)
            {
                httpContext.Response.StatusCode = 404;
                return;
            }
            IResourceProvider provider = (IResourceProvider)Activator.CreateInstance(providerType);
            ResourceResponse response = provider.GetSource(httpContext);
            if (response is ResourceResponse.StringResponse)
            {
                httpContext.Response.ContentType = string.Equals(type, ResourceTypeCode.Script.ToString(), StringComparison.OrdinalIgnoreCase)
                    ? "text/javascript" : "text/html";
            }
            else
            {
                httpContext.Response.ContentType = "application/octet-stream";
            }
            response.WriteTo(httpContext.Response);
        }
    }
}

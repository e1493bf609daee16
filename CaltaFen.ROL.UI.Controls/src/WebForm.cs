using System;
using System.Web;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web form (the client model started by WebFormControl): the provider carries the
    /// form's values and the command its client sent, which Command handles.
    /// </summary>
    public class WebForm<TProvider> : Model<TProvider>, IWebForm
        where TProvider : class, IWebFormProvider
    {
        public WebForm()
        {
        }

        public WebForm(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Turns an application-relative url ("~/...") into a path from the site root; any other
        /// url is returned as given.
        /// </summary>
        protected string ResolveUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("~"))
            {
                return url;
            }
            string appPath = HttpContext != null ? HttpContext.Request.ApplicationPath : HttpRuntime.AppDomainAppVirtualPath;
            return (appPath ?? "").TrimEnd('/') + "/" + url.Substring(1).TrimStart('/');
        }

        /// <summary>
        /// The url of a user control to load in a window, resolved as ResolveUrl does.
        /// </summary>
        protected string ResolveControlUrl(string url)
        {
            return ResolveUrl(url);
        }
    }
}

/*
 * Adapts IHttpHandler: ProcessRequest rejects a null HttpContext, then passes its Session, the
 * abstract overload and the HttpContext to AppUtils.DoRequest; IRequiresSessionState makes ASP.NET
 * supply read/write session state.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace CaltaFen.Nep.Web
{
    public abstract class HttpHandler : IHttpHandler, IRequiresSessionState
    {
        public abstract bool IsReusable { get; }

        public void ProcessRequest(HttpContext httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }
            AppUtils.DoRequest(httpContext.Session, ProcessRequest, httpContext);
        }

        protected abstract void ProcessRequest(IContext context, HttpContext httpContext);
    }
}

/*
 * Resolves "~/" application-relative URLs from code outside pages and models. It uses the current
 * HTTP context when there is one, and otherwise the runtime's application virtual path. Any other
 * URL is returned unchanged.
 */
using System;
using System.Web;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型页面的地址：把应用程序相对地址（"~/..."）变为从站点根开始的地址，
    /// 供不在页面或模型中的代码（管理类、处理程序）使用。
    /// </summary>
    public static class ModelPage
    {
        /// <summary>
        /// 把应用程序相对地址（"~/..."）变为从站点根开始的地址；其他地址原样返回。
        /// </summary>
        public static String ResolveUrl(String url)
        {
            if (String.IsNullOrEmpty(url) || !url.StartsWith("~"))
            {
                return url;
            }
            var context = HttpContext.Current;
            var appPath = context != null ? context.Request.ApplicationPath : HttpRuntime.AppDomainAppVirtualPath;
            // Leading slashes and backslashes after "~" are both trimmed: with appPath "/app",
            // "~\Forms/A.ascx" gives "/app/Forms/A.ascx", and with appPath "/", "~/X.aspx" gives
            // "/X.aspx".
            return (appPath ?? "").TrimEnd('/') + "/" + url.Substring(1).TrimStart('/', '\\');
        }

        /// <summary>在窗口中加载的用户控件（.ascx）的地址，同 ResolveUrl。</summary>
        public static String ResolveControlUrl(String url)
        {
            return ResolveUrl(url);
        }
    }
}

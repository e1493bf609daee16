/*
 * Finds the theme of the current request: first the handling page's own Theme, then its
 * StyleSheetTheme, then the same two settings from the pages section of web.config.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 页面的主题（App_Themes 下的文件夹名）。
    /// </summary>
    public class ThemeSetting
    {
        /// <summary>构造主题设置</summary>
        /// <param name="name">主题名</param>
        public ThemeSetting(String name)
        {
            Name = name;
        }

        /// <summary>主题名，即 App_Themes 下的文件夹名。</summary>
        public String Name { get; private set; }

        /// <summary>
        /// 当前请求所用的主题：处理请求的页面的主题，页面未设置时取 web.config 中 pages 节的主题。
        /// </summary>
        public static ThemeSetting CurrentTheme
        {
            get
            {
                String name = null;
                var context = HttpContext.Current;
                // When no request is running, or its handler is not a Page, the lookup goes
                // straight to web.config.
                var page = context != null ? context.Handler as Page : null;
                if (page != null)
                {
                    name = !String.IsNullOrEmpty(page.Theme) ? page.Theme : page.StyleSheetTheme;
                }
                // This is also reached by a page that has neither theme set.
                if (String.IsNullOrEmpty(name))
                {
                    var pages = WebConfigurationManager.GetSection("system.web/pages") as PagesSection;
                    if (pages != null)
                    {
                        name = !String.IsNullOrEmpty(pages.Theme) ? pages.Theme : pages.StyleSheetTheme;
                    }
                }
                // A new object is built on every read. If no theme is set anywhere, Name is null.
                return new ThemeSetting(name);
            }
        }
    }
}

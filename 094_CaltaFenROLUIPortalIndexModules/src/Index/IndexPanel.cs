/*
 * Prepares the portal home page's layout scheme for the client by filling an IIndexProvider. On
 * every request OnLoad stores the application base path on the provider. Only on the first load
 * does it optionally queue a script that shows the date/time element, and then it runs InitPage.
 * InitPage picks a scheme loader and copies the scheme id, style URL, HTML and windows onto the
 * provider. It also sends a guest user with no loadable form back to the default page by clearing
 * the session user. IsCanRead checks a layout scheme id against the authority ticket for
 * sys_LayoutSchemes.
 */
using System;
using System.Web;

using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Common;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.DataAccess;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.Index
{
    /// <summary>
    /// 门户快捷方案显示区域
    /// </summary>
    [Model.Common.Model]
    public class IndexPanel : CaltaFen.ROL.UI.Model.Model<IIndexProvider>, IIndexPanel
    {
        /// <summary>
        /// 部署路径
        /// </summary>
        private string _path;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public IndexPanel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(System.Web.HttpContext context)
        {
            // A root deployment ("/") becomes "", while any other virtual directory such as
            // "/portal" is kept as it is.
            _path = (HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath);
            // Set on postbacks too, unlike the scheme data below, which is filled only on the
            // first load.
            Provider.BasePath = _path;
            if (!this.IsPostBack)
            {
                //添加时间显示
                if (CaltaFen.ROL.DataAccess.DataOptions.HomeShowDateTime)
                {
                    // Appended to AfterScript, so it adds to any script already queued rather than
                    // replacing it.
                    Domain.AfterScript += "$('#showDateTime').show();";
                }
                InitPage();
            }
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        public void InitPage()
        {
            // The factory's runtime loader is the default; when the portal is configured to use
            // authority, it is replaced by a LoadLayoutScheme built with true.
            LoadLayoutScheme loadScheme = LayoutSchemeFactory.NewRunTimeInstance();
            if (LoginOptions.PortalUseWithAuthority)
            {
                loadScheme = new LoadLayoutScheme(true);
            }
            // Null when no user is stored in the session; it is used only by the guest check
            // below.
            ROLUserInfo userInfo = HttpContext.Current.Session["ROL_UserInfo"] != null ? (ROLUserInfo)HttpContext.Current.Session["ROL_UserInfo"] : null;
            // Read before the provider is filled, because the guest redirect below depends on
            // whether any form can load.
            bool hasForm = loadScheme.HaveLoadForm;
            Provider.LayoutSchemeId = loadScheme.SchemeId;
            // Style, HTML and windows are copied only for a positive scheme id; with 0 or less
            // they keep their current values, yet LoadLayoutScheme below is still set true.
            if (Provider.LayoutSchemeId > 0)
            {
                Provider.LayoutSchemeStyleUrl = loadScheme.LayoutSchemeStyleUrl;
                Provider.LayoutSchemeHtml = loadScheme.LayoutSchemeHtml;
                // 获取可以加载窗体
                LayoutSchemeWindowProperty[] windows = loadScheme.CurrentSchemeWindow;
                // Each window's control URL is rewritten in place through ResolveControlUrl before
                // the array reaches the provider.
                for (int i = 0; i < windows.Length; i++)
                {
                    windows[i].ModuleControlUrl = ResolveControlUrl(windows[i].ModuleControlUrl);
                }
                // Either way the provider receives an array, which is empty when the scheme has no
                // windows.
                if (windows.Length > 0)
                {
                    Provider.CurrentSchemeWindow = windows;
                }
                else
                {
                    Provider.CurrentSchemeWindow = new LayoutSchemeWindowProperty[] { };
                }
            }
            Provider.LoadLayoutScheme = true;

            //guest登录时重载到主页
            if (userInfo != null && userInfo.Name.ToUpper() == "GUEST" && !hasForm && LoginOptions.AccessDefaultPageBeforeLogin)
            {
                // The guest test is case-insensitive through ToUpper, so "guest" and "Guest" both
                // match; the user is dropped only when no form can load and default-page access
                // before login is enabled.
                Provider.ReloadUrl = true;
                HttpContext.Current.Session["ROL_UserInfo"] = null;
            }
        }

        /// <summary>
        /// 按方案权限票据判断读取许可
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsCanRead(int id)
        {
            // The ticket is fetched anew on every call, and canAct is asked with the scheme id and
            // 0.
            com.miletra.authority.AuthorityTicket ticket = Context.GetRolContext(AppUtils.CurrentContext).GetAuthorityTicket("sys_LayoutSchemes");
            // This returns true when canAct(id, 0) is true and false when it is false.
            if (ticket.canAct(id, 0))
            {
                return true;
            }
            return false;
        }
    }
}

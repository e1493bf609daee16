using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;

namespace Portal.API
{
    /// <summary>
    /// The portal's sign-in page (forms authentication's login URL): user name and password,
    /// checked by AuthorityJudger with the password's hash as the client sends it; then back to
    /// ReturnUrl, or to the portal page.
    /// </summary>
    public class LoginPage : ModelHostPage
    {
        protected override bool RequiresSignIn
        {
            get { return false; }
        }

        protected override void BuildContent(Control form)
        {
            PageTitle = "用户登录";
            string account = Request.Form["account"];
            string message = null;
            if (account != null)
            {
                string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(Request.Form["password"] ?? string.Empty, "MD5");
                if (TryLogin(account, hash, out message))
                {
                    FormsAuthentication.SetAuthCookie(account, false);
                    Response.Redirect(FormsAuthentication.GetRedirectUrl(account, false), true);
                }
            }
            form.Controls.Add(new LiteralControl("<div class='portal-login'><div class='portal-login-message'>" + HttpUtility.HtmlEncode(message)
                + "</div><label>用户名 <input type='text' name='account' value='" + HttpUtility.HtmlAttributeEncode(account) + "'/></label>"
                + "<label>密码 <input type='password' name='password'/></label><input type='submit' value='登录'/></div>"));
        }
    }
}

using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CaltaFen.Nep;

namespace Portal.API
{
    /// <summary>
    /// A page of the portal that hosts model controls: the html skeleton with the site's scripts
    /// (jQuery and the model runtime in Scripts/), a form that the subclass fills, and the sign-in
    /// that the portal's pages share (forms authentication, or the Basic header that the client's
    /// browser windows send), which also logs the NEP session in.
    /// </summary>
    public abstract class ModelHostPage : CaltaFen.Nep.Web.UI.Page, IRequiresSessionState
    {
        /// <summary>The site's one script folder.</summary>
        public const string ScriptsFolder = "~/Scripts/";

        private static readonly string[] Scripts = { "jquery.min.js", "rol.model.js" };

        /// <summary>The page's title in the browser.</summary>
        protected string PageTitle { get; set; }

        /// <summary>False for the sign-in page itself.</summary>
        protected virtual bool RequiresSignIn
        {
            get { return true; }
        }

        protected override void OnPreInit(EventArgs e)
        {
            // A page registered as a handler in web.config has no markup file of its own.
            if (string.IsNullOrEmpty(AppRelativeVirtualPath))
            {
                AppRelativeVirtualPath = Request.AppRelativeCurrentExecutionFilePath;
            }
            base.OnPreInit(e);
            if (RequiresSignIn && !SignIn())
            {
                Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl), true);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            HtmlForm form = new HtmlForm();
            form.ID = "portalForm";
            BuildContent(form);
            StringBuilder head = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset='utf-8'/><title>");
            head.Append(HttpUtility.HtmlEncode(PageTitle ?? string.Empty)).Append("</title>");
            foreach (string script in Scripts)
            {
                head.AppendFormat("<script type='text/javascript' src='{0}'></script>", ResolveUrl(ScriptsFolder + script));
            }
            head.Append("</head><body>");
            Controls.Add(new LiteralControl(head.ToString()));
            Controls.Add(form);
            Controls.Add(new LiteralControl("</body></html>"));
        }

        /// <summary>Adds the page's content to its form.</summary>
        protected abstract void BuildContent(Control form);

        /// <summary>
        /// True when the request's user is signed in: by the forms ticket, or by the Basic header
        /// (user name and the password's hash, as the client keeps them) checked by AuthorityJudger.
        /// The NEP session is logged in with the user's name.
        /// </summary>
        protected bool SignIn()
        {
            string account = Request.IsAuthenticated ? User.Identity.Name : null;
            string header = Request.Headers["Authorization"];
            if (account == null && header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                int colon = pair.IndexOf(':');
                string alertdays;
                if (colon > 0 && TryLogin(pair.Substring(0, colon), pair.Substring(colon + 1), out alertdays))
                {
                    account = pair.Substring(0, colon);
                    FormsAuthentication.SetAuthCookie(account, false);
                }
            }
            if (string.IsNullOrEmpty(account))
            {
                return false;
            }
            if (NepContext.Session.GetLoginName() != account)
            {
                NepContext.Session.Login(account);
            }
            return true;
        }

        /// <summary>AuthorityJudger.Login; a refused login (its AuthorityException) gives false and the message.</summary>
        protected bool TryLogin(string account, string passwordHash, out string message)
        {
            CaltaFen.ROL.Authority.ROLAuthorityIntegration.InitDefaultIntegration();
            try
            {
                return AuthorityJudger.Login(account, passwordHash, Request.UserHostAddress, out message);
            }
            catch (com.miletra.authority.AuthorityException exp)
            {
                message = exp.Message;
                return false;
            }
        }
    }
}

using System;
using System.Web;
using System.Web.UI;

namespace Portal.API
{
    /// <summary>
    /// The page that wraps one user control: "~/X/Name_UserControl.axd?..." (and the ".ascx" window
    /// URLs of ResolveControlUrl) shows the control "~/X/Name.ascx" alone, with the query string the
    /// control reads, as the page of a window.
    /// </summary>
    public class UserControlPage : ModelHostPage
    {
        /// <summary>The ending of a wrapped control's URL in place of ".ascx".</summary>
        public const string WrapperSuffix = "_UserControl.axd";

        /// <summary>The control a request's path names.</summary>
        public static string ControlPath(string appRelativePath)
        {
            if (appRelativePath.EndsWith(WrapperSuffix, StringComparison.OrdinalIgnoreCase))
            {
                return appRelativePath.Substring(0, appRelativePath.Length - WrapperSuffix.Length) + ".ascx";
            }
            return appRelativePath;
        }

        protected override void BuildContent(Control form)
        {
            Control control = LoadControl(ControlPath(Request.AppRelativeCurrentExecutionFilePath));
            PageTitle = Request.QueryString["Title"];
            form.Controls.Add(control);
        }
    }
}

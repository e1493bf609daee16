/*
 * Builds the upload form URL from a domain and an id, optionally with a file name and suffix. It
 * then opens that URL in a popup window by sending a window-open message through the given model.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.Common.UpLoad
{
    public class UpLoadConst
    {
        public static string GetUpLoadUrl(string domainId, string id)
        {
            // Example: domain d1 and id 7 give ~/Modules/Common/UpLoad/UpForm.ascx?Domain=d1&Id=7,
            // with the values appended as given.
            return "~/Modules/Common/UpLoad/UpForm.ascx?Domain=" + domainId + "&Id=" + id;
        }

        public static string GetUpLoadUrl(string domainId, string id, string fileName, string suffix)
        {
            // Needs a current HTTP request; only the file name is URL-encoded here.
            System.Web.HttpServerUtility server = System.Web.HttpContext.Current.Server;
            return "~/Modules/Common/UpLoad/UpForm.ascx?Domain=" + domainId
                + "&Id=" + id
                + "&fileName=" + server.UrlEncode(fileName)
                + "&suffix=" + suffix;
        }

        public static void PopUpLoadForm(string domainId, CaltaFen.ROL.UI.Model.Common.Model model, string id)
        {
            WebWindowDefine define = new WebWindowDefine("",
                model.ResolveControlUrl(GetUpLoadUrl(domainId, id)),true);

            // Opens a 500 by 200 resizable window with a close button and an upload title.
            define.Buttons = "close";
            define.Width = 500;
            define.Height = 200;
            define.Title = "文件上传";
            define.Resizable = true;
            // CreateType is set to 0 in the domain's user state before the window opens.
            model.Domain.UserState["CreateType"] = 0;
            model.SendMessage(new MSGWindowOpen(define));

        }

        public static void PopUpLoadForm(string domainId, CaltaFen.ROL.UI.Model.Common.Model model, string id,string fileName,string suffix)
        {
            WebWindowDefine define = new WebWindowDefine("",
                model.ResolveControlUrl(GetUpLoadUrl(domainId, id,fileName,suffix)), true);

            define.Buttons = "close";
            define.Width = 500;
            define.Height = 200;
            define.Title = "文件上传";
            define.Resizable = true;
            model.Domain.UserState["CreateType"] = 0; 
            model.SendMessage(new MSGWindowOpen(define));
        }
    }
}

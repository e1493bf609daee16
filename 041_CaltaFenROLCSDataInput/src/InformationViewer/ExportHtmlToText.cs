/*
 * Converts an HTML string to plain text by writing it into a blank WebBrowser document and reading
 * the body's InnerText; an empty string comes back when there is no document or no body.
 */
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    public static class ExportHtmlToText
    {
        public static string ExportHtmlStringToText(string html)
        {
            var txt = string.Empty;
            var webbr = new WebBrowser();
            webbr.Navigate("about:blank");
            if (webbr.Document != null)
            {
                webbr.Document.OpenNew(true);
                webbr.Document.Write(html);
                if (webbr.Document.Body != null)
                {
                    txt = webbr.Document.Body.InnerText;
                }
            }
            webbr = null;
            return txt;
        }
    }
}

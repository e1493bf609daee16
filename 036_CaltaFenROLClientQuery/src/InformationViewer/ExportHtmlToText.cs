/*
 * Converts an HTML string to plain text by writing it into a blank WebBrowser document and reading
 * the body's inner text; it returns an empty string when there is no document or body.
 */
namespace CaltaFen.ROL.Client.Query.InformationViewer
{
    public static class ExportHtmlToText
    {
        public static string ExportHtmlStringToText(string html)
        {
            string htmltext = string.Empty;
            System.Windows.Forms.WebBrowser wb = new System.Windows.Forms.WebBrowser();

            //初始化WebBrowser
            wb.Navigate("about:blank");
            if (wb.Document != null)
            {
                wb.Document.OpenNew(true);
                wb.Document.Write(html);
                if (wb.Document.Body != null)
                {
                    htmltext = wb.Document.Body.InnerText;
                }
            }
            wb = null;
            return htmltext;
        }
    }
}

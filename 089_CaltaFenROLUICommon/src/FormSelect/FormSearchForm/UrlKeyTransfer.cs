using System.Web;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm
{
    /// <summary>
    /// The form search tree names its query type in the page URL: the type name goes URL-encoded
    /// and is turned back here.
    /// </summary>
    public static class UrlKeyTransfer
    {
        public static string GetTypeStrByUrlEncode(string key)
        {
            return HttpUtility.UrlDecode(key);
        }
    }
}

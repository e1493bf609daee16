using System;
using System.Web;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// Helpers the wizard delegates share while they prepare the steps.
    /// </summary>
    public static class PublicFun
    {
        /// <summary>
        /// Sets the query parameter <paramref name="name"/> of a step's control url to
        /// <paramref name="value"/> (url-encoded): an existing parameter of that name gets the new
        /// value, otherwise it is appended, so a url that is built again on each visit keeps one
        /// value a parameter.
        /// </summary>
        public static string BuildUrl(string url, string name, string value)
        {
            url = url ?? string.Empty;
            string pair = name + "=" + HttpUtility.UrlEncode(value ?? string.Empty);

            int query = url.IndexOf('?');
            if (query < 0)
            {
                return url + "?" + pair;
            }

            string path = url.Substring(0, query);
            string[] items = url.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            bool found = false;
            for (int i = 0; i < items.Length; i++)
            {
                int eq = items[i].IndexOf('=');
                string key = eq < 0 ? items[i] : items[i].Substring(0, eq);
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                {
                    items[i] = pair;
                    found = true;
                }
            }
            string result = path + "?" + string.Join("&", items);
            if (!found)
            {
                result += (items.Length == 0 ? string.Empty : "&") + pair;
            }
            return result;
        }
    }
}

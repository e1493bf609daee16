using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.UI.Common.Log
{
    /// <summary>
    /// The parameters a log window is opened with, by name. GetUrlStr writes them as one value of
    /// the window's url (names and values url-encoded, then the whole once more, so that the
    /// decoding of the query string leaves a string that GetUrlParamsByStr reads back).
    /// </summary>
    [Serializable]
    public class WindowUrlParams
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        /// <summary>
        /// Sets a parameter; a name given again takes the new value.
        /// </summary>
        public void AddParams(string key, string value)
        {
            _params[key] = value;
        }

        /// <summary>
        /// The value of a parameter, null when there is none of that name.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return _params.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// The parameters as a url value ("" for none).
        /// </summary>
        public static string GetUrlStr(WindowUrlParams urlParams)
        {
            if (urlParams == null)
            {
                return "";
            }
            var builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in urlParams._params)
            {
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }
                builder.Append(HttpUtility.UrlEncode(pair.Key)).Append('=').Append(HttpUtility.UrlEncode(pair.Value ?? ""));
            }
            return HttpUtility.UrlEncode(builder.ToString());
        }

        /// <summary>
        /// The parameters from the url value that GetUrlStr wrote, as the query string gives it
        /// back (decoded once).
        /// </summary>
        public static WindowUrlParams GetUrlParamsByStr(string urlStr)
        {
            var urlParams = new WindowUrlParams();
            if (string.IsNullOrEmpty(urlStr))
            {
                return urlParams;
            }
            foreach (string pair in urlStr.Split(','))
            {
                int index = pair.IndexOf('=');
                if (index < 0)
                {
                    continue;
                }
                urlParams.AddParams(HttpUtility.UrlDecode(pair.Substring(0, index)), HttpUtility.UrlDecode(pair.Substring(index + 1)));
            }
            return urlParams;
        }
    }
}

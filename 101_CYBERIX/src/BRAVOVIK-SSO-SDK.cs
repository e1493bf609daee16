/*
 * Validates a web request against a single sign-on server by copying the request's cookies into a
 * CookieContainer, sending them to the configured URL and reading a user id from the XML reply.
 * validRequest calls getResponseFromServer, which calls parseResponseXML, and each step reports
 * its outcome as an SSOResult.
 */
namespace CYBERIX
{
    using System;
    using System.IO;
    using System.Net;
    using System.Xml;
    using System.Web;
    using System.Diagnostics;
    
    public class SSOManager
    {
        private string sso_url;

        private SSOManager(string sso_url)
        {
            this.sso_url = sso_url;
        }

        /// <summary>
        /// Returns null instead of an instance when the URL is null or empty, so callers must check
        /// the result.
        /// </summary>
        public static SSOManager getInstance(string sso_url)
        {
            if (!(sso_url == null || "".Equals(sso_url)))
            {
                return new SSOManager(sso_url);
            }
            return null;
        }

        
        public SSOResult validRequest(HttpRequest Request)
        { 
            HttpCookieCollection cookiesCollection = Request.Cookies;

            CookieContainer cookieContainer = new CookieContainer();
            // With no cookies there is nothing to validate, so the server is not contacted and a
            // failed result is returned.
            if (cookiesCollection != null && cookiesCollection.Count > 0)
            {
                for (int i = 0; i < cookiesCollection.Count; i++)
                {
                    HttpCookie cookie = cookiesCollection.Get(i);
                    // Each cookie is given a fixed domain in place of its own so that the
                    // container sends it with the request.
                    Cookie newCookie = new Cookie(cookie.Name, cookie.Value, cookie.Path, ".gov.cn");

                    cookieContainer.Add(newCookie);
                }
                return getResponseFromServer(cookieContainer);
            }
            else
            {
                return new SSOResult(false,null);
            }
        }

        public SSOResult getResponseFromServer(CookieContainer cookieContainer)
        { 
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sso_url);
                request.Credentials = CredentialCache.DefaultCredentials;
                request.CookieContainer = cookieContainer;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                
                Console.WriteLine(response.StatusDescription);
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);
                // Read the content.
                string responseFromServer = reader.ReadToEnd();
                Debug.WriteLine("认证结果："+responseFromServer);

                reader.Close();
                dataStream.Close();
                response.Close();

                return parseResponseXML(responseFromServer);
            }
            catch (System.Exception)
            {
                return new SSOResult(false,null);
            }
        }


        public SSOResult parseResponseXML(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities.
            doc.XmlResolver = null;

            doc.LoadXml(xmlData);

            // A uid element under any sso element counts as success; for a reply of
            // <sso><uid>42</uid></sso> the result is passed with uid "42", and only the first
            // match is used.
            XmlNode pass = doc.SelectSingleNode("//sso/uid");

            if (pass != null) {

                return new SSOResult(true,pass.InnerText);
            }

            return new SSOResult(false,null);

        }

    }

    /// <summary>
    /// Holds the outcome of a check, and uid is null on every failure path in SSOManager.
    /// </summary>
    public class SSOResult
    {
        private bool isPass = false;
        private string uid = null;

        public SSOResult(bool isPass, string uid)
        {
            this.isPass = isPass;
            this.uid = uid;
        }

        public bool isPassed() { return isPass; }

        public string getUserIdentifies() { return uid; }


    }

}

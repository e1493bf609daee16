/*
 * Keeps one logged-in server and its cookie session for the whole process. Login calls NewLogin on
 * the server's commonservice.asmx. Only when that call reports no error does Login store the
 * trimmed server URL and the cookie container under _sync. GetInstance copies both values under
 * the same lock and builds a SoapServiceProxy that reuses the container, so the session carries
 * over into every later call. Logout clears both values, and after that GetInstance throws
 * InvalidOperationException until the next successful Login.
 */
using System;
using System.Net;
using CaltaFen.ROL.Client.Webservice.CommonService;

namespace CaltaFen.ROL.Communicate
{
    /// <summary>
    /// 远程服务的入口：Login 向 &lt;server&gt;/webservice/commonservice.asmx 登录并记下服务器，
    /// GetInstance 给出服务接口的代理，代理的每次调用是一次 SOAP 调用
    /// &lt;server&gt;/webservice/&lt;接口名去掉 I&gt;.asmx（见 SoapServiceProxy）。
    /// 登录与之后的调用共用一个 Cookie 容器，服务端会话由此延续。
    /// </summary>
    public static class Proxy
    {
        /// <summary>
        /// Guards the two fields below so a reader always sees the server URL and cookie container
        /// of the same login.
        /// </summary>
        private static readonly object _sync = new object();
        private static string _serverUrl;
        private static CookieContainer _cookies;

        /// <summary>
        /// 登录服务器。password 为登录界面保存的密码（LoginInfoMgr.GetCurInfo 取出的那个），
        /// 连不上服务器时抛出异常。
        /// </summary>
        public static LoginResult Login(string userName, string password, string serverUrl)
        {
            // Trailing slashes are removed so the path below is joined with exactly one slash. A
            // null server becomes the empty string.
            string url = (serverUrl ?? string.Empty).TrimEnd('/');
            // Each attempt gets a fresh container, so a failed login leaves the session of an
            // earlier successful login untouched.
            CookieContainer cookies = new CookieContainer();
            CommonService service = new CommonService();
            service.Url = url + "/webservice/commonservice.asmx";
            service.CookieContainer = cookies;
            ReturnObject data = service.NewLogin(userName, password);
            // On a server-reported error nothing is stored and the message goes back to the
            // caller. Transport failures propagate as exceptions.
            if (data.HasErr)
            {
                return new LoginResult(false, data.ErrMessage);
            }
            lock (_sync)
            {
                _serverUrl = url;
                _cookies = cookies;
            }
            return new LoginResult(true, string.Empty);
        }

        /// <summary>
        /// 注销：忘记服务器与会话，之后的 GetInstance 要先重新登录
        /// </summary>
        public static void Logout()
        {
            lock (_sync)
            {
                _serverUrl = null;
                _cookies = null;
            }
        }

        /// <summary>
        /// 服务接口 T 的远程代理
        /// </summary>
        public static T GetInstance<T>() where T : class
        {
            string serverUrl;
            CookieContainer cookies;
            lock (_sync)
            {
                serverUrl = _serverUrl;
                cookies = _cookies;
            }
            // A null URL means there has been no successful login since start or since the last
            // Logout.
            if (serverUrl == null)
            {
                throw new InvalidOperationException("尚未登录服务器，无法取得服务 " + typeof(T).Name);
            }
            // A new proxy is built on each call, and it holds the same container object as the
            // login.
            return (T)new SoapServiceProxy(typeof(T), serverUrl, cookies).GetTransparentProxy();
        }
    }
}

// Stands in for the sign-on server that CYBERIX.SSOManager (part 101) asks, which is an outside
// service and not to be had here: a small HTTP server on this machine that answers a request
// carrying a known session cookie with <sso><uid>user</uid></sso>, and any other with an
// <sso> element that has no uid.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

namespace SignOn
{
    public sealed class SignOnServer : IDisposable
    {
        public const string DefaultCookieName = "SSO_TOKEN";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly string cookieName;
        private Thread worker;

        /// <param name="prefix">The address served, e.g. http://127.0.0.1:8765/sso/ (ends with '/').</param>
        public SignOnServer(string prefix)
            : this(prefix, DefaultCookieName)
        {
        }

        public SignOnServer(string prefix, string cookieName)
        {
            listener.Prefixes.Add(prefix);
            this.cookieName = cookieName;
        }

        /// <summary>Signs a user on: a request whose session cookie holds this token is answered with that user.</summary>
        public void AddSession(string token, string uid)
        {
            lock (sessions)
                sessions[token] = uid;
        }

        /// <summary>Signs the session off; its token is answered as not signed in from then on.</summary>
        public void RemoveSession(string token)
        {
            lock (sessions)
                sessions.Remove(token);
        }

        public void Start()
        {
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true, Name = "SignOnServer" };
            worker.Start();
        }

        public void Stop()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string uid = null;
            Cookie cookie = context.Request.Cookies[cookieName];
            if (cookie != null)
            {
                lock (sessions)
                    sessions.TryGetValue(cookie.Value, out uid);
            }
            string xml = uid != null
                ? "<?xml version=\"1.0\" encoding=\"utf-8\"?><sso><uid>" + SecurityElement.Escape(uid) + "</uid></sso>"
                : "<?xml version=\"1.0\" encoding=\"utf-8\"?><sso><error>not signed in</error></sso>";
            byte[] body = Encoding.UTF8.GetBytes(xml);
            HttpListenerResponse response = context.Response;
            response.StatusCode = 200;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}

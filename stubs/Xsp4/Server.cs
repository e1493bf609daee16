// Stands in for Mono's xsp4 server program (mono-xsp4), which does not start on this Mono: listens
// on --address/--port and hands each request to the ASP.NET application in --root, in the
// application's own domain (System.Web.Hosting.ApplicationHost), as xsp4 does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace Mono.WebServer.XSP
{
    public static class Server
    {
        public static int Main(string[] args)
        {
            string root = Directory.GetCurrentDirectory(), address = "0.0.0.0", pidFile = null;
            int port = 8080;
            bool nonstop = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--root": root = args[++i]; break;
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--address": address = args[++i]; break;
                    case "--pidfile": pidFile = args[++i]; break;
                    case "--nonstop": nonstop = true; break;
                    default:
                        // Any option other than these five ends the program with exit code 1,
                        // while xsp4 accepts many more, such as --applications, --verbose and
                        // --https.
                        Console.Error.WriteLine("xsp4: unknown option " + args[i]);
                        return 1;
                }
            }
            // The application's folder ends with a separator, as ASP.NET hosts give it (code appends file names to it).
            root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Exactly one application is hosted, at virtual path "/", and every request goes to
            // it; xsp4 can host several virtual paths given with --applications or
            // --appconfigfile.
            var host = (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", root);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://" + (address == "0.0.0.0" ? "*" : address) + ":" + port + "/");
            listener.Start();
            if (pidFile != null)
                File.WriteAllText(pidFile, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
            Console.WriteLine("Listening on address: " + address);
            Console.WriteLine("Root directory: " + root);
            Console.WriteLine("Listening on port: " + port);
            new Thread(() => Listen(listener, host)) { IsBackground = true }.Start();
            if (nonstop)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            Console.WriteLine("Hit Return to stop the server.");
            Console.ReadLine();
            listener.Stop();
            return 0;
        }

        private static void Listen(HttpListener listener, AppHost host)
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
                ThreadPool.QueueUserWorkItem(state => Serve((HttpListenerContext)state, host), context);
            }
        }

        private static void Serve(HttpListenerContext context, AppHost host)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                var headers = new List<string[]>();
                foreach (string name in request.Headers.AllKeys)
                    headers.Add(new[] { name, request.Headers[name] });
                string rawUrl = request.RawUrl;
                int query = rawUrl.IndexOf('?');
                var data = new RequestData
                {
                    Verb = request.HttpMethod,
                    RawUrl = rawUrl,
                    Path = Uri.UnescapeDataString(query < 0 ? rawUrl : rawUrl.Substring(0, query)),
                    Query = query < 0 ? string.Empty : rawUrl.Substring(query + 1),
                    Protocol = "HTTP/" + request.ProtocolVersion,
                    Headers = headers.ToArray(),
                    Body = body.ToArray(),
                    LocalAddress = request.LocalEndPoint.Address.ToString(),
                    LocalPort = request.LocalEndPoint.Port,
                    RemoteAddress = request.RemoteEndPoint.Address.ToString(),
                    RemotePort = request.RemoteEndPoint.Port
                };
                ResponseData result = host.Process(data);
                response.StatusCode = result.Status;
                response.StatusDescription = result.StatusDescription;
                byte[] sent = result.Body;
                foreach (string[] header in result.Headers)
                {
                    // A response the application flushed before its end (078 DownLoad.ashx) comes framed in
                    // chunks; this server sends the whole body at once, so it goes out without the framing.
                    if (string.Equals(header[0], "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                        && header[1].IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0 && sent == result.Body)
                        sent = Unchunk(sent);
                    if (string.Equals(header[0], "Content-Length", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(header[0], "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(header[0], "Connection", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Appended, not set: a header sent twice (Set-Cookie of the new session and of the sign-in) keeps both.
                    if (string.Equals(header[0], "Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = header[1];
                    else
                        response.AppendHeader(header[0], header[1]);
                }
                response.ContentLength64 = sent.Length;
                response.OutputStream.Write(sent, 0, sent.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try
                {
                    response.StatusCode = 500;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>The data of a chunked body: each chunk's hexadecimal size line, its bytes and CRLF, up to the empty chunk.</summary>
        private static byte[] Unchunk(byte[] framed)
        {
            var data = new MemoryStream();
            int at = 0;
            while (at < framed.Length)
            {
                int end = Array.IndexOf(framed, (byte)'\n', at);
                if (end < 0) break;
                string line = System.Text.Encoding.ASCII.GetString(framed, at, end - at).Trim();
                if (line.Length == 0)
                {
                    at = end + 1;
                    continue;
                }
                int size = Convert.ToInt32(line.Split(';')[0], 16);
                if (size == 0) break;
                data.Write(framed, end + 1, size);
                at = end + 1 + size + 2;
            }
            return data.ToArray();
        }
    }
}

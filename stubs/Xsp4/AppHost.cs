// Stands in for the application host of Mono's xsp4 (see Server.cs): lives in the ASP.NET
// application's domain and runs one request through System.Web's HttpRuntime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;

namespace Mono.WebServer.XSP
{
    [Serializable]
    public class RequestData
    {
        public string Verb, RawUrl, Path, Query, Protocol, LocalAddress, RemoteAddress;
        public int LocalPort, RemotePort;
        public string[][] Headers;
        public byte[] Body;
    }

    [Serializable]
    public class ResponseData
    {
        public int Status;
        public string StatusDescription;
        public string[][] Headers;
        public byte[] Body;
    }

    public class AppHost : MarshalByRefObject
    {
        public ResponseData Process(RequestData request)
        {
            var worker = new WorkerRequest(request);
            HttpRuntime.ProcessRequest(worker);
            // Process waits here until the runtime calls FlushResponse with finalFlush true, or
            // EndOfRequest, so the whole response is held in memory and returned in one piece;
            // xsp4's worker request sends output to the client as the application flushes it.
            worker.Done.WaitOne();
            return worker.Response;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class WorkerRequest : HttpWorkerRequest
        {
            private readonly RequestData _request;
            private readonly MemoryStream _body = new MemoryStream();
            private readonly List<string[]> _headers = new List<string[]>();
            private int _status = 200;
            private string _statusDescription = "OK";

            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public WorkerRequest(RequestData request)
            {
                _request = request;
            }

            public ResponseData Response
            {
                get
                {
                    return new ResponseData
                    {
                        Status = _status,
                        StatusDescription = _statusDescription,
                        Headers = _headers.ToArray(),
                        Body = _body.ToArray()
                    };
                }
            }

            public override string GetUriPath() { return _request.Path; }
            public override string GetQueryString() { return _request.Query; }
            public override string GetRawUrl() { return _request.RawUrl; }
            public override string GetHttpVerbName() { return _request.Verb; }
            public override string GetHttpVersion() { return _request.Protocol; }
            public override string GetRemoteAddress() { return _request.RemoteAddress; }
            public override int GetRemotePort() { return _request.RemotePort; }
            public override string GetLocalAddress() { return _request.LocalAddress; }
            public override int GetLocalPort() { return _request.LocalPort; }
            public override string GetFilePath() { return _request.Path; }
            public override string GetPathInfo() { return string.Empty; }
            public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
            public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
            public override string GetFilePathTranslated() { return MapPath(_request.Path); }

            public override string MapPath(string virtualPath)
            {
                string relative = virtualPath ?? string.Empty;
                string app = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                if (relative.StartsWith(app, StringComparison.Ordinal))
                    relative = relative.Substring(app.Length);
                return Path.Combine(HttpRuntime.AppDomainAppPath, relative.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
            }

            public override string GetKnownRequestHeader(int index)
            {
                return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
            }

            public override string GetUnknownRequestHeader(string name)
            {
                foreach (string[] header in _request.Headers)
                {
                    if (string.Equals(header[0], name, StringComparison.OrdinalIgnoreCase))
                        return header[1];
                }
                return null;
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                var unknown = new List<string[]>();
                foreach (string[] header in _request.Headers)
                {
                    if (GetKnownRequestHeaderIndex(header[0]) < 0)
                        unknown.Add(header);
                }
                return unknown.ToArray();
            }

            public override byte[] GetPreloadedEntityBody() { return _request.Body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            /// <summary>
            /// Nothing is read here, since the whole body was preloaded from RequestData; xsp4
            /// reads a body that was not preloaded from the connection.
            /// </summary>
            public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                _status = statusCode;
                _statusDescription = statusDescription;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                _headers.Add(new[] { GetKnownResponseHeaderName(index), value });
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                _headers.Add(new[] { name, value });
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                _body.Write(data, 0, length);
            }

            public override void SendResponseFromFile(string filename, long offset, long length)
            {
                using (var file = File.OpenRead(filename))
                {
                    SendFrom(file, offset, length);
                }
            }

            public override void SendResponseFromFile(IntPtr handle, long offset, long length)
            {
                using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                {
                    SendFrom(file, offset, length);
                }
            }

            private void SendFrom(Stream file, long offset, long length)
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = 0, n;
                while (read < buffer.Length && (n = file.Read(buffer, read, buffer.Length - read)) > 0)
                    read += n;
                _body.Write(buffer, 0, read);
            }

            public override void FlushResponse(bool finalFlush)
            {
                if (finalFlush)
                    Done.Set();
            }

            public override void EndOfRequest()
            {
                Done.Set();
            }
        }
    }
}

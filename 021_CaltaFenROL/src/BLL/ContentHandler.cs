/*
 * Serves data from registered client-cache providers through ASP.NET, using ETags so that
 * unchanged data costs a 304 instead of a body. ProcessRequest passes the session, the static
 * DoRequest and the context to CaltaFen.Nep.AppUtils.DoRequest, and turns any exception into a
 * script-alert page. DoRequest gathers query-string values and the "vers" header into one
 * dictionary and finds the provider named by providerKey. It then either writes data with
 * no-cache, answers 304, or writes data tagged with the provider's version ID. Both writers gzip
 * the body when Accept-Encoding mentions gzip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.Web;

namespace CaltaFen.ROL.BLL
{
    public class ContentHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public static void DoRequest(CaltaFen.Nep.IContext context, System.Web.HttpContext httpContext)
        {
            string[] keys = httpContext.Request.QueryString.AllKeys;

            Dictionary<string, object> keyValue = new Dictionary<string, object>();

            foreach (var key in keys)
            {
                // The "_" parameter is dropped, so it never reaches the provider's GetVersionID or
                // GetData.
                if (key != "_")
                {
                    keyValue.Add(key, httpContext.Request.QueryString[key]);
                }
            }
            string version = httpContext.Request.Headers["vers"];

            if (!string.IsNullOrEmpty(version))
            {
                // A query-string key also named "vers" is already in the dictionary, and this Add
                // then throws ArgumentException.
                keyValue.Add("vers", version);
            }
            object providerKeyValue;
            if (!keyValue.TryGetValue("providerKey", out providerKeyValue))
            {
                throw new Exception("请检查providerKey是否正确");
            }
            IClientCacheDataProvider clientCacheDataProvider = ClientCacheDataProviderManager.GetIClientCacheDataProviderByKey(providerKeyValue.ToString());

            if (clientCacheDataProvider == null)
            {
                throw new Exception("数据源未注册");
            }
            // Providers whose IsCacheData is true skip the version check entirely: their data is
            // fetched and sent with no-cache on every request.
            if (clientCacheDataProvider.IsCacheData)
            {
                string contentTypeWithoutCache;
                byte[] dataWithoutCache = clientCacheDataProvider.GetData(context, httpContext, keyValue, out contentTypeWithoutCache);
                BuilderRosposeWithNoCache(dataWithoutCache, httpContext, contentTypeWithoutCache);

                return;
            }

            string versionID = clientCacheDataProvider.GetVersionID(keyValue);//服务器保存的客户端请求的缓存ID;

            //判断是否使用缓存
            if (CheckCacheIsInvalid(versionID, httpContext))
            {
                // On a match GetData is never called, so the provider does no data work and the
                // response has no body.
                BuilderRosposeWith304(httpContext);

                return;
            }
            string contentType;
            byte[] data = clientCacheDataProvider.GetData(context, httpContext, keyValue, out contentType);
            BuilderRosposeWithCache(data, httpContext, versionID, contentType);
        }
        /// <summary>
        /// 输出不使用缓存
        /// </summary>
        /// <param name="data"></param>
        /// <param name="httpContext"></param>
        /// <param name="contentType"></param>
        private static void BuilderRosposeWithNoCache(byte[] data, HttpContext httpContext, string contentType)
        {
            //响应设置
            httpContext.Response.ContentType = "text/javascript; charset=utf-8;";
            string contents = httpContext.Request.Headers.Get("Accept-Encoding");

            if (contents != null && contents.Contains("gzip"))
            {
                // Wrapping Filter in GZipStream compresses every byte written afterwards, so it
                // must be installed before BinaryWrite; the test is a substring match, so "gzip,
                // deflate" qualifies.
                httpContext.Response.Filter = new GZipStream(httpContext.Response.Filter, CompressionMode.Compress);
                httpContext.Response.AppendHeader("Content-Encoding", "gzip");
            }

            // This replaces the text/javascript type set above, so a provider type of
            // "application/pdf" goes out as "application/pdf; charset=utf-8;".
            httpContext.Response.ContentType = contentType + "; charset=utf-8;";

            httpContext.Response.CacheControl = "no-cache";
            httpContext.Response.BinaryWrite(data);
           
        }
        /// <summary>
        /// 构造一个返回结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="httpContext"></param>
        /// <param name="versionID"></param>
        /// <param name="contentType"></param>
        private static void BuilderRosposeWithCache(byte[] data, HttpContext httpContext, string versionID,string contentType)
        {
            //响应设置
            HttpResponse response = httpContext.Response;

            response.Cache.SetCacheability(HttpCacheability.Public);
            // The browser sends this ETag back in If-None-Match, where CheckCacheIsInvalid
            // compares it with the provider's current version ID.
            response.Cache.SetETag(versionID);
            response.Cache.SetLastModified(DateTime.Now);
            // A one-second max-age makes the browser revalidate almost at once, so the ETag check,
            // not expiry, decides whether the data is sent again.
            response.Cache.SetMaxAge(new TimeSpan(0, 0, 1));
            response.Cache.SetSlidingExpiration(true);//滑动过期时间
            string contents = httpContext.Request.Headers.Get("Accept-Encoding");

            if (contents != null && contents.Contains("gzip"))
            {
                response.Filter = new GZipStream(httpContext.Response.Filter, CompressionMode.Compress);
                response.AppendHeader("Content-Encoding", "gzip");
            }
            response.ContentType = contentType + "; charset=utf-8;";

            response.BinaryWrite(data);
        }

        private static void BuilderRosposeWith304(HttpContext httpContext)
        {
            //返回304状态
            httpContext.Response.StatusCode = 304;
            httpContext.Response.StatusDescription = "Not Modified";
        }


        /// <summary>
        /// True means the client's copy is current: If-None-Match must be non-empty and equal
        /// versionID exactly, so "v1" matches only "v1", and a missing header gives false.
        /// </summary>
        private static bool CheckCacheIsInvalid(string versionID, HttpContext httpContext)
        {
            //读取请求中ETag头
            string eTag = httpContext.Request.Headers["If-None-Match"];
            //请求的缓存客户端ID存在且等于服务器缓存的ID
            if (!string.IsNullOrEmpty(eTag) && eTag == versionID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ASP.NET may reuse one instance across requests; the class has no instance fields, so
        /// nothing carries over between them.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext httpContext)
        {
            try
            {
                CaltaFen.Nep.AppUtils.DoRequest(httpContext.Session, ContentHandler.DoRequest, httpContext);
            }
            catch (Exception)
            {
                // Clear discards anything already buffered and the caught exception is dropped, so
                // every caught failure looks the same to the client.
                httpContext.Response.Clear();
                httpContext.Response.Write("<script>alert('您要查找的数据不存在！');</script>");
            }
        }
    }
}

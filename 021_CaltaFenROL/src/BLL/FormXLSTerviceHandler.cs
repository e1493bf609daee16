/*
 * Serves one XML file, XMLFile1.xml in the application base directory, as text/xml, compressed
 * with gzip when the request's Accept-Encoding header contains "gzip". The file is read in full on
 * every request.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Library;
using CaltaFen.Nep.Web;

namespace CaltaFen.ROL.BLL
{
    public class FormXLSTerviceHandler : HttpHandler
    {
        private ROLContext ROLContext { get; set; }

        /// <summary>
        /// True lets ASP.NET reuse one instance for several requests.
        /// </summary>
        public override bool IsReusable
        {
            get { return true; }
        }

        protected override void ProcessRequest(Nep.IContext context, HttpContext httpContext)
        {
            string strXmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XMLFile1.xml");
            FileStream files = new FileStream(strXmlPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] buffer = new byte[files.Length];
            files.Read(buffer, 0, (int)files.Length);
            files.Close();


            string acceptEncoding = httpContext.Request.Headers.Get("Accept-Encoding");
            if (acceptEncoding != null && acceptEncoding.Contains("gzip"))
            {
                // Wrapping Response.Filter before BinaryWrite makes the written bytes pass through
                // the compressor, and the Content-Encoding header lets the client decompress them.
                GZipStream gzip = new GZipStream(httpContext.Response.Filter, CompressionMode.Compress);
                httpContext.Response.Filter = gzip;
                httpContext.Response.AppendHeader("Content-Encoding", "gzip");
            }

            httpContext.Response.ContentType = "text/xml; charset=utf-8;";
            httpContext.Response.BinaryWrite(buffer);
        }
    }
}

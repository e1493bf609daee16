/*
 * Receives files posted by the page's upload control, and makes them available to later requests
 * by storing them in the application-wide HttpRuntime cache with a 20-minute sliding expiry.
 * ProcessRequest stores the whole submission under the session id and control key, for the model
 * to take once with GetUploadContext. It also stores each file separately under a fresh identifier
 * and returns those identifiers to the page. GetAttachedFile and GetPictureFile read a file by
 * that identifier and leave it in the cache. All state is static, which is why one handler
 * instance can serve every request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Model.Service
{
    /// <summary>
    /// 模型的上传服务：页面的上传控件把文件提交到这里（请求参数 key 为上传控件的标识）。
    /// 一次提交的文件作为该 key 的 UploadContext 保存，供模型随后取出；每个文件另以新的
    /// 文件标识保存，应答返回这些标识，表单保存附件时以 GetAttachedFile、GetPictureFile 取回内容。
    /// 保存的内容在 20 分钟未被读取后丢弃。
    /// </summary>
    public class ModelUploadServiceHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>上传控件标识的请求参数名。</summary>
        public const String KeyParameter = "key";

        /// <summary>
        /// The two prefixes keep the upload contexts and the single files apart within the shared
        /// cache.
        /// </summary>
        private const String ContextPrefix = "ModelUpload.Context:";
        private const String FilePrefix = "ModelUpload.File:";
        private static readonly TimeSpan KeepTime = TimeSpan.FromMinutes(20);

        /// <summary>
        /// 一次上传提交的内容。
        /// </summary>
        [Serializable]
        public class UploadContext
        {
            /// <summary>提交的内容</summary>
            /// <param name="uploadFileStream">提交的文件</param>
            public UploadContext(UploadFileStream uploadFileStream)
            {
                UploadFileStream = uploadFileStream;
            }

            /// <summary>提交的文件。</summary>
            public UploadFileStream UploadFileStream { get; private set; }
        }

        /// <summary>可以复用。</summary>
        public Boolean IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// 保存提交的文件，应答为各文件的标识、文件名与字节数（JSON 数组）。
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var key = context.Request[KeyParameter];
            // This stream is stored without being read, so its cursor still points at the first
            // file when the model takes it.
            var stream = new UploadFileStream(new HttpFileCollectionWrapper(context.Request.Files));
            if (!String.IsNullOrEmpty(key))
            {
                // With no key, nothing is stored for the model, but the files below are still
                // stored and listed.
                Store(ContextPrefix + SessionKey(context, key), new UploadContext(stream));
            }
            var result = new JsonArray();
            UploadFileStream.Section section;
            // A second stream over the same files is iterated here, because walking the stored one
            // would leave its NextSection returning null for the model. This works because the
            // UploadFileStream constructor rewinds each seekable input stream before copying it.
            var files = new UploadFileStream(new HttpFileCollectionWrapper(context.Request.Files));
            while ((section = files.NextSection()) != null)
            {
                var fileGuid = Guid.NewGuid().ToString();
                // UploadFileStream always fills sections with a MemoryStream, so the cast holds.
                // ToArray copies the whole content whatever the current position is.
                var bytes = ((MemoryStream)section.DataStream).ToArray();
                Store(FilePrefix + fileGuid, new KeyValuePair<String, Byte[]>(section.FileName, bytes));
                result.Add(new FileItem(fileGuid, section.FileName, null, FileItemState.Inserted) { FileSize = bytes.Length });
            }
            context.Response.ContentType = "text/plain";
            context.Response.Write(result.ToString());
        }

        /// <summary>
        /// 取出本会话中以 key 提交的内容（取出后不再保存）；没有时为 null。
        /// </summary>
        public static UploadContext GetUploadContext(HttpContext context, String key)
        {
            var cacheKey = ContextPrefix + SessionKey(context, key);
            // Remove both returns and deletes the entry, so a second call with the same key
            // returns null.
            return HttpRuntime.Cache.Remove(cacheKey) as UploadContext;
        }

        /// <summary>上传的文件内容；没有此文件时为 null。</summary>
        public static Byte[] GetAttachedFile(String fileGuid)
        {
            var file = HttpRuntime.Cache[FilePrefix + fileGuid];
            // Reading the entry renews its sliding expiry. A file read 15 minutes after upload is
            // kept until minute 35.
            return file == null ? null : ((KeyValuePair<String, Byte[]>)file).Value;
        }

        /// <summary>
        /// 上传的图片：内容为 Base64 文本，带宽、高与格式；没有此文件或它不是图片时为 null。
        /// </summary>
        public static PictureFile GetPictureFile(String fileGuid)
        {
            var file = HttpRuntime.Cache[FilePrefix + fileGuid];
            if (file == null) return null;
            var pair = (KeyValuePair<String, Byte[]>)file;
            try
            {
                // Image.FromStream throws ArgumentException for bytes that are not a supported
                // image; the catch turns that into null.
                using (var image = Image.FromStream(new MemoryStream(pair.Value)))
                {
                    return new PictureFile(fileGuid, pair.Key, null, FileItemState.Inserted)
                    {
                        Base64Data = Convert.ToBase64String(pair.Value),
                        FileSize = pair.Value.Length,
                        Width = image.Width,
                        Height = image.Height,
                        ImageFormat = image.RawFormat
                    };
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static String SessionKey(HttpContext context, String key)
        {
            var session = context.Session;
            // Without a session the prefix is empty. Every session-less request using key "k" then
            // shares the cache key ":k".
            return (session == null ? String.Empty : session.SessionID) + ":" + key;
        }

        private static void Store(String cacheKey, Object value)
        {
            HttpRuntime.Cache.Insert(cacheKey, value, null, Cache.NoAbsoluteExpiration, KeepTime);
        }
    }
}

/*
 * Encodes image bytes to Base64 once per file identifier and keeps the text in the
 * application-wide HttpRuntime cache, so later displays of the same file reuse it.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace CaltaFen.ROL.UI.Model.Service
{
    /// <summary>
    /// 图片内容的 Base64 文本，按图片文件标识缓存：同一文件再次显示时不再重新编码。
    /// 缓存的内容在 20 分钟未被读取后丢弃。
    /// </summary>
    public static class ImageBytesCache
    {
        private const string KeyPrefix = "ImageBytesCache_";

        private static readonly TimeSpan KeepTime = TimeSpan.FromMinutes(20);

        /// <summary>文件 fileGuid 的内容 bytes 的 Base64 文本；已缓存时取缓存的。</summary>
        public static string GetBase64Data(Guid fileGuid, byte[] bytes)
        {
            string cacheKey = KeyPrefix + fileGuid;
            string base64Data = HttpRuntime.Cache[cacheKey] as string;
            // On a hit the passed bytes are ignored and only the identifier decides the text
            // returned; on a miss, including after the cache evicted the entry, the bytes are
            // encoded again.
            if (base64Data == null)
            {
                base64Data = Convert.ToBase64String(bytes);
                HttpRuntime.Cache.Insert(cacheKey, base64Data, null, Cache.NoAbsoluteExpiration, KeepTime);
            }
            return base64Data;
        }
    }
}

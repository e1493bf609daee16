/*
 * Converts between byte arrays and Base64 text with the platform's Convert methods; null passes
 * through as null in both directions.
 */
using System;

namespace com.miletra.text
{
    /// <summary>
    /// 字节数组与 Base64 文本的转换。
    /// </summary>
    public static class Base64
    {
        public static string byteArrayToBase64(byte[] data)
        {
            return data == null ? null : Convert.ToBase64String(data);
        }

        public static byte[] base64ToByteArray(string base64)
        {
            return base64 == null ? null : Convert.FromBase64String(base64);
        }
    }
}

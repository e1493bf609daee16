/*
 * Encodes bytes, characters and strings to Base64 and decodes back, converting text through UTF-8.
 * Null passes through as null, and malformed Base64 makes Convert.FromBase64String throw
 * FormatException.
 */
using System;
using System.Text;

namespace com.miletra.util
{
    /// <summary>
    /// Base64 编码与解码，文本按 UTF-8 转换为字节。
    /// </summary>
    public static class ConvertBase64
    {
        public static string EncodeBase64(byte[] data)
        {
            return data == null ? null : Convert.ToBase64String(data);
        }

        public static string EncodeBase64(char[] data)
        {
            return data == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
        }

        public static string EncodeBase64(string text)
        {
            return text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string DecodeBase64(string base64)
        {
            // Decoded bytes that are not valid UTF-8 become the replacement character instead of
            // causing an error.
            return base64 == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        public static byte[] DecodeBase64ToByteArray(string base64)
        {
            return base64 == null ? null : Convert.FromBase64String(base64);
        }

        public static char[] DecodeBase64ToCharArray(string base64)
        {
            return base64 == null ? null : Encoding.UTF8.GetChars(Convert.FromBase64String(base64));
        }
    }
}

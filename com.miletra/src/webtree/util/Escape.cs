/*
 * Walks the text once, copying safe ASCII characters and writing every other UTF-16 code unit as a
 * hex escape into a StringBuilder.
 */
using System;
using System.Text;

namespace com.miletra.webtree.util
{
    /// <summary>
    /// 按 JavaScript 的 escape() 编码文本，使其可作为表单字段提交（服务端以 unescape 还原）：
    /// 字母、数字和 *@-_+./ 原样保留，其余 0-255 的字符写作 %XX，更大的字符写作 %uXXXX。
    /// </summary>
    public class Escape
    {
        private const string Unreserved = "*@-_+./";

        public static string escape(string src)
        {
            if (src == null)
            {
                // Null stays null rather than becoming an empty string.
                return null;
            }
            StringBuilder sb = new StringBuilder(src.Length * 3);
            foreach (char c in src)
            {
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || Unreserved.IndexOf(c) >= 0)
                {
                    sb.Append(c);
                }
                else if (c < 256)
                {
                    // For example, a space (32) becomes %20.
                    sb.Append('%').Append(((int)c).ToString("X2"));
                }
                else
                {
                    // Each UTF-16 unit is encoded on its own, so a surrogate pair gives two %uXXXX
                    // groups; e.g. '中' gives %u4E2D.
                    sb.Append("%u").Append(((int)c).ToString("X4"));
                }
            }
            return sb.ToString();
        }
    }
}

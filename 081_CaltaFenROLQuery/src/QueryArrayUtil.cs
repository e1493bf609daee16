/*
 * Turns int, byte and string arrays into delimited strings and back; the split methods drop
 * trailing separators before splitting.
 */
using System;
using System.Text;
using System.Linq;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Query
{
    public class QueryArrayUtil
    {
        public const char DefSeparator = ';';
        public const char OneSeparator = ',';

        public static string JoinIntArr(int[] intArr, string separator)
        {
            // Gives null, not an empty string, for null or empty input.
            if (intArr == null || intArr.Length == 0) return null;
            StringBuilder sb = new StringBuilder();
            foreach (int v in intArr)
            {
                // Each value is followed by DefSeparator and the last one is then cut off, so
                // {1,2,3} becomes "1;2;3".
                sb.Append(v.ToString()).Append(DefSeparator);
            }
            sb.Length -= 1;
            return sb.ToString();
        }

        public static int[] SplitIntArr(string strValue, char separator)
        {
            if (string.IsNullOrEmpty(strValue)) return new int[] { };
            // Trailing separators are removed first, so "1;2;" gives {1,2}. An empty middle entry
            // such as "1;;2" makes int.Parse throw.
            string realStr = strValue.TrimEnd(separator);
            string[] split = realStr.Split(separator);
            int[] ret = new int[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                ret[i] = int.Parse(split[i]);
            }
            return ret;
        }

        public static string JoinByteArr(byte[] byteArr, string separator)
        {
            if (byteArr == null || byteArr.Length == 0) return null;
            StringBuilder sb = new StringBuilder();
            // Each byte is widened to int, so values print as decimal numbers: {10,255} becomes
            // "10;255".
            foreach (int v in byteArr)
            {
                sb.Append(v.ToString()).Append(DefSeparator);
            }
            sb.Length -= 1;
            return sb.ToString();
        }

        public static byte[] SplitByteArr(string strValue, char separator)
        {
            if (string.IsNullOrEmpty(strValue)) return new byte[] { };
            string realStr = strValue.TrimEnd(separator);
            string[] split = realStr.Split(separator);
            byte[] ret = new byte[split.Length];
            for (int i = 0; i < split.Length; ++i)
            {
                // byte.Parse throws for entries outside 0–255 and for empty entries.
                ret[i] = byte.Parse(split[i]);
            }
            return ret;
        }

        public static string[] SplictStrArr(string strValue, char separator)
        {
            if (string.IsNullOrEmpty(strValue)) return new string[] { };
            // Only trailing separators are trimmed, so empty inner entries stay: "a;;b;" gives
            // {"a","","b"}.
            string realStr = strValue.TrimEnd(separator);
            string[] split = realStr.Split(separator);
            return split;
        }
    }
}

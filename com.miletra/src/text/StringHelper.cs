/*
 * Holds small string utilities: a letter, digit or underscore check for identifiers, a
 * repeated-character builder, and a splitter that keeps empty items and treats a null value as an
 * empty array.
 */
using System;

namespace com.miletra.text
{
    public static class StringHelper
    {
        /// <summary>
        /// 是否是符号（标识）：非空，只含字母（含汉字）、数字与下划线。
        /// </summary>
        public static bool isSymbol(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            foreach (char c in str)
            {
                // char.IsLetterOrDigit accepts any Unicode letter or decimal digit, so 变量_1 passes
                // while a space or hyphen fails.
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 由 count 个 c 组成的字符串；count 不大于 0 时为空串。
        /// </summary>
        public static string stringOfChar(char c, int count)
        {
            return count <= 0 ? string.Empty : new string(c, count);
        }

        /// <summary>
        /// 按分隔串拆分字符串（保留空项）；null 得到空数组。
        /// </summary>
        public static string[] StringToStrArray(string value, string delimiter)
        {
            // A null value gives an empty array rather than throwing, so callers can loop without
            // checking.
            if (value == null)
                return new string[0];
            // With no delimiter nothing is split, and the whole value comes back as the only item.
            if (string.IsNullOrEmpty(delimiter))
                return new[] { value };
            // Empty items are kept, e.g. "a,,b" split on "," gives three items, the middle one
            // empty.
            return value.Split(new[] { delimiter }, StringSplitOptions.None);
        }
    }
}

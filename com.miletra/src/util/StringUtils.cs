/*
 * Null-tolerant string tests: null counts as empty and is neither alphanumeric nor numeric.
 */
namespace com.miletra.util
{
    public static class StringUtils
    {
        /// <summary>
        /// null 或空串
        /// </summary>
        public static bool isEmpty(string str)
        {
            return str == null || str.Length == 0;
        }

        /// <summary>
        /// 非空且只由字母或数字组成
        /// </summary>
        public static bool isAlphanumeric(string str)
        {
            if (str == null)
                return false;
            foreach (char c in str)
            {
                // char.IsLetterOrDigit accepts any Unicode letter or digit, so Chinese characters
                // pass too, not only ASCII.
                if (!char.IsLetterOrDigit(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 非空且只由数字组成
        /// </summary>
        public static bool isNumeric(string str)
        {
            if (str == null)
                return false;
            foreach (char c in str)
            {
                // char.IsDigit accepts any Unicode decimal digit, such as full-width '１', but no
                // sign or decimal point.
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}

/*
 * Reads a text flag as a boolean, accepting a small fixed set of true words and treating
 * everything else as false.
 */
namespace com.miletra.util
{
    public static class JqLib
    {
        /// <summary>
        /// 判断文本是否表示真值：1、true、yes、y、t、是（不区分大小写）。
        /// </summary>
        public static bool isBoolTrue(string value)
        {
            if (value == null)
                return false;
            // Trimming and invariant lower-casing make " Yes " and "TRUE" match the cases below.
            switch (value.Trim().ToLowerInvariant())
            {
                case "1":
                case "true":
                case "yes":
                case "y":
                case "t":
                case "是":
                    return true;
                default:
                    return false;
            }
        }
    }
}

namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 公式对象
    /// </summary>
    public static class FormulaManager
    {
        /// <summary>
        /// 格式化函数
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>格式化</returns>
        public static string replease(string str)
        {
            // Drops the word characters that follow each comma and keeps the comma, e.g. "a,bc,d"
            // becomes "a,,". A null str throws.
            return Regex.Replace(str, ",[\\w]+", ",");
        }
    }
}

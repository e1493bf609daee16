/*
 * Hands out sequence strings by passing straight through to OrderGenerator.NewStringOrder, adding
 * no checks or formatting of its own.
 */
using com.miletra.util;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// 生成可用于数据库对象名（如临时表名）的序号：只含数字和大写字母，按字符串比较时递增。
    /// </summary>
    public static class OrderGeneratorForDao
    {
        /// <summary>
        /// 生成10位的字符串序号。
        /// </summary>
        public static string NewStringOrder()
        {
            return OrderGenerator.NewStringOrder();
        }
    }
}

/*
 * Enumerates four data access operations, numbered 0 to 3: insert, update, delete, query.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据访问操作类型
    /// </summary>
    internal enum DaoOperation
    {
        Insert = 0,
        Update = 1,
        Delete = 2,
        Query = 3,
    }
}

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 查询所取的版本
    /// </summary>
    public static class QueryVersion
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        public const int Current = 0;
    }
}

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 表示事务操作方式。
    /// </summary>
    public enum TransactionAction: byte
    {
        /// <summary>
        /// 指示事务回滚。
        /// </summary>
        Rollback = 0x00,
        /// <summary>
        /// 指示事务提交。
        /// </summary>
        Commit = 0x01
    }
}

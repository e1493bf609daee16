namespace CaltaFen.Nep.Special
{
    public interface ICustomTransactionManager
    {
        /// <summary>
        /// 登记一个准备提交的事务。
        /// </summary>
        /// <param name="customTransaction">
        /// 准备提交的事务。
        /// </param>
        void RegisterTransaction(CustomTransaction customTransaction);

        /// <summary>
        /// Returns the object used to lock the given transaction. Callers should lock this object
        /// instead of the transaction itself.
        /// </summary>
        object GetTransactionLockObj(CustomTransaction customTransaction);

        /// <summary>
        /// 查询指定标识的事务信息。
        /// </summary>
        /// <param name="transactionId">
        /// 事务标识。
        /// </param>
        /// <returns>
        /// 指定的事务。
        /// </returns>
        CustomTransaction QueryTransaction(long transactionId);

        /// <summary>
        /// 移除提交或回滚的事务。
        /// </summary>
        void RemoveTransactionAfterCommitRollback(CustomTransaction customTransaction);
    }
}

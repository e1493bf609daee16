namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 事务完成（成功提交或成功回滚）时的处理方法。
    /// </summary>
    public delegate void TransactionCompletedHandler(IContext context, TransactionCompletedEventArgs transactionCompletedEventArgs);
}

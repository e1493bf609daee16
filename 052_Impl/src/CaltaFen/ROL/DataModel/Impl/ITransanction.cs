/*
 * Contract for an object whose transaction id is assigned and cleared by calls.
 */
using System;

namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 事务接口
    /// </summary>
    public interface ITransanction
    {
        Guid TransactionID { get; }

        void BeginTransaction();

        void EndTransaction();
    }
}

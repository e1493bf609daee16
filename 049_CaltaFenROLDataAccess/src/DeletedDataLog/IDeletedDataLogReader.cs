/*
 * Read is called until it returns null; Close or Dispose ends reading, and IsClosed reports that.
 */
using System;

namespace CaltaFen.ROL.DataAccess.DeletedDataLog
{
    /// <summary>
    /// 已删除数据日志的读取器：Read逐行读取，读完返回null
    /// </summary>
    public interface IDeletedDataLogReader : IDisposable
    {
        bool IsClosed { get; }

        void Close();

        IDeletedDataLogRow Read();
    }
}

/*
 * Raised when starting a Taltalix job would exceed the configured concurrent user limit; its
 * message is fixed text.
 */
using System;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 传输人数过多异常。
    /// </summary>
    public class TransferPeopleOverflowException
        : ApplicationException
    {
        internal const string Message = "数据传输人数过多，请稍候重试。";
        internal TransferPeopleOverflowException(int maxCount)
            : base("数据传输人数过多，请稍候重试。")
        {
        }
    }
}

/*
 * Keys gives the deleted row's key values by name, KeysString gives them as one text, and
 * VerBeginDate may be absent.
 */
using System;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.DeletedDataLog
{
    /// <summary>
    /// 一条已删除数据的日志：所在表、行主键、版本起始日期和删除时间
    /// </summary>
    public interface IDeletedDataLogRow
    {
        string TableName { get; }

        INameValueProvider Keys { get; }

        string KeysString { get; }

        DateTime? VerBeginDate { get; }

        DateTime DeletedTime { get; }
    }
}

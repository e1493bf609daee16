using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 表示一个与数据库相连接的、仅能向前读取的结果集。
    /// </summary>
    /// <remarks>
    /// 由 <see cref="IDao" /> 与 <see cref="IDaCommand" /> 的 ExecuteReader 返回，读完后须释放。
    /// </remarks>
    public interface IDaReader : IDataReader
    {
    }
}

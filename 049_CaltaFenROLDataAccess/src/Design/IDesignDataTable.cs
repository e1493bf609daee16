using System;

namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时的数据表
    /// </summary>
    public interface IDesignDataTable : IDesignDataAssist, IDisposable
    {
        int Count { get; }

        IDataRow this[int index] { get; }
    }
}

using System;

namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时的数据表：在设计时的定义上提供与运行时相同的数据表功能
    /// </summary>
    public interface IDesignDataTable : IDataTable, IDesignDataAssist, IDisposable
    {
        /// <summary>
        /// 数据表所属实体表的定义
        /// </summary>
        CaltaFen.ROL.Definitions.TableDefine EntityTableDefine { get; }
    }
}

/*
 * A hook for custom sync steps: it returns a table map, runs a check before import that returns a
 * bool, and receives nested int, string and string-list data after import.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    /// <summary>
    /// 是否允许本方法内名所对应的同步方案执行同步
    /// </summary>
    public interface IUserDefineSynchronization
    {
        /// <summary>
        /// 获取表的集合方法
        /// </summary>
        /// <returns>表的集合</returns>
        Dictionary<string, string> GetAllTables(object para);

        bool BeforeImportData(object para);

        bool AfterImportData(Dictionary<int, Dictionary<string, IList<string>>> para);
    }
}

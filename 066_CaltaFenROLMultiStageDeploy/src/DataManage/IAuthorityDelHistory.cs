/*
 * Declares persistence for authority-deletion history: insert one AuthorityDelHistory record or
 * clear all history, each reporting success as a bool.
 */
using System.Data.Common;


namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    using CaltaFen.ROL.MultiStageDeploy.DataDefine;

    public interface IAuthorityDelHistory
    {
        /// <summary>
        /// 插入数据记录
        /// </summary>
        /// <param name="record">被插入的数据记录</param>
        /// <returns></returns>
        bool InsertHistory(AuthorityDelHistory record);

        bool ClearAllHistory();
    }   
}

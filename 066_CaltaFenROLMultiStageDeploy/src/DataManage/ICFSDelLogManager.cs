/*
 * Declares persistence for CFSBusDelLog deletion records: insert one record or clear the whole
 * history, each returning a bool success flag.
 */
using System.Data.Common;


namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    using CaltaFen.ROL.MultiStageDeploy.DataDefine;

    public interface ICFSDelLogManager
    {
        /// <summary>
        /// 插入数据记录
        /// </summary>
        /// <param name="record">被插入的数据记录</param>
        /// <returns></returns>
        bool InsertHistory(CFSBusDelLog record);

        bool ClearAllHistory();
    }   
}

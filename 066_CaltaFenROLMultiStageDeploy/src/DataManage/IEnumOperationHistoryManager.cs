using System.Data.Common;


namespace CaltaFen.ROL.MultiStageDeploy.DataManage
{
    using CaltaFen.ROL.MultiStageDeploy.DataDefine;

    public interface IEnumOperationHistoryManager
    {
        /// <summary>
        /// 插入数据记录
        /// </summary>
        /// <param name="record">被插入的数据记录</param>
        /// <returns></returns>
        bool Insert(EnumOperationHistrory record);

        /// <summary>
        /// Returns whether all enum operation history was removed.
        /// </summary>
        bool ClearAllHistory();

        /// <summary>
        /// 更新记录（字典项）
        /// </summary>
        /// <param name="record"></param>
        void UpdateRecord(EnumOperationHistrory record);
    }   
}

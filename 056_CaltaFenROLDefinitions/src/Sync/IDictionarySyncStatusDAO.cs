namespace CaltaFen.ROL.Definitions.Sync
{
    /// <summary>
    /// 业务字典同步状态的数据访问接口
    /// </summary>
    public interface IDictionarySyncStatusDAO
    {
        /// <summary>
        /// 添加一条新的同步记录
        /// </summary>
        void AddSyncRecord(DictionarySyncRecord record);

        /// <summary>
        /// 删除所有已同步的记录
        /// </summary>
        void DeleteSyncedRecord();

        /// <summary>
        /// 更新指定记录的数据
        /// </summary>
        void UpdateRecordSynced(DictionarySyncRecord record);

        /// <summary>
        /// 获取需要同步的记录列表
        /// </summary>
        System.Collections.Generic.List<DictionarySyncRecord> GetNeedSyncRecord();
    }
}

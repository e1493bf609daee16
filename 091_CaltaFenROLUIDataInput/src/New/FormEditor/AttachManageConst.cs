/*
 * Shared string keys for the attachment model: its type and name, the three action names that
 * Action dispatches on, and the keys under which the caller and the model exchange values through
 * the provider.
 */
namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class AttachManageConst
    {
        public const string ModelType = "ModelTAttachManage";
        public const string ModelName = "ModelNAttachManage";
        public const string Action_QueryAttachedFiles = "QueryAttachedFiles";
        public const string Action_DownloadAttachedFiles = "DownloadAttachedFiles";
        public const string Action_DownloadOneFile = "DownloadOneFile";

        /// <summary>
        /// These are input keys read by InitProviderValue; FileGuid, BlobFiles and AlertMsg carry
        /// results or errors back to the caller.
        /// </summary>
        public const string TaskId = "TaskId";
        public const string EntityKeys = "EntityKeys";
        public const string AreaCode = "AreaCode";
        public const string LinkId = "LinkId";
        public const string IsFixed = "IsFixed";
        public const string RowKeyData = "RowKeyData";
        public const string BlobFiles = "BlobFiles";
        public const string CurrentFile = "CurrentFile";
        public const string FileGuid = "FileGuid";
        public const string AlertMsg = "AlertMsg";
        public const string MultiDimSet = "MultiDimSet";//多维一套数值集，用于多维更新。
        public const string RegNewRecordMark = "RegNewRecordMark";//注册空白行对应的维度。
    }
}

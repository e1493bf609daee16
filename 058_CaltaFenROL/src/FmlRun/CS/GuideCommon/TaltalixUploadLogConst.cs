namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// JIO上传日志常量类
    /// </summary>
    public class TaltalixUploadLogConst
    {
        /// <summary>
        /// JIO上传日志类名称
        /// </summary>
        public const string ModelName = "ModelNTaltalixUploadLog";
        /// <summary>
        /// JIO上传日志类型号
        /// </summary>
        public const string ModelType = "ModelTTaltalixUploadLog";
    }
}

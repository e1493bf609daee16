namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// JIO下载日志常量类
    /// </summary>
    public class TaltalixDownloadLogConst
    {
        /// <summary>
        /// JIO下载日志类名称名称
        /// </summary>
        public const string ModelName = "ModelNTaltalixDownloadLog";
        /// <summary>
        /// JIO下载日志类名称型号
        /// </summary>
        public const string ModelType = "ModelTTaltalixDownloadLog";
    }
}

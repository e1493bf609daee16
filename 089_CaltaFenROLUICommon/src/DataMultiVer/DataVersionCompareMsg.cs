namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本对比查询时服务器端向前端传递消息时的消息体
    /// </summary>
    public class DataVersionCompareMsg
    {
        /// <summary>
        /// 初始化 DataVersionCompareMsg 类的新实例。
        /// </summary>
        /// <param name="versionIds">正在进行对比的视角版本Id</param>
        public DataVersionCompareMsg(string versionIds)
        {
            // Several Ids are carried in one string; their separator is set by whoever builds the
            // message.
            VersionIds = versionIds;
        }

        /// <summary>
        /// 正在进行对比的视角版本Id
        /// </summary>
        public string VersionIds { get; set; }
    }
}

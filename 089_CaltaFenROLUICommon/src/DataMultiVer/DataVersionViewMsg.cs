namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本视角切换时服务器端向前端传递消息时的消息体
    /// </summary>
    public class DataVersionViewMsg
    {
        /// <summary>
        /// 初始化 DataVersionViewMsg 类的新实例。
        /// </summary>
        /// <param name="versionId">视角版本Id（0：代表当前实时数据）</param>
        /// <param name="canEditData">是否允许编辑数据</param>
        public DataVersionViewMsg(string versionId, bool canEditData)
        {
            // The version Id is text here, with "0" for current data, while the option list is
            // built from an int Id.
            VersionId = versionId;
            CanEditData = canEditData;
        }

        /// <summary>
        /// 视角版本Id（0：代表当前实时数据）
        /// </summary>
        public string VersionId { get; set; }

        /// <summary>
        /// 是否允许编辑数据
        /// </summary>
        public bool CanEditData { get; set; }
    }
}

namespace CaltaFen.ROL.TallaVo.Common {
    using CaltaFen.ROL.TallaVo.DownLoad;

    /// <summary>
    /// 下载数据日志工厂
    /// </summary>
    public class TaltalixDownLogFactory {
        /// <summary>
        /// Every call goes to the single shared TaltalixDownLog instance, which is created when this
        /// type is initialized.
        /// </summary>
        public static string GetDetailLogFilePath(string[] downFilePath, string logFileZipPath) {
            return _instance.GetDetailLogFilePath(downFilePath, logFileZipPath);
        }

        #region 私有属性

        /// <summary>
        /// TaltalixDownLog类实例
        /// </summary>
        private static TaltalixDownLog _instance = new TaltalixDownLog();

        #endregion
    }
}

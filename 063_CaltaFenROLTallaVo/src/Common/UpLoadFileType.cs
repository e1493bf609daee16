namespace CaltaFen.ROL.TallaVo.Common
{
    /// <summary>
    /// JIO上传的文件类型
    /// </summary>
    public enum UpLoadFileType : byte
    {
        /// <summary>
        /// RO任务
        /// </summary>
        RoTask = 0,

        /// <summary>
        /// NB任务
        /// </summary>
        NbTask = 1,

        /// <summary>
        /// Stored as a byte, so values must stay within 0 to 255. Existing values should keep their
        /// numbers.
        /// </summary>
        NbTrans = 2,

        NbScript = 3,
    }
}

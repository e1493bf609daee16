namespace CaltaFen.ROL.CS.DataUpload
{
    /// <summary>
    /// 操作统计表的一行：一次操作的次序、时间和其中一张表单的名称与说明。
    /// </summary>
    public class Information
    {
        public Information(string uploadCount, string uploadTime, string formName, string illustrate)
        {
            UploadCount = uploadCount;
            UploadTime = uploadTime;
            FormName = formName;
            Illustrate = illustrate;
        }

        /// <summary>操作次序</summary>
        public string UploadCount { get; private set; }

        /// <summary>操作时间</summary>
        public string UploadTime { get; private set; }

        /// <summary>表单名称</summary>
        public string FormName { get; private set; }

        /// <summary>说明</summary>
        public string Illustrate { get; private set; }
    }
}

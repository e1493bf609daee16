namespace CaltaFen.ROL.FmlRun.CS
{
    /// <summary>
    /// 一些uploadmodel和downloadmodel使用的常量
    /// </summary>
    public class FileModelConst
    {
        /// <summary>
        /// uploadmodel中使用的临时文件夹名
        /// </summary>
        public  const string UploadFileDirectory = @"Data\TmpFile\TmpUploadFile";

        /// <summary>
        /// DownloadModel中使用的临时文件夹名
        /// </summary>
        public const string DownloadFileDirectory = @"Data\TmpFile\TmpDownloadFile";
    }
}

namespace CaltaFen.ROL.DataAccess.Blob
{
    /// <summary>
    /// 二进制文件（附件、图片）的保存方式；BlobFileConfig.BlobFileTransferType 存其整数值，
    /// 缺省 0 为保存在数据库中。
    /// </summary>
    public enum BlobFileTransferEnum
    {
        /// <summary>保存在数据库中。</summary>
        StoreDB = 0,
        /// <summary>保存在服务器本地目录。</summary>
        LocalFile = 1,
        /// <summary>保存在共享目录（UNC 路径）。</summary>
        UNCFile = 2,
        /// <summary>保存在 FTP 服务器。</summary>
        FTPFile = 3
    }
}

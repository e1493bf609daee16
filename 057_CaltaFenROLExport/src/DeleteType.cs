namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 下载完成后对服务器上文件的处理方式；以 byte 值写入下载地址，由下载处理页按
    /// CaltaFen.ROL.UI.Common.DownLoad.DeleteType 的同值解读（0 保留、1 删除所在文件夹、2 删除文件）。
    /// </summary>
    public enum DeleteType : byte
    {
        /// <summary>不删除。</summary>
        NoDelete = 0,
        /// <summary>删除文件所在的文件夹。</summary>
        Folder = 1,
        /// <summary>删除下载的文件。</summary>
        File = 2,
        /// <summary>
        /// Delete: the value EntityManage.OnEntityChoose and EntityManage.DeleteSelf use.
        /// </summary>
        Delete = 3,
        /// <summary>
        /// Logout: the value EntityManage.LogoutSelf and EntityManage.LogoutSelfAndDirectChildren use.
        /// </summary>
        Logout = 4,
    }
}

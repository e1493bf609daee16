namespace CaltaFen.ROL.MultiStageDeploy.FileTransfer
{
	/// <summary>
	/// 文件传输接口
	/// </summary>
    public interface IMSDFileTransfer
    {
		/// <summary>
		/// 上传压缩文件
		/// </summary>
		/// <param name="path">压缩文件目录</param>
		/// <param name="url">远程服务器地址</param>
		void UploadFile(string path, string url);

		/// <summary>
		/// 下载压缩文件
		/// </summary>
		/// <param name="path">存入本地的文件单件</param>
		/// <param name="fileName">下载文件的文件名</param>
		/// <param name="url">远程服务器地址</param>
		void DownLoadFile(string path, string fileName, string url);

    }
}

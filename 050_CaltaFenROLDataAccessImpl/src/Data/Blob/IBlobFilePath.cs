namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
	/// <summary>
	/// 用来处理文件路径，包括获取文件的根目录、转换文件称为全路径等
	/// </summary>
	internal interface IBlobFilePath
	{
		/// <summary>
		/// 获取二进制文件存放的根文件夹全路径
		/// </summary>
		string GetRootFolder();

		/// <summary>
		/// Turns a path relative to GetRootFolder into a full path for IBlobFileTransfer.
		/// </summary>
		string GetFullFileName(string relativeFileName);
	}
}

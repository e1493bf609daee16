namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
	/// <summary>
	/// 二进制文件传输接口，用来向存储系统存取二进制文件。
	/// </summary>
	public interface IBlobFileTransfer
	{
		/// <summary>
		/// 根据完整的文件路径名从存储系统加载文件；如果文件不存在，则返回 null。
		/// </summary>
		/// <param name="filePath">完整的文件路径名</param>
		/// <returns>返回文件的数据内容</returns>
		byte[] LoadBlobFiles(string filePath);

		/// <summary>
		/// 根据完整的文件路径名保存文件到存储系统。
		/// </summary>
		/// <param name="filePath">完整的文件路径名</param>
		/// <param name="fileBytes">文件字节数据内容</param>
		void SaveBlobFiles(string filePath, byte[] fileBytes);

		/// <summary>
		/// 删除文件
		/// </summary>
		/// <param name="filePath">完整的文件路径名</param>
		/// <returns>返回删除是否成功</returns>
		bool DeleteBlobFiles(string filePath);

		/// <summary>
		/// 判断文件是否存在
		/// </summary>
		/// <param name="filePath">文件路径</param>
		/// <returns></returns>
		bool ExistFile(string filePath);
	}
}

namespace CaltaFen.ROL.MultiStageDeploy.ZipManage
{
	/// <summary>
	/// 压缩、解压接口
	/// </summary>
	public interface IMSDZip
	{
		/// <summary>
		/// 压缩目录
		/// </summary>
		/// <param name="args">
		/// args[0]：压缩文件夹的路径
		/// args[1]：（可选参数）压缩文件的目录路径
		/// args[2]：压缩文件的名称
		/// </param>
		/// <returns>压缩成功返回1， 失败返回-1</returns>
		int ZipDictory(string[] args);//压缩目录文件

		/// <summary>
		/// 解压指定的压缩包
		/// </summary>
		/// <param name="args">
		/// args[0]：被解压缩的的目录或压缩文件的路径
		/// args[1]：（可选参数）解压文件所放的的目录，如果为空则为被解压缩的的目录或压缩文件的所在目录
		/// </param>
		/// <returns>解压缩成功返回1，失败返回-1</returns>
		int UnZip(string[] args);//文件解压缩
	}
}

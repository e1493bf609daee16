using System.Collections.Generic;

using CaltaFen.ROL.PortalIndexModules.FileDownManage;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    /// <summary>
    /// 文件下载对象
    /// </summary>
    public interface IFileDataDownLoadDAO
    {
		/// <summary>
		/// 插入FileDataDownLoad对象
		/// </summary>
        int InsertFileDataDownLoad(FileDataDownLoad fileDataDownLoad);
		
		/// <summary>
		/// 更新FileDataDownLoad对象
		/// </summary>
        void UpdateFileDataDownLoad(FileDataDownLoad fileDataDownLoad);
		
		/// <summary>
		/// 删除一个FileDataDownLoad对象
		/// </summary>
        void DeleteFileDataDownLoad(int fileDataDownLoadId);
		
		/// <summary>
		/// 获取所有的下载文件的列表
		/// </summary>
        List<FileDataDownLoad> GetAllFileDataDownLoad();
		
		/// <summary>
		/// 获取一个下载文件的信息
		/// </summary>
        FileDataDownLoad GetOneFileDataDownLoadInfo(int fileDataDownLoadId);
		
		/// <summary>
		/// 获取一个下载文件的信息
		/// </summary>
        FileDataDownLoad GetOneFileDataDownLoadByTitle(string title);
		
		/// <summary>
		/// 获取下一个下载对象
		/// </summary>
        FileDataDownLoad GetNextFileDataDownLoad(int fileDataDownLoadId);
		
		/// <summary>
		/// 获取前一个下载文件
		/// </summary>
        FileDataDownLoad GetPrevFileDataDownLoad(int fileDataDownLoadId);
		
		/// <summary>
		/// 更新FileDataDownLoad的下载次数
		/// </summary>
        void UpdateFileDataDownLoadCount(int fileDataDownLoadId);
		
        /// <summary>
        /// Fetches one download record by its ID. Unlike GetOneFileDataDownLoadInfo, the shown code
        /// carries no summary for it, so callers cannot tell from here how the two differ.
        /// </summary>
        FileDataDownLoad GetFileDataById(int fileDataDownLoadId);
    }
}

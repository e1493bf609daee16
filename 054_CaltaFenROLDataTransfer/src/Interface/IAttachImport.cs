using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 批量文件导入
    /// </summary>
    public interface IAttachImport
    {
        /// <summary>
        /// 存储传过来的bolb文件向量
        /// </summary>
        IServerParseXml serverParseXml { get; set; }

        /// <summary>
        /// 获取DataFiles文件中的所有附件文件的路径
        /// </summary>
        /// <param name="dataFileFolder">文件包的路径</param>
        /// <returns>所有附件路径的集合</returns>
        string[] GetAllAttachFilePath(string dataFileFolder);

        /// <summary>
        /// 获取XML文件中附件对应的属性的集合，附件属性集合中每一项与Blob中的每一项意义对应
        /// </summary>
        /// <param name="xmlPath">XML文件路径</param>
        /// <returns>附件集合</returns>
        Dictionary<string, ServerFieldInfo> GetAttachFieldInfo(string xmlPath);

        /// <summary>
        /// 获取具体的BlobFile对象
        /// </summary>
        /// <param name="path">附件的路径</param>
        /// <returns></returns>
        BlobFile GetBlobFile(string path);

        /// <summary>
        /// 获取具体的BlobFiles对象
        /// </summary>
        /// <param name="path">附件的路径</param>
        /// <returns></returns>
        BlobFiles GetBlobFiles(string path);

        /// <summary>
        /// 获取真正的Clob的内容
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        string GetClobString(string folderPath);

// ReSharper disable IdentifierTypo  这里使用的是IIC库中相对应的函数
// ReSharper disable InconsistentNaming

        /// <summary>
        /// 将批量附件存到ImportBlobPrc过程中
        /// </summary>
        void ImportBlobFile(IContext rolContext, InvalidEntityErrorInfos entityErrorInfos);

    }
}

using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Blob;

namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    ///附件下载
    /// </summary>
    public interface IAttachDown
    {
        /// <summary>
        /// 从数据库中查询默认的附件信息
        /// </summary>
        /// <param name="formCode">表格模板代码</param>
        /// <returns>int:行号 : 对列名与文件(BlobFile对象)进行封装</returns>
        BlobFiles GetFormDefaultBlobFiles(string formCode);

        /// <summary>
        /// 根据字段中的附件信息获取对应的附件对象(batch)
        /// </summary>
        /// <param name="attachInfo">附件对象字符串</param>
        /// <param name="dataFiles">客户端数据包中的附件路径</param>
        /// <returns>BlobFiles对象</returns>
        BlobFiles GetBlobFiles(string dataFiles, string attachInfo);

        /// <summary>
        /// 根据字段中的附件信息获取对应的附件对象(single)
        /// </summary>
        /// <param name="textInfo">字段中的附件信息</param>
        /// <param name="dataFiles">客户端数据包中的附件路径</param>
        /// <returns>BlobFile对象</returns>
        BlobFile GetBlobFile(string dataFiles, string textInfo);

        /// <summary>
        /// 将附件信息写入到系统中
        /// </summary>
        /// <param name="fileInfo">如果是批量附件，存储Dictionary(string sgn(部分路径),BlobFile blobfile),否则存储BlobFile对象</param>
        /// <param name="fieldDefine">字段对象，判断是否批量还是单个</param>
        void SaveBlobFiles(FieldDefine fieldDefine, object fileInfo);

        /// <summary>
        /// 获取附件的字节数组
        /// </summary>
        /// <param name="blobFiles"></param>
        /// <returns>返回一个Dictionary(int:行号, Dictionary(列名，文件名称))</returns>
        Dictionary<string, byte[]> GetBlobFilesBytes(DataAccess.Blob.BlobFiles blobFiles);

        /// <summary>
        /// 获取附件的字节数组
        /// </summary>
        /// <param name="blobFile"></param>
        /// <returns>返回一个Dictionary(int:行号, Dictionary(列名，文件名称))</returns>
        Dictionary<string, byte[]> GetBlobFileBytes(BlobFile blobFile);
    }
}

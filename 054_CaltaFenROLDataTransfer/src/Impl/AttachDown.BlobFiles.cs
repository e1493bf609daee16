/*
 * Handles attachments during data transfer: reading the template attachment stored on a form
 * definition, writing attachment bytes to the configured external storage, and unpacking an
 * attachment archive beside itself. The methods share no state; whether attachments live in the
 * database and which transfer type to use are both read from BlobFilesUtils on each call.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 附件与字段的交互操作：表格模板的默认附件、附件写入存储、附件压缩包的解压
    /// </summary>
    public partial class AttachDown
    {
        /// <summary>
        /// 从数据库中查询默认的附件信息：表格模板上保存的附件（FormDefine.BinaryData），
        /// 取第一个带附件的同代码表格；没有时为 null
        /// </summary>
        /// <param name="formCode">表格模板代码</param>
        public BlobFiles GetFormDefaultBlobFiles(string formCode)
        {
            IList<FormDefine> formDefines = RunTimeViewController.QueryFormsByCode(formCode);
            if (formDefines == null)
            {
                return null;
            }
            // Several forms can share one code; the first one, in the order QueryFormsByCode
            // returns, with non-empty BinaryData is used, and an empty list gives null.
            FormDefine formDefine = formDefines.FirstOrDefault(f => f.BinaryData != null && f.BinaryData.Length > 0);
            if (formDefine == null)
            {
                return null;
            }
            BlobFiles blobFiles = new BlobFiles();
            // Only DataBytes is filled; other members of the returned BlobFiles keep their
            // defaults.
            blobFiles.DataBytes = formDefine.BinaryData;
            return blobFiles;
        }

        /// <summary>
        /// 将附件写入系统的附件存储。附件保存在数据库中时随记录写入，这里不再写。
        /// </summary>
        /// <param name="fieldDefine">字段对象：批量附件（ft_TextInfos）时 fileInfo 为 Dictionary(部分路径, BlobFile)，否则为 BlobFile</param>
        /// <param name="fileInfo">附件</param>
        public void SaveBlobFiles(FieldDefine fieldDefine, object fileInfo)
        {
            if (fileInfo == null || BlobFilesUtils.IsSaveInDb())
            {
                return;
            }
            // A new transfer object is made on each call, picked by the configured transfer type.
            IBlobFileTransfer blobFileTransfer = BlobFileTransferFactory.NewInstance(BlobFilesUtils.GetTransferType());
            if (fieldDefine.Type == FieldType.ft_TextInfos)
            {
                // The cast throws if fileInfo is not a Dictionary<string, BlobFile>; each key is
                // used as the storage path for its bytes.
                foreach (KeyValuePair<string, BlobFile> pair in (Dictionary<string, BlobFile>)fileInfo)
                {
                    blobFileTransfer.SaveBlobFiles(pair.Key, pair.Value.DataBytes);
                }
            }
            else
            {
                BlobFile blobFile = (BlobFile)fileInfo;
                // The stored path is taken from the file's relative path, so BlobFile.File must be
                // set.
                blobFileTransfer.SaveBlobFiles(blobFile.File.FileRelativePath, blobFile.DataBytes);
            }
        }

        /// <summary>
        /// 把 dataFileFloder 中的附件压缩包解压到同目录下以压缩包名（不含扩展名）命名的文件夹，并返回该文件夹路径
        /// </summary>
        /// <param name="dataFileFloder">压缩包文件存储目录</param>
        /// <param name="zipFileName">附件压缩包文件名</param>
        private string GetUnZipFiles(string dataFileFloder, string zipFileName)
        {
            // Example: folder "D:\data" with archive "att.zip" unpacks into and returns
            // "D:\data\att".
            string folderPath = Path.Combine(dataFileFloder, Path.GetFileNameWithoutExtension(zipFileName));
            SharpZipLibHelper.Decompress(Path.Combine(dataFileFloder, zipFileName), folderPath);
            return folderPath;
        }
    }
}
